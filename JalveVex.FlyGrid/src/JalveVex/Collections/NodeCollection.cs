using System;
using System.Collections;
using System.Collections.Generic;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Collections
{
	/// <summary>
	/// The child nodes of one node. Adding a node makes it a child of the collection's owner.
	/// In virtual mode the collection holds no list: the count comes from the grid's
	/// VirtualMode_GetCount and a node is made only when a row asks for it.
	/// </summary>
	public class NodeCollection : IList
	{
		internal readonly NodeBase owner;
		private readonly List<NodeBase> list = new List<NodeBase>();
		internal bool isVirtual;
		private int virtualCount = -1;
		private Dictionary<int, NodeBase> created;

		internal NodeCollection(NodeBase owner)
		{
			this.owner = owner;
		}

		/// <summary>The number of nodes; in virtual mode the count the grid reports.</summary>
		public int Count
		{
			get
			{
				if (!isVirtual)
					return list.Count;
				if (virtualCount < 0)
				{
					Rows rows = owner.GetRows();
					virtualCount = rows != null ? rows.GetVirtualCount(owner) : 0;
				}
				return virtualCount;
			}
		}

		/// <summary>The node at a position; a virtual node is made on first access.</summary>
		public NodeBase this[int index]
		{
			get
			{
				if (!isVirtual)
					return list[index];
				NodeBase node = Peek(index);
				if (node == null)
				{
					if (index < 0 || index >= Count)
						throw new ArgumentOutOfRangeException("index");
					Rows rows = owner.GetRows();
					node = rows.CreateVirtualNode(owner, index);
					node.index = index;
					node.ParentInternal = owner;
					if (created == null)
						created = new Dictionary<int, NodeBase>();
					created[index] = node;
				}
				return node;
			}
		}

		/// <summary>The node at a position if it exists, without making a virtual one.</summary>
		internal NodeBase Peek(int index)
		{
			if (!isVirtual)
				return list[index];
			NodeBase node;
			return created != null && created.TryGetValue(index, out node) ? node : null;
		}

		/// <summary>The nodes that exist: all of them, or in virtual mode those made so far.</summary>
		internal IEnumerable<NodeBase> Created
		{
			get { return isVirtual ? (created != null ? (IEnumerable<NodeBase>)created.Values : new NodeBase[0]) : list; }
		}

		/// <summary>Forgets the virtual count and disposes the virtual nodes while they are still attached.</summary>
		internal void ResetVirtual(bool virtualMode)
		{
			if (created != null)
			{
				foreach (NodeBase node in new List<NodeBase>(created.Values))
					node.DropTree();
				created = null;
			}
			virtualCount = -1;
			isVirtual = virtualMode;
		}

		public void Add(NodeBase node)
		{
			Insert(Count, node);
		}

		public void AddRange(NodeBase[] nodes)
		{
			foreach (NodeBase node in nodes)
				Attach(node);
			list.AddRange(nodes);
			Renumber(list.Count - nodes.Length);
		}

		public void Insert(int index, NodeBase node)
		{
			Attach(node);
			list.Insert(index, node);
			Renumber(index);
		}

		public void Remove(NodeBase node)
		{
			int i = list.IndexOf(node);
			if (i < 0)
				return;
			list.RemoveAt(i);
			node.ParentInternal = null;
			node.index = -1;
			Renumber(i);
		}

		public void Clear()
		{
			foreach (NodeBase node in list)
			{
				node.ParentInternal = null;
				node.index = -1;
			}
			list.Clear();
			ResetVirtual(isVirtual);
			Changed();
		}

		public int IndexOf(NodeBase node)
		{
			return isVirtual ? (node.ParentInternal == owner ? node.index : -1) : list.IndexOf(node);
		}

		public bool Contains(NodeBase node)
		{
			return IndexOf(node) >= 0;
		}

		public void CopyTo(Array array, int index)
		{
			for (int i = 0; i < Count; i++)
				array.SetValue(this[i], index + i);
		}

		public IEnumerator GetEnumerator()
		{
			if (!isVirtual)
				return list.GetEnumerator();
			return Enumerate();
		}

		private IEnumerator Enumerate()
		{
			int n = Count;
			for (int i = 0; i < n; i++)
				yield return this[i];
		}

		/// <summary>Puts the nodes into a new order (sorting, grouping); they stay attached.</summary>
		internal void Reorder(IList<NodeBase> nodes)
		{
			list.Clear();
			foreach (NodeBase node in nodes)
				node.ParentInternal = owner;
			list.AddRange(nodes);
			Renumber(0);
		}

		private void Attach(NodeBase node)
		{
			node.ParentInternal = owner;
		}

		private void Renumber(int from)
		{
			for (int i = Math.Max(from, 0); i < list.Count; i++)
				list[i].index = i;
			Changed();
		}

		private void Changed()
		{
			Rows rows = owner.GetRows();
			if (rows != null)
				rows.Changed();
			// The children of an expanded nested row are the rows of its port.
			NestedGridNode holder = owner as NestedGridNode;
			if (holder != null && holder.nestedPort != null)
				holder.nestedPort.Rows.Changed();
		}

		#region IList
		object IList.this[int index]
		{
			get { return this[index]; }
			set { throw new NotSupportedException(); }
		}
		int IList.Add(object value) { Add((NodeBase)value); return Count - 1; }
		bool IList.Contains(object value) { return value is NodeBase && Contains((NodeBase)value); }
		int IList.IndexOf(object value) { return value is NodeBase ? IndexOf((NodeBase)value) : -1; }
		void IList.Insert(int index, object value) { Insert(index, (NodeBase)value); }
		void IList.Remove(object value) { Remove((NodeBase)value); }
		void IList.RemoveAt(int index) { Remove(this[index]); }
		bool IList.IsFixedSize { get { return false; } }
		bool IList.IsReadOnly { get { return false; } }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		#endregion
	}
}
