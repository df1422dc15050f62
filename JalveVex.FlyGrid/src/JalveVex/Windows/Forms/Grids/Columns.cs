using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>
	/// The column set of one nesting level. NestedColumns is the next level's set, made on first access.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Columns
	{
		private readonly FlyGrid grid;
		private readonly ColumnCollection items;
		private Columns nested;
		private ColumnsOptions options = ColumnsOptions.Normal;
		private int leftFixed, rightFixed;
		private string nestedDataMember;
		private Column[] visible;
		private Column[] fieldMap;
		internal readonly System.Collections.Generic.List<Column> sortKeys = new System.Collections.Generic.List<Column>();

		internal Columns(FlyGrid grid)
		{
			this.grid = grid;
			items = new ColumnCollection(this);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("JalveVex.Windows.Forms.Design.ColumnCollectionEditor, JalveVex.FlyGrid.Design", typeof(UITypeEditor))]
		public ColumnCollection Items
		{
			get { return items; }
		}

		public ColumnsOptions Options
		{
			get { return options; }
			set
			{
				options = value;
				if ((options & ColumnsOptions.AutosizeAllColumns) == 0)
					foreach (Column col in items)
						col.displayWidth = 0;
				Changed();
			}
		}

		/// <summary>The number of visible columns fixed at the left edge.</summary>
		[DefaultValue(0)]
		public int LeftFixedColumns
		{
			get { return leftFixed; }
			set { leftFixed = Math.Max(0, value); Changed(); }
		}

		/// <summary>The number of visible columns fixed at the right edge.</summary>
		[DefaultValue(0)]
		public int RightFixedColumns
		{
			get { return rightFixed; }
			set { rightFixed = Math.Max(0, value); Changed(); }
		}

		/// <summary>The visible columns in display order.</summary>
		[Browsable(false)]
		public Column[] VisibleColumns
		{
			get
			{
				if (visible == null)
				{
					visible = new Column[items.Count];
					((ICollection)items).CopyTo(visible, 0);
				}
				return visible;
			}
		}

		/// <summary>The next level's column set, made on first access.</summary>
		[Browsable(false)]
		public Columns NestedColumns
		{
			get
			{
				if (nested == null)
					nested = new Columns(grid);
				return nested;
			}
		}

		public bool HasNestedColumns()
		{
			return nested != null;
		}

		/// <summary>The name of the relation whose child rows a bound row shows as nested rows.</summary>
		[DefaultValue(null)]
		public string NestedDataMember
		{
			get { return nestedDataMember; }
			set
			{
				nestedDataMember = value;
				if (grid != null)
					grid.RebindLevel(this);
			}
		}

		/// <summary>The grid that owns this set, at any level.</summary>
		public FlyGrid GetOwner()
		{
			return grid;
		}

		/// <summary>The column of a field-map index (the index of the VirtualMode events).</summary>
		public Column FieldMapColumnFromIndex(int index)
		{
			Column[] map = FieldMap;
			return index >= 0 && index < map.Length ? map[index] : null;
		}

		internal int FieldIndexOf(Column column)
		{
			return Array.IndexOf(FieldMap, column);
		}

		private Column[] FieldMap
		{
			get
			{
				if (fieldMap == null)
				{
					ArrayList map = new ArrayList();
					foreach (Column col in items)
						if (!col.DoNotMapColumnInternal)
							map.Add(col);
					fieldMap = (Column[])map.ToArray(typeof(Column));
				}
				return fieldMap;
			}
		}

		/// <summary>True when a column's active filter hides the node.</summary>
		internal bool FiltersOut(NodeBase node)
		{
			if (grid == null || (grid.Options & GridOptions.EnableFilter) == 0 || node is ISeparatorNode)
				return false;
			foreach (Column col in items)
				if (col.AllowFiltering && col.Filters.Count > 0 && !col.Filters.Matches(col.GetTextValue(node)))
					return true;
			return false;
		}

		internal void Changed()
		{
			visible = null;
			fieldMap = null;
			if (grid != null)
				grid.OnColumnsChanged(this);
		}
	}

	/// <summary>The columns of one level, in insertion order.</summary>
	public class ColumnCollection : CollectionBase
	{
		private readonly Columns owner;

		internal ColumnCollection(Columns owner)
		{
			this.owner = owner;
		}

		public Column this[int index]
		{
			get { return (Column)List[index]; }
		}

		public int Add(Column column)
		{
			return List.Add(column);
		}

		public void AddRange(Column[] columns)
		{
			foreach (Column col in columns)
				Add(col);
		}

		public void AddRange(ICollection columns)
		{
			foreach (Column col in columns)
				Add(col);
		}

		public void Insert(int index, Column column)
		{
			List.Insert(index, column);
		}

		public void Remove(Column column)
		{
			List.Remove(column);
		}

		public int IndexOf(Column column)
		{
			return List.IndexOf(column);
		}

		public bool Contains(Column column)
		{
			return List.Contains(column);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			((Column)value).owner = owner;
			owner.Changed();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((Column)value).owner = null;
			owner.Changed();
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			((Column)oldValue).owner = null;
			((Column)newValue).owner = owner;
			owner.Changed();
		}

		protected override void OnClear()
		{
			foreach (Column col in InnerList)
				col.owner = null;
		}

		protected override void OnClearComplete()
		{
			owner.Changed();
		}
	}
}

namespace JalveVex.Windows.Forms.Data
{
	/// <summary>The filters of a column: a row shows when its cell text equals one of them.</summary>
	public class FilterCollection : CollectionBase
	{
		internal JalveVex.Windows.Forms.Grids.Column column;

		public FilterItem this[int index]
		{
			get { return (FilterItem)List[index]; }
		}

		public int Add(FilterItem item)
		{
			return List.Add(item);
		}

		internal bool Matches(string text)
		{
			foreach (FilterItem item in InnerList)
				if (string.Equals(Convert.ToString(item.Value), text))
					return true;
			return false;
		}

		protected override void OnInsertComplete(int index, object value) { Changed(); }
		protected override void OnRemoveComplete(int index, object value) { Changed(); }
		protected override void OnClearComplete() { Changed(); }
		protected override void OnSetComplete(int index, object oldValue, object newValue) { Changed(); }

		private void Changed()
		{
			FlyGrid grid = column != null ? column.GetGrid() : null;
			if (grid != null)
				grid.OnFilterChanged();
		}
	}

	/// <summary>One filter value of a column.</summary>
	public class FilterItem
	{
		private object value;

		public FilterItem()
		{
		}

		public FilterItem(object value)
		{
			this.value = value;
		}

		/// <summary>The cell text a shown row has in the column.</summary>
		[TypeConverter(typeof(StringConverter))]
		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public override string ToString()
		{
			return Convert.ToString(value);
		}
	}

	/// <summary>A tree of nodes for the toolbox: a component that holds a NodeCollection.</summary>
	[ToolboxItem(true)]
	public class TreeCollection : Component
	{
		private readonly NodeBase root = new NodeBase();

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public JalveVex.Collections.NodeCollection Items
		{
			get { return root.Items; }
		}
	}
}
