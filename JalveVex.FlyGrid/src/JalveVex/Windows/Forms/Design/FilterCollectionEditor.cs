/*
 * Collection editor for FilterCollection. GetItems copies the filters, in index order, into a
 * FilterItem array for the editor to show, and falls back to the base behaviour for any other
 * value. EditValue stores the provider and collection, then hands over to the base class, as
 * SetItems does.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Design
{
	public class FilterCollectionEditor : CollectionEditor
	{
		FilterCollection col;
		IServiceProvider isp;
		public FilterCollectionEditor(Type type) : base( type )
		{
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			this.isp = provider;
			this.col = value as FilterCollection;
			return base.EditValue (context, provider, value);
		}

		protected override object SetItems(object editValue, object[] value)
		{
			return base.SetItems (editValue, value);
		}


		protected override object[] GetItems(object editValue)
		{
			FilterCollection filters = editValue as FilterCollection;
			if ( filters != null )
			{
				// The array has exactly Count elements, so an empty collection gives an empty
				// array.
				FilterItem[] arr = new FilterItem[filters.Count];
				for ( int i = 0 ; i < filters.Count ; i ++ )
				{
					arr[i] = filters[i];
				}
				return arr;
			}
			return base.GetItems (editValue);
		}
	}
}
