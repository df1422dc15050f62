/*
 * Holds a master column and the details column linked to it, as the relation-building methods
 * return.
 */
using System.Data;
namespace JalveVex.Data
{
	/// <summary>
	/// Summary description for MasterDetail.
	/// </summary>
	public class MasterDetail
	{
		public DataColumn masterColumn=null;
		public DataColumn detailsColumn=null;

		public MasterDetail(DataColumn masterColumn, DataColumn detailsColumn)
		{
			this.masterColumn=masterColumn;
			this.detailsColumn=detailsColumn;
		}
	}
}
