using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using JalveVex.Collections;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms.Data
{
	/// <summary>
	/// The link between bound rows and their data source: each item of the list becomes a row,
	/// and a column reads and writes the property or field its FieldName names.
	/// </summary>
	internal class RowBinding
	{
		private readonly Rows rows;
		private readonly IList list;
		private readonly PropertyDescriptorCollection props;

		private RowBinding(Rows rows, IList list, PropertyDescriptorCollection props)
		{
			this.rows = rows;
			this.list = list;
			this.props = props;
		}

		internal static RowBinding Create(Rows rows, object dataSource, string dataMember)
		{
			if (dataSource == null || dataSource == Convert.DBNull)
				return null;
			object source = dataSource;
			DataSet set = source as DataSet;
			if (set != null)
				source = !string.IsNullOrEmpty(dataMember) && set.Tables.Contains(dataMember) ? set.Tables[dataMember] : set.Tables.Count > 0 ? set.Tables[0] : null;
			IListSource listSource = source as IListSource;
			IList list = listSource != null ? listSource.GetList() : source as IList;
			if (list == null)
				return null;
			ITypedList typed = list as ITypedList;
			PropertyDescriptorCollection props;
			if (typed != null)
				props = typed.GetItemProperties(null);
			else if (list.GetType().IsArray)
				props = TypeDescriptor.GetProperties(list.GetType().GetElementType());
			else
				props = list.Count > 0 ? TypeDescriptor.GetProperties(list[0]) : PropertyDescriptorCollection.Empty;
			return new RowBinding(rows, list, props);
		}

		/// <summary>Makes one row for each item; with a nested data member the rows hold nested grids.</summary>
		internal void Fill(NodeCollection items)
		{
			items.Clear();
			bool nested = rows.NestedRelation != null;
			NodeBase[] nodes = new NodeBase[list.Count];
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes[i] = nested ? new NestedGridNode() : new Node();
				nodes[i].Value = list[i];
			}
			items.AddRange(nodes);
		}

		/// <summary>The list of a bound row's child rows through the nested data member, or null.</summary>
		internal static object ChildList(NodeBase holder, string relation)
		{
			DataRowView row = holder.Value as DataRowView;
			return row != null && !string.IsNullOrEmpty(relation) && row.Row.Table.ChildRelations.Contains(relation)
				? row.CreateChildView(relation) : null;
		}

		private PropertyDescriptor Find(Column column)
		{
			return column == null || column.FieldName == null ? null : props.Find(column.FieldName, true);
		}

		internal object GetValue(NodeBase node, Column column)
		{
			PropertyDescriptor pd = Find(column);
			return pd != null && node.Value != null ? pd.GetValue(node.Value) : null;
		}

		internal void SetValue(NodeBase node, Column column, object value)
		{
			PropertyDescriptor pd = Find(column);
			if (pd == null || pd.IsReadOnly)
				return;
			if (value != null && !pd.PropertyType.IsInstanceOfType(value))
			{
				TypeConverter conv = pd.Converter;
				value = value is string && conv.CanConvertFrom(typeof(string)) ? conv.ConvertFromString((string)value) : Convert.ChangeType(value, pd.PropertyType);
			}
			pd.SetValue(node.Value, value);
		}
	}
}
