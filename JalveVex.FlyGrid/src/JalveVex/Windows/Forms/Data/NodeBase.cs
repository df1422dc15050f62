using System;
using System.Collections;
using System.ComponentModel;
using JalveVex.Collections;

namespace JalveVex.Windows.Forms
{
	/// <summary>Handles an event about one node, such as NodeFocusChange.</summary>
	public delegate void NodeHandler(object sender, JalveVex.Windows.Forms.Data.NodeBase node);
}

namespace JalveVex.Windows.Forms.Data
{
	/// <summary>Asks for the number of rows under a node (the root node for the top level).</summary>
	public delegate int GetCountHandler(NodeBase sender);
	/// <summary>Asks for a cell value by field-map index.</summary>
	public delegate object GetCellValueHandler(object sender, NodeBase node, int index);
	/// <summary>Hands an edited cell value back by field-map index.</summary>
	public delegate void SetCellValueHandler(object sender, NodeBase node, int index, object value);
	/// <summary>Makes the node of a row; null makes the grid's default VirtualNode.</summary>
	public delegate NodeBase InitNewNodeHandler(object sender, NodeBase parent, int index);
	/// <summary>Asks whether a node has children.</summary>
	public delegate bool GetContainsHandler(object sender, NodeBase node);

	/// <summary>State flags of a node.</summary>
	[Flags]
	public enum NodeState
	{
		Normal = 0,
		Checked = 1,
		Expanded = 2,
		Selected = 4,
		Focused = 8
	}

	/// <summary>Walks a tree in pre-order.</summary>
	public interface INodeNavigation
	{
		INodeNavigation GetNext();
	}

	/// <summary>The root node of a nested port; its holder is the row that shows the nested grid.</summary>
	public interface INestedRoot
	{
		NodeBase Holder { get; }
	}

	/// <summary>Marks a separator row (grouping); its Value is the caption string.</summary>
	public interface ISeparatorNode
	{
	}

	/// <summary>
	/// A row of the grid. Top-level rows have Rows.RootNode as parent; Depth counts from 0
	/// within the node's own port, and Owner is that port's root.
	/// </summary>
	public class NodeBase : IDisposable, INodeNavigation
	{
		protected NodeBase parentNode;
		internal NodeCollection items;
		internal Rows rows;
		internal int index = -1;
		internal int height;
		private object value;
		private NodeState state;

		public NodeCollection Items
		{
			get
			{
				if (items == null)
					items = new NodeCollection(this);
				return items;
			}
		}

		public NodeBase Parent
		{
			get { return parentNode; }
		}

		internal NodeBase ParentInternal
		{
			get { return parentNode; }
			set { parentNode = value; }
		}

		public object Value
		{
			get { return value; }
			set { this.value = value; Invalidate(); }
		}

		public NodeState State
		{
			get { return state; }
		}

		/// <summary>The position among the siblings; setting it moves the node.</summary>
		public int Index
		{
			get { return index; }
			set
			{
				NodeCollection siblings = parentNode.Items;
				siblings.Remove(this);
				siblings.Insert(Math.Max(0, Math.Min(value, siblings.Count)), this);
			}
		}

		/// <summary>The depth within the node's own port: top-level rows 0, the root -1.</summary>
		public int Depth
		{
			get
			{
				if (parentNode == null)
					return -1;
				if (parentNode is NestedGridNode)
					return 0;
				return parentNode.Depth + 1;
			}
		}

		/// <summary>The root node of the port that holds this node.</summary>
		public NodeBase Owner
		{
			get
			{
				NodeBase n = this;
				while (n.parentNode != null)
				{
					NestedGridNode holder = n.parentNode as NestedGridNode;
					if (holder != null)
						return holder.NestedRoot;
					n = n.parentNode;
				}
				return n;
			}
		}

		public int Count
		{
			get { return items != null ? items.Count : 0; }
		}

		public virtual bool HasChildren
		{
			get { return items != null && items.Count > 0; }
		}

		public virtual bool Expanded
		{
			get { return (state & NodeState.Expanded) != 0; }
			set
			{
				if (Expanded == value)
					return;
				SetState(NodeState.Expanded, value);
				Rows r = GetRows();
				if (r != null)
					r.Changed();
			}
		}

		public bool Selected
		{
			get { return (state & NodeState.Selected) != 0; }
			set
			{
				if (Selected == value)
					return;
				SetState(NodeState.Selected, value);
				Rows r = GetRows();
				if (r != null)
					r.OnSelectionChanged();
			}
		}

		public bool Focused
		{
			get { return (state & NodeState.Focused) != 0; }
		}

		public virtual bool Checked
		{
			get { return (state & NodeState.Checked) != 0; }
			set
			{
				SetState(NodeState.Checked, value);
				Invalidate();
			}
		}

		/// <summary>Sets or clears state flags directly, without the virtual accessors.</summary>
		protected void SetState(NodeState flags, bool on)
		{
			if (on)
				state |= flags;
			else
				state &= ~flags;
		}

		internal void SetStateInternal(NodeState flags, bool on)
		{
			SetState(flags, on);
		}

		/// <summary>True if node is an ancestor of this node at any level.</summary>
		public bool HasAsParent(NodeBase node)
		{
			for (NodeBase p = parentNode; p != null; p = p.parentNode)
				if (p == node)
					return true;
			return false;
		}

		/// <summary>Detaches the node from its parent.</summary>
		public void Remove()
		{
			if (parentNode != null)
				parentNode.Items.Remove(this);
		}

		/// <summary>The first child, or null.</summary>
		public INodeNavigation GetFirst()
		{
			return Count > 0 ? items[0] : null;
		}

		/// <summary>The next node in pre-order, or null after the last one.</summary>
		public INodeNavigation GetNext()
		{
			if (Count > 0)
				return items[0];
			for (NodeBase n = this; n.parentNode != null; n = n.parentNode)
			{
				NodeCollection siblings = n.parentNode.Items;
				if (n.index + 1 < siblings.Count)
					return siblings[n.index + 1];
			}
			return null;
		}

		/// <summary>The cell value of a field index: an element of an array Value, or Value itself at index 0.</summary>
		public virtual object GetCellValue(int index)
		{
			Rows r = GetRows();
			if (r != null && r.IsBound)
				return r.GetBoundValue(this, index);
			IList cells = value as IList;
			if (cells != null && !(value is string))
				return index >= 0 && index < cells.Count ? cells[index] : null;
			return index == 0 ? value : null;
		}

		/// <summary>Stores an edited cell value by field index.</summary>
		internal virtual void SetCellValue(int index, object newValue)
		{
			Rows r = GetRows();
			if (r != null && r.IsBound)
				r.SetBoundValue(this, index, newValue);
			else
			{
				IList cells = value as IList;
				if (cells != null && !(value is string) && index >= 0 && index < cells.Count)
					cells[index] = newValue;
				else if (index == 0)
					value = newValue;
			}
			Invalidate();
		}

		public virtual void Dispose()
		{
		}

		/// <summary>Disposes this node and the nodes made below it, while they are still attached.</summary>
		internal void DropTree()
		{
			if (items != null)
				items.ResetVirtual(items.isVirtual);
			Dispose();
		}

		/// <summary>The Rows that shows this node: the one of its port's root.</summary>
		internal Rows GetRows()
		{
			return Owner.rows;
		}

		internal void Invalidate()
		{
			Rows r = GetRows();
			if (r != null && r.Grid != null)
				r.Grid.Invalidate();
		}
	}

	/// <summary>A plain node whose Value holds its cells.</summary>
	[TypeConverter("JalveVex.Windows.Forms.Design.NodeConverter, JalveVex.FlyGrid.Design")]
	[DesignTimeVisible(true)]
	public class Node : NodeBase
	{
		public Node()
		{
		}

		public Node(object value)
		{
			Value = value;
		}

		public Node(object value, NodeState state) : this(value)
		{
			SetState(state, true);
		}

		public Node(object value, Node[] items) : this(value)
		{
			Items.AddRange(items);
		}

		public Node(object value, Node[] items, NodeState state) : this(value, items)
		{
			SetState(state, true);
		}
	}

	/// <summary>A node with an image, for TreeViewColumn.</summary>
	[DesignTimeVisible(true)]
	public class TreeViewNode : Node
	{
		private int imageIndex = -1;
		private int selectedImageIndex = -1;

		public TreeViewNode()
		{
		}

		public TreeViewNode(object value) : base(value)
		{
		}

		public TreeViewNode(object value, int imageIndex) : base(value)
		{
			this.imageIndex = imageIndex;
		}

		public int ImageIndex
		{
			get { return imageIndex; }
			set { imageIndex = value; Invalidate(); }
		}

		public int SelectedImageIndex
		{
			get { return selectedImageIndex; }
			set { selectedImageIndex = value; Invalidate(); }
		}
	}

	/// <summary>The grid's default node in virtual mode: its cells come from VirtualMode_GetNodeCellValue.</summary>
	public class VirtualNode : NodeBase
	{
		public VirtualNode(NodeBase parent)
		{
			parentNode = parent;
		}

		public override bool HasChildren
		{
			get { return VirtualHasChildren(this); }
		}

		public override object GetCellValue(int index)
		{
			return VirtualCellValue(this, index);
		}

		internal override void SetCellValue(int index, object newValue)
		{
			GetRows().SetVirtualCellValue(this, index, newValue);
		}

		internal static bool VirtualHasChildren(NodeBase node)
		{
			Rows r = node.GetRows();
			return r != null && r.VirtualHasChildren(node);
		}

		internal static object VirtualCellValue(NodeBase node, int index)
		{
			Rows r = node.GetRows();
			return r != null ? r.GetVirtualCellValue(node, index) : null;
		}
	}

	/// <summary>A row whose children are shown as a nested grid with the next level's columns.</summary>
	public class NestedGridNode : Node
	{
		private NestedRoot nestedRoot;
		internal FlyGridViewPort nestedPort;

		public NestedGridNode()
		{
		}

		public override bool HasChildren
		{
			get
			{
				Rows r = GetRows();
				return r != null && r.IsBound ? r.BoundHasChildren(this) : base.HasChildren;
			}
		}

		/// <summary>The nested port of this row; null until the row is expanded.</summary>
		public FlyGridViewPort NestedInternal
		{
			get { return Expanded ? nestedPort : null; }
		}

		internal virtual NestedRoot NestedRoot
		{
			get
			{
				if (nestedRoot == null)
				{
					nestedRoot = new NestedRoot(this);
					nestedRoot.items = Items;
				}
				return nestedRoot;
			}
		}
	}

	/// <summary>A nested grid row in virtual mode: cells, children and counts come from the grid's events.</summary>
	public class VirtualNestedGridNode : NestedGridNode
	{
		private NestedRoot virtualRoot;

		public VirtualNestedGridNode(NodeBase parent)
		{
			parentNode = parent;
		}

		public override bool HasChildren
		{
			get { return VirtualNode.VirtualHasChildren(this); }
		}

		public override object GetCellValue(int index)
		{
			return VirtualNode.VirtualCellValue(this, index);
		}

		internal override void SetCellValue(int index, object newValue)
		{
			GetRows().SetVirtualCellValue(this, index, newValue);
		}

		internal override NestedRoot NestedRoot
		{
			get
			{
				if (virtualRoot == null)
				{
					virtualRoot = new NestedRoot(this);
					virtualRoot.Items.isVirtual = true;
				}
				return virtualRoot;
			}
		}

		public override void Dispose()
		{
			if (virtualRoot != null)
				virtualRoot.Items.ResetVirtual(true);
			base.Dispose();
		}
	}

	/// <summary>The root of a nested port.</summary>
	internal class NestedRoot : NodeBase, INestedRoot
	{
		private readonly NestedGridNode holder;

		internal NestedRoot(NestedGridNode holder)
		{
			this.holder = holder;
		}

		public NodeBase Holder
		{
			get { return holder; }
		}
	}
}
