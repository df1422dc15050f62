/*
 * Keeps the node tree of one port under a lazily built root and flattens its expanded, unfiltered
 * part into Visible (RowRef entries) and the running Tops. These caches are dropped by Changed,
 * which also passes the change up to the master Rows and to the grid's layout. So every structural
 * change must end in Changed for the shown rows to be rebuilt. Cell values come from one of three
 * places: a RowBinding when bound, the grid's events in virtual mode, or the node's own Value.
 * Sort and Group reorder nodes that already exist, and Group keeps the original top-level order in
 * ungrouped for Ungroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using JalveVex.Collections;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms.Data
{
	/// <summary>Options of the rows.</summary>
	[Flags]
	public enum RowsOptions
	{
		None = 0,
		ShowSelectionBorders = 1,
		NodeLines = 2,
		FullHorizontalLines = 4,
		FullVerticalLines = 8,
		CanEditRows = 16,
		MouseDownSelect = 32,
		KeepInView = 64,
		AllowDrag = 128,
		AllowResizing = 256,
		/// <summary>
		/// An alias of the same bit, so setting either name sets both.
		/// </summary>
		AllowRowResizing = AllowResizing,
		PaintLeave = 512,
		LeaveGridFocusedCell = 1024,
		AllowMultiSelect = 2048,
		MultiselectByCtrl = AllowMultiSelect,
		RestrictDataToPopulatedCells = 4096,
		RestrictRowsToPopulatedData = 8192,
		AnimatedScrolling = 16384,
		MultiSortingByShift = 32768,
		/// <summary>
		/// The five flags together give 1 | 2 | 4 | 8 | 16 = 31.
		/// </summary>
		Default = ShowSelectionBorders | NodeLines | FullHorizontalLines | FullVerticalLines | CanEditRows
	}

	/// <summary>How resizing one row acts on the others.</summary>
	public enum RowSizing
	{
		Single,
		ResizeAll,
		EqualRows
	}

	/// <summary>Options of Rows.Group.</summary>
	[Flags]
	public enum GroupOptions
	{
		None = 0,
		AddSeparatorRows = 1,
		CombineColNames = 2
	}

	/// <summary>
	/// The rows of one port: the node tree under RootNode, the rows it shows in order and their
	/// heights, selection, sorting, grouping, virtual mode and data binding.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Rows
	{
		/// <summary>
		/// Points at a row by collection and position rather than by node, so a virtual row needs
		/// no node until Node is read. Node goes through the indexer, which makes one, while
		/// Coll.Peek does not.
		/// </summary>
		internal struct RowRef
		{
			internal NodeCollection Coll;
			internal int Index;
			internal RowRef(NodeCollection coll, int index) { Coll = coll; Index = index; }
			internal NodeBase Node { get { return Coll[Index]; } }
		}

		private readonly FlyGrid grid;
		/// <summary>
		/// When set (a nested port), the Options, DefaultRowHeight, RowSizing and VirtualMode
		/// getters read this master instead of the local fields.
		/// </summary>
		private readonly Rows master;
		internal Columns columns;
		private NodeBase root;
		private RowsOptions options = RowsOptions.Default;
		private int defaultRowHeight = 20;
		private RowSizing rowSizing;
		private bool virtualMode;
		/// <summary>
		/// The shown rows in pre-order; null means it is rebuilt on next access.
		/// </summary>
		private List<RowRef> visible;
		/// <summary>
		/// Row tops matching visible, with one extra entry for the total height; null means they
		/// are recomputed.
		/// </summary>
		private int[] tops;
		private Column[] autoColumns;
		/// <summary>
		/// The top-level nodes in their order before the first Group; null while the rows are not
		/// grouped.
		/// </summary>
		private List<NodeBase> ungrouped;
		private object dataSource;
		private string dataMember;
		private RowBinding binding;

		internal Rows(FlyGrid grid, Rows master, Columns columns)
		{
			this.grid = grid;
			this.master = master;
			this.columns = columns;
		}

		internal FlyGrid Grid
		{
			get { return grid; }
		}

		public RowsOptions Options
		{
			get { return master != null ? master.Options : options; }
			set { options = value; Changed(); }
		}

		[DefaultValue(20)]
		public int DefaultRowHeight
		{
			get { return master != null ? master.DefaultRowHeight : defaultRowHeight; }
			// Heights below 1 are raised to 1, so 0 or -5 becomes 1.
			set { defaultRowHeight = Math.Max(1, value); Changed(); }
		}

		public RowSizing RowSizing
		{
			get { return master != null ? master.RowSizing : rowSizing; }
			set { rowSizing = value; }
		}

		/// <summary>When true the rows come from the grid's VirtualMode_* events.</summary>
		public bool VirtualMode
		{
			get { return master != null ? master.VirtualMode : virtualMode; }
			set
			{
				if (virtualMode == value)
					return;
				virtualMode = value;
				// Drops the old tree; the next RootNode read builds an empty root whose collection
				// takes the new mode.
				RootNode = null;
			}
		}

		/// <summary>The top-level rows (RootNode.Items).</summary>
		public NodeCollection Items
		{
			get { return RootNode.Items; }
		}

		/// <summary>The root of the tree; never null. Setting null drops the nodes, and the next access builds a new root.</summary>
		public NodeBase RootNode
		{
			get
			{
				if (root == null)
				{
					root = new NodeBase();
					root.rows = this;
					root.Items.isVirtual = VirtualMode;
				}
				return root;
			}
			set
			{
				// Only a root this Rows owns and that is not a nested root is reset. A nested root
				// shares its holder's Items, so resetting it would drop the holder's children.
				if (root != null && root.rows == this && !(root is INestedRoot))
				{
					root.Items.ResetVirtual(root.Items.isVirtual);
					// Cuts the old nodes off, so their GetRows returns null and their
					// invalidations go nowhere.
					root.rows = null;
				}
				root = value;
				if (root != null)
					root.rows = this;
				Changed();
			}
		}

		/// <summary>Forgets the row count and the nodes made for rows, so the grid asks again.</summary>
		public void Reset()
		{
			// Only virtual collections hold made-on-demand nodes and a cached count; a plain tree
			// just gets its shown rows rebuilt.
			if (root != null && root.Items.isVirtual)
				root.Items.ResetVirtual(true);
			Changed();
		}

		/// <summary>Asks again for the count and the cell values.</summary>
		public void RefreshNodes()
		{
			Reset();
		}

		public bool HasSelection
		{
			// Walks the whole tree through SelectedNodes on each call.
			get { return SelectedNodes.Length > 0 || (grid != null && grid.HasCellSelection); }
		}

		/// <summary>The selected rows in row order.</summary>
		public NodeBase[] SelectedNodes
		{
			get
			{
				List<NodeBase> result = new List<NodeBase>();
				if (root != null)
					CollectSelected(root.Items, result);
				return result.ToArray();
			}
		}

		private static void CollectSelected(NodeCollection coll, List<NodeBase> result)
		{
			// In virtual mode Created is the dictionary's values in no set order, so sorting by
			// index restores row order. Only nodes already made are visited.
			List<NodeBase> nodes = new List<NodeBase>(coll.Created);
			nodes.Sort(delegate(NodeBase a, NodeBase b) { return a.index.CompareTo(b.index); });
			foreach (NodeBase node in nodes)
			{
				if (node.Selected)
					result.Add(node);
				// Children of a nested grid row belong to its nested port and are left out here.
				if (node.items != null && !(node is NestedGridNode))
					CollectSelected(node.items, result);
			}
		}

		#region Binding
		public object DataSource
		{
			get { return dataSource; }
			set { SetDataBinding(value, dataMember); }
		}

		public string DataMember
		{
			get { return dataMember; }
			set { SetDataBinding(dataSource, value); }
		}

		/// <summary>Binds the rows to a list, a DataTable or DataView, or a table of a DataSet.</summary>
		public void SetDataBinding(object dataSource, string dataMember)
		{
			this.dataSource = dataSource;
			this.dataMember = dataMember;
			Rebind();
		}

		internal void Rebind()
		{
			bool wasBound = binding != null;
			binding = RowBinding.Create(this, dataSource, dataMember);
			// Fill clears the collection itself. When binding fails after a former binding, the
			// old bound rows are cleared; if there never was one, nodes added by hand are kept.
			if (binding != null)
				binding.Fill(RootNode.Items);
			else if (wasBound)
				RootNode.Items.Clear();
			Changed();
		}

		internal bool IsBound
		{
			get { return binding != null; }
		}

		/// <summary>The relation of the child rows of this level's bound rows: the next level's NestedDataMember.</summary>
		internal string NestedRelation
		{
			get { return columns != null && columns.HasNestedColumns() && !string.IsNullOrEmpty(columns.NestedColumns.NestedDataMember) ? columns.NestedColumns.NestedDataMember : null; }
		}

		internal bool BoundHasChildren(NodeBase node)
		{
			// ChildList gives null unless the node's Value is a DataRowView whose table has the
			// relation, so other bound items never report children.
			IList children = RowBinding.ChildList(node, NestedRelation) as IList;
			return children != null && children.Count > 0;
		}

		internal object GetBoundValue(NodeBase node, int index)
		{
			// The field-map index is turned into its column, and the value is read through that
			// column's FieldName.
			return binding.GetValue(node, columns.FieldMapColumnFromIndex(index));
		}

		internal void SetBoundValue(NodeBase node, int index, object value)
		{
			binding.SetValue(node, columns.FieldMapColumnFromIndex(index), value);
		}
		#endregion

		#region Virtual mode
		internal int GetVirtualCount(NodeBase owner)
		{
			return grid != null ? grid.RaiseGetCount(owner) : 0;
		}

		internal NodeBase CreateVirtualNode(NodeBase parent, int index)
		{
			// The grid's handler may supply its own node; a null result falls back to VirtualNode.
			NodeBase node = grid != null ? grid.RaiseInitNewNode(parent, index) : null;
			if (node == null)
				node = new VirtualNode(parent);
			// Only VirtualNode and its subclasses get virtual children here. Any other node the
			// handler returns keeps a plain list.
			if (node is VirtualNode)
				node.Items.isVirtual = true;
			return node;
		}

		internal bool VirtualHasChildren(NodeBase node)
		{
			return grid != null && grid.RaiseHasChildren(node);
		}

		internal object GetVirtualCellValue(NodeBase node, int index)
		{
			return grid != null ? grid.RaiseGetCellValue(node, index) : null;
		}

		internal void SetVirtualCellValue(NodeBase node, int index, object value)
		{
			if (grid != null)
				grid.RaiseSetCellValue(node, index, value);
			// The row is repainted even when no grid takes the value.
			node.Invalidate();
		}
		#endregion

		#region Expanding
		public void ExpandAll()
		{
			SetExpanded(Items, true);
		}

		public void CollapseAll()
		{
			SetExpanded(Items, false);
		}

		private void SetExpanded(NodeCollection coll, bool expanded)
		{
			// Expanding enumerates the collection itself, which in virtual mode makes a node for
			// every row. Collapsing visits only nodes already made, since rows never made are not
			// expanded.
			IEnumerable nodes = expanded ? (IEnumerable)coll : new List<NodeBase>(coll.Created);
			foreach (NodeBase node in nodes)
			{
				if (expanded && !node.HasChildren)
					continue;
				node.Expanded = expanded;
				NestedGridNode nested = node as NestedGridNode;
				if (nested != null)
				{
					// A nested row's children live in its nested port, so the walk continues
					// through that port's Rows.
					FlyGridViewPort port = grid.GetNestedPort(nested, columns);
					port.Rows.SetExpanded(port.Rows.Items, expanded);
				}
				else if (node.items != null)
					SetExpanded(node.items, expanded);
			}
		}
		#endregion

		#region Shown rows
		/// <summary>The node of a shown row of this port, or null.</summary>
		public NodeBase GetNodeFromRow(int row)
		{
			List<RowRef> rows = Visible;
			// Out-of-range rows give null; in range, Node makes a virtual node if needed.
			return row >= 0 && row < rows.Count ? rows[row].Node : null;
		}

		internal int RowCount
		{
			get { return Visible.Count; }
		}

		internal int RowOf(NodeBase node)
		{
			List<RowRef> rows = Visible;
			for (int i = 0; i < rows.Count; i++)
				if (rows[i].Coll.Peek(rows[i].Index) == node)
					return i;
			return -1;
		}

		internal NodeBase PeekRow(int row)
		{
			List<RowRef> rows = Visible;
			// Returns null for a virtual row not yet made; there is no range check, so a bad row
			// throws.
			return rows[row].Coll.Peek(rows[row].Index);
		}

		internal List<RowRef> Visible
		{
			get
			{
				if (visible == null)
				{
					visible = new List<RowRef>();
					AddVisible(RootNode.Items, visible);
					// Row positions have changed, so the tops built for the old list are dropped.
					tops = null;
				}
				return visible;
			}
		}

		private void AddVisible(NodeCollection coll, List<RowRef> list)
		{
			int n = coll.Count;
			for (int i = 0; i < n; i++)
			{
				NodeBase node = coll.Peek(i);
				// The filter runs only on existing nodes of non-virtual collections, so virtual
				// rows are never filtered out.
				if (node != null && !coll.isVirtual && columns != null && columns.FiltersOut(node))
					continue;
				list.Add(new RowRef(coll, i));
				// Children of an expanded plain node follow it directly (pre-order). A nested
				// row's children are counted in its height instead.
				if (node != null && node.Expanded && !(node is NestedGridNode) && node.items != null)
					AddVisible(node.items, list);
			}
		}

		/// <summary>The top of each shown row within the rows area, and the total height at the end.</summary>
		internal int[] Tops
		{
			get
			{
				List<RowRef> rows = Visible;
				if (tops == null)
				{
					// For heights 20, 30 and 20 the array is 0, 20, 50, 70, and the last entry is
					// the total height.
					autoColumns = columns != null ? Array.FindAll(columns.VisibleColumns, c => c is IAutoHeightColumn) : new Column[0];
					int[] t = new int[rows.Count + 1];
					for (int i = 0; i < rows.Count; i++)
						t[i + 1] = t[i] + RowHeight(rows[i].Coll.Peek(rows[i].Index));
					tops = t;
				}
				return tops;
			}
		}

		/// <summary>The height of a row: its own part and, for an expanded nested row, its nested port.</summary>
		internal int RowHeight(NodeBase node)
		{
			return OwnHeight(node) + NestedHeight(node);
		}

		internal int OwnHeight(NodeBase node)
		{
			int h = DefaultRowHeight;
			if (node != null)
			{
				// A height of 0 means unset, and EqualRows ignores per-row heights.
				if (node.height > 0 && RowSizing != RowSizing.EqualRows)
					h = node.height;
				if (autoColumns == null && columns != null)
					autoColumns = Array.FindAll(columns.VisibleColumns, c => c is IAutoHeightColumn);
				foreach (Column col in autoColumns ?? new Column[0])
					h = Math.Max(h, ((IAutoHeightColumn)col).GetCellHeight(this, node));
			}
			return h;
		}

		internal int NestedHeight(NodeBase node)
		{
			NestedGridNode nested = node as NestedGridNode;
			if (nested == null || !nested.Expanded || grid == null)
				return 0;
			// Reading TotalHeight of the nested port builds that port's rows if needed, and a
			// fixed margin is added.
			return grid.GetNestedPort(nested, columns).TotalHeight + FlyGridViewPort.NestedMargin;
		}

		internal void OnSelectionChanged()
		{
			if (grid != null)
				grid.OnRowsSelectionChanged();
		}

		/// <summary>Called when nodes, options or heights change: the shown rows are rebuilt.</summary>
		internal void Changed()
		{
			visible = null;
			tops = null;
			autoColumns = null;
			// A nested port's height is part of its holder row in the master, so the master's tops
			// must be rebuilt too.
			if (master != null)
				master.Changed();
			if (grid != null)
				grid.OnLayoutChanged();
		}
		#endregion

		#region Sorting and grouping
		/// <summary>Sorts every level of the tree by the columns, each in its own SortOrder; they become the sort that header clicks add to.</summary>
		public void Sort(Column[] columns)
		{
			if (this.columns != null)
			{
				// The sort keys are replaced even when nothing can be sorted below.
				this.columns.sortKeys.Clear();
				this.columns.sortKeys.AddRange(columns);
			}
			// Virtual rows have no list to reorder, so only the keys are stored.
			if (root == null || root.Items.isVirtual)
				return;
			SortLevel(root.Items, columns);
			Changed();
		}

		private static void SortLevel(NodeCollection coll, Column[] keys)
		{
			List<NodeBase> nodes = new List<NodeBase>(coll.Created);
			// Enumerable.OrderBy is a stable sort, so nodes with equal keys keep their current
			// order.
			List<NodeBase> sorted = new List<NodeBase>(System.Linq.Enumerable.OrderBy(nodes, n => n, new NodeComparer(keys)));
			coll.Reorder(sorted);
			foreach (NodeBase node in sorted)
				if (node.items != null && !(node is NestedGridNode))
					SortLevel(node.items, keys);
		}

		/// <summary>Groups the top-level rows by the distinct values of the key columns.</summary>
		public void Group(Column[] columns, GroupOptions options)
		{
			if (root == null || root.Items.isVirtual || columns == null || columns.Length == 0)
				return;
			// The first Group snapshots the top level; a later Group first takes the nodes back
			// out of the previous groups.
			if (ungrouped == null)
				ungrouped = new List<NodeBase>(root.Items.Created);
			else
				UngroupNodes();
			// A copy is passed so GroupLevel cannot change the snapshot.
			root.Items.Reorder(GroupLevel(new List<NodeBase>(ungrouped), columns, 0, options, ""));
			Changed();
		}

		/// <summary>
		/// Groups appear in the order their first member is met. With CombineColNames, key "Kind"
		/// with text "A" gives "Kind: A"; the next level, key "Size" with text "S", gives "Kind: A,
		/// Size: S".
		/// </summary>
		private List<NodeBase> GroupLevel(List<NodeBase> nodes, Column[] keys, int k, GroupOptions options, string outer)
		{
			// Past the last key, the members themselves become the group's children.
			if (k >= keys.Length)
				return nodes;
			Column key = keys[k];
			List<NodeBase> groups = new List<NodeBase>();
			Dictionary<string, List<NodeBase>> members = new Dictionary<string, List<NodeBase>>();
			foreach (NodeBase node in nodes)
			{
				string text = key.GetTextValue(node);
				List<NodeBase> list;
				if (!members.TryGetValue(text, out list))
				{
					members[text] = list = new List<NodeBase>();
					string caption = (options & GroupOptions.CombineColNames) != 0 ? key.Caption + ": " + text : text;
					if ((options & GroupOptions.CombineColNames) != 0 && outer.Length > 0)
						caption = outer + ", " + caption;
					NodeBase group = (options & GroupOptions.AddSeparatorRows) != 0 ? new SeparatorNode(caption, text) : new GroupNode(caption, text);
					// Groups start expanded; the state is set directly so no Changed runs per
					// group.
					group.SetStateInternal(NodeState.Expanded, true);
					groups.Add(group);
				}
				list.Add(node);
			}
			foreach (NodeBase group in groups)
			{
				string caption = (string)group.Value;
				// Members are found by the raw key text, because the caption may hold the outer
				// captions and column names.
				group.Items.Reorder(GroupLevel(members[((IGroupKey)group).KeyText], keys, k + 1, options, caption));
			}
			return groups;
		}

		/// <summary>Restores the rows as they were before grouping, in their order.</summary>
		public void Ungroup()
		{
			if (ungrouped == null)
				return;
			UngroupNodes();
			// Reorder attaches the nodes back to the root and renumbers them from 0.
			root.Items.Reorder(ungrouped);
			ungrouped = null;
			Changed();
		}

		private void UngroupNodes()
		{
			// Every snapshot node is taken from its current parent, whether a group or the root.
			foreach (NodeBase node in ungrouped)
				if (node.Parent != null && node.Parent.items != null)
					node.Parent.items.Remove(node);
		}
		#endregion
	}

	/// <summary>Compares nodes by key columns, each in its own SortOrder: nulls first, numbers as numbers, text as text.</summary>
	internal class NodeComparer : IComparer<NodeBase>
	{
		private readonly Column[] keys;

		internal NodeComparer(Column[] keys)
		{
			this.keys = keys;
		}

		public int Compare(NodeBase x, NodeBase y)
		{
			foreach (Column key in keys)
			{
				// Keys without an order are skipped, so a column can stay in the list without
				// affecting the sort.
				if (key.SortOrder == System.Windows.Forms.SortOrder.None)
					continue;
				int c = CompareValues(key.GetValue(x), key.GetValue(y));
				if (c != 0)
					return key.SortOrder == System.Windows.Forms.SortOrder.Descending ? -c : c;
			}
			return 0;
		}

		internal static int CompareValues(object a, object b)
		{
			bool na = a == null || a == DBNull.Value, nb = b == null || b == DBNull.Value;
			// Null and DBNull sort before any value: null against 5 gives -1, and two nulls are
			// equal.
			if (na || nb)
				return na == nb ? 0 : na ? -1 : 1;
			if (IsNumber(a) && IsNumber(b))
				return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
			if (a.GetType() == b.GetType() && a is IComparable && !(a is string))
				return ((IComparable)a).CompareTo(b);
			return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
		}

		private static bool IsNumber(object v)
		{
			switch (Type.GetTypeCode(v.GetType()))
			{
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Decimal:
					return true;
				case TypeCode.Single: case TypeCode.Double:
					double d = Convert.ToDouble(v);
					// Float values are counted as numbers only within decimal's range, so
					// Convert.ToDecimal cannot fail. NaN, infinities and larger values fall
					// through to the later branches.
					return !double.IsNaN(d) && !double.IsInfinity(d) && Math.Abs(d) < 7.9e27;
			}
			return false;
		}
	}

	internal interface IGroupKey
	{
		string KeyText { get; }
	}

	/// <summary>A group row made by Rows.Group; its caption shows in the first column.</summary>
	internal class GroupNode : Node, IGroupKey
	{
		/// <summary>
		/// The raw value text of the key, kept apart from the caption in Value.
		/// </summary>
		private readonly string keyText;

		internal GroupNode(string caption, string keyText) : base(caption)
		{
			this.keyText = keyText;
		}

		public string KeyText
		{
			get { return keyText; }
		}

		public override object GetCellValue(int index)
		{
			// Only the first cell shows the caption; every other cell is empty.
			return index == 0 ? Value : null;
		}
	}

	/// <summary>A group row drawn across the row as a separator.</summary>
	internal class SeparatorNode : GroupNode, ISeparatorNode
	{
		/// <summary>
		/// Differs from GroupNode only by the marker interface, which the drawing side checks to
		/// draw a separator.
		/// </summary>
		internal SeparatorNode(string caption, string keyText) : base(caption, keyText)
		{
		}
	}
}
