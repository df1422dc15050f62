using System.Windows.Forms;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;

namespace Demo
{
	partial class splitViewsFrm
	{
		private System.Windows.Forms.CheckBox rtlSplitChkBox;
		private System.Windows.Forms.Button removeSplitsBtn;
		private System.Windows.Forms.Button addVertSplitBtn;
		private System.Windows.Forms.Button addHorzSplitBtn;
		private System.Windows.Forms.Button fillsplitViewBtn;
		private JalveVex.Windows.Forms.FlyGrid splitViewsGrid;
		private System.Windows.Forms.CheckBox horizontalSplitterBarChkBox;
		private System.Windows.Forms.CheckBox verticalSplitterBarChkBox;
		/// <summary>
		/// The ValueChanged handlers copy the spinner values into the grid's fixed column counts.
		/// They refuse a change that would leave no unfixed visible column.
		/// </summary>
		private System.Windows.Forms.NumericUpDown leftFixedColsNum;
		private System.Windows.Forms.Label leftFixedColsLbl;
		private System.Windows.Forms.Label rightFixedColsLbl;
		private System.Windows.Forms.NumericUpDown rightfixedColsNum;
		private System.Windows.Forms.CheckBox splittersFrozenChkBox;
	}
}
