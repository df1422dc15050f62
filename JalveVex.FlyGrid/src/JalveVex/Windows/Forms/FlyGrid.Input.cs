/*
 * Handles mouse and keyboard input for the grid: selection, editing triggers, resizing, splitters,
 * column moves, sorting, filtering and row dragging. OnMouseDown commits any open edit, records
 * dragStart and the hit, and lets the header, row-head or cell handler choose a DragMode.
 * OnMouseMove acts on that mode, or updates the cursor, tooltip and hot row when no drag is
 * active. OnMouseUp reads the mode, resets it, then sorts, moves a column, completes a deferred
 * selection or raises ItemDragDrop. Plain selections set anchorRow and anchorCol, which
 * Shift-clicks, drag-selection and Shift-arrows extend; keyboard moves reuse SelectRow through
 * MoveFocus with a built HitTestInfo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms
{
	public partial class FlyGrid
	{
		/// <summary>
		/// What the current left-button press is doing; set on mouse down, acted on while the mouse
		/// moves, and cleared on mouse up.
		/// </summary>
		private enum DragMode { None, ColumnResize, HeaderPress, ColumnMove, RowResize, Splitter, Select, RowDrag }

		private DragMode dragMode;
		private Point dragStart;
		private HitTestInfo dragHit;
		private Column dragColumn;
		private SplitView dragSplit;
		private NodeBase dragNode;
		private int dragSize;
		/// <summary>
		/// The row and visible column where the last plain selection started; -1 means none, and a
		/// column of -1 means the row head was clicked.
		/// </summary>
		private int anchorRow = -1, anchorCol = -1;
		/// <summary>
		/// True when a press on an already selected row put off selecting that row alone until the
		/// button is released.
		/// </summary>
		private bool selectOnRelease;

		/// <summary>
		/// Arrow and paging keys reach OnKeyDown instead of moving focus to another control.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right:
				case Keys.Home: case Keys.End: case Keys.PageUp: case Keys.PageDown:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		private bool MultiSelectAllowed
		{
			// Only the Ctrl toggle in SelectRow checks this; Shift ranges do not.
			get { return (options & (GridOptions.MultiSelect | GridOptions.MultiSelectiveHierachy)) != 0 || (rows.Options & RowsOptions.AllowMultiSelect) != 0; }
		}

		#region Mouse
		protected override void OnMouseDown(MouseEventArgs e)
		{
			EndEdit(true);
			if (!Focused)
				Focus();
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left || editor != null)
				return;
			dragStart = e.Location;
			dragMode = DragMode.None;
			// Splitters are checked before anything else; on a frozen grid the press is taken but
			// starts no drag.
			dragSplit = SplitterAt(e.Location);
			if (dragSplit != null)
			{
				if (!frozen)
					dragMode = DragMode.Splitter;
				return;
			}
			HitTestInfo ht = GetHitTestInfoAt(e.X, e.Y);
			dragHit = ht;
			if (ht.port != null && ht.HitTest != HitTest.None)
				activePort = ht.port;
			// Only ports without a holder become the active pane.
			if (ht.port != null && ht.port.holder == null && ht.port != activePane)
			{
				// The scroll bars show and move the active pane.
				activePane = ht.port;
				UpdateScrollBars();
			}
			if (ht.HitTest == HitTest.Header)
				HeaderMouseDown(ht, e);
			else if (ht.HitTest == HitTest.Head)
				HeadMouseDown(ht, e);
			else if (ht.HitTest == HitTest.Lines || ht.HitTest == HitTest.Cell)
				CellMouseDown(ht, e);
		}

		private void HeaderMouseDown(HitTestInfo ht, MouseEventArgs e)
		{
			FlyGridViewPort port = ht.port;
			Column col = port.Columns.VisibleColumns[ht.Col];
			// A press near a column's right edge resizes it rather than pressing the header.
			Column edge = ColumnEdgeAt(port, e.Location);
			if (edge != null)
			{
				dragColumn = edge;
				dragSize = edge.Width;
				dragMode = DragMode.ColumnResize;
				// A double-click on the edge fits the column to its text and starts no drag.
				if (e.Clicks == 2 && (port.Columns.Options & ColumnsOptions.AllowColResizingByDbl) != 0)
				{
					edge.Width = edge.CalcFitToTextModeInternal();
					dragMode = DragMode.None;
				}
				return;
			}
			Rectangle header = port.GetHeaderRectangle(ht.Col);
			// A click on the filter mark opens the menu and records no header press, so the
			// release does not sort.
			if ((options & GridOptions.EnableFilter) != 0 && col.AllowFiltering && FilterMarkRect(header).Contains(e.Location))
			{
				ShowFilterMenu(port, col, header);
				return;
			}
			dragColumn = col;
			dragMode = DragMode.HeaderPress;
		}

		private void HeadMouseDown(HitTestInfo ht, MouseEventArgs e)
		{
			NodeBase node = ht.port.Rows.GetNodeFromRow(ht.Row);
			int bottom = ht.port.bounds.Y + ht.port.RowTop(ht.Row) + ht.port.Rows.OwnHeight(node);
			// A press within 3 pixels above the row's own bottom edge resizes it; for example,
			// with bounds.Y 0, a row top of 40 and a height of 20, the bottom is 60 and presses at
			// y 57 to 60 start a resize.
			if ((rows.Options & RowsOptions.AllowResizing) != 0 && bottom - e.Y <= 3)
			{
				dragNode = node;
				dragSize = ht.port.Rows.OwnHeight(node);
				dragMode = DragMode.RowResize;
				return;
			}
			// A row-head click selects the whole row, passing -1 as the column.
			SelectRow(ht, -1, ModifierKeys);
		}

		private void CellMouseDown(HitTestInfo ht, MouseEventArgs e)
		{
			FlyGridViewPort port = ht.port;
			NodeBase node = port.Rows.GetNodeFromRow(ht.Row);
			Column col = port.Columns.VisibleColumns[ht.Col];
			HierachyColumn hc = col as HierachyColumn;
			if (hc != null)
			{
				int x = LogicalX(port, ht.Col, e.X);
				int button = hc.ButtonLeft(node);
				// The expand button reacts only for nodes with a level of 0 or more that have
				// children; toggling returns before any selection change.
				if (hc.ShowButtons && hc.Level(node) >= 0 && x >= button && x < button + HierachyColumn.ButtonSize && node.HasChildren)
				{
					ToggleExpanded(node);
					return;
				}
				int check = hc.CheckLeft(node);
				// Checkbox clicks return whether or not the value may change, so they never alter
				// the selection.
				if (hc.ShowCheckBoxes && x >= check && x < check + HierachyColumn.ButtonSize)
				{
					if (!hc.CheckReadOnly)
						node.Checked = !node.Checked;
					return;
				}
			}
			// Read before SelectRow moves the focus, so a second click on the focused cell starts
			// an edit.
			bool wasFocused = node == focusedNode && col == focusedColumn;
			// A plain press on a selected row keeps the selection, so that a drag carries all of it;
			// a release without a drag selects the row alone.
			selectOnRelease = node.Selected && ModifierKeys == Keys.None && (rows.Options & RowsOptions.AllowDrag) != 0;
			if (!selectOnRelease)
				SelectRow(ht, ht.Col, ModifierKeys);
			// A double-click on a parent expands or collapses it instead of editing.
			if (e.Clicks == 2 && node.HasChildren)
				ToggleExpanded(node);
			else if ((wasFocused || col.EditorStyle == EditorStyle.OnClick || col is BooleanColumn || (options & GridOptions.AlwaysEditMode) != 0) && ModifierKeys == Keys.None)
				BeginEdit(port, node, col, null);
			dragNode = node;
			// Row drag applies when dragging is allowed or an ItemDragDrop handler exists;
			// otherwise moving the mouse extends a selection range.
			dragMode = (rows.Options & RowsOptions.AllowDrag) != 0 || ItemDragDrop != null ? DragMode.RowDrag : DragMode.Select;
		}

		/// <summary>The x of a client point within a column, from its logical left edge.</summary>
		private int LogicalX(FlyGridViewPort port, int col, int clientX)
		{
			int l, r, cl, cr;
			port.ColumnSpan(col, out l, out r, out cl, out cr);
			// In right-to-left layout, x is measured from the right edge; for example, with
			// bounds.Right 500, clientX 449 and l 30, the result is 50 - 30 = 20.
			int x = port.RightToLeft ? port.bounds.Right - 1 - clientX : clientX - port.bounds.X;
			return x - l;
		}

		private void ToggleExpanded(NodeBase node)
		{
			node.Expanded = !node.Expanded;
			OnLayoutChanged();
		}

		/// <summary>Selects and focuses the row of a hit, by the modifier keys; col is the clicked visible column or -1.</summary>
		private void SelectRow(HitTestInfo ht, int col, Keys modifiers)
		{
			FlyGridViewPort port = ht.port;
			NodeBase node = port.Rows.GetNodeFromRow(ht.Row);
			Column[] cols = port.Columns.VisibleColumns;
			activePort = port;
			// Ctrl toggles only this row and keeps the anchor; Shift selects from the anchor if it
			// is still below RowCount; otherwise the selection is cleared and the anchor resets.
			if ((modifiers & Keys.Control) != 0 && MultiSelectAllowed)
				node.Selected = !node.Selected;
			else if ((modifiers & Keys.Shift) != 0 && anchorRow >= 0 && anchorRow < port.RowCount)
				SelectRange(port, anchorRow, ht.Row, anchorCol, col);
			else
			{
				ClearSelection();
				anchorRow = ht.Row;
				anchorCol = col;
				if (col >= 0 && cols[col].AllowSelect)
					cols[col].selected = true;
				node.Selected = true;
			}
			// A row-head click (col -1) leaves no focused column.
			focusedColumn = col >= 0 ? cols[col] : null;
			SetFocusedNode(node);
			OnRowsSelectionChanged();
		}

		private void SelectRange(FlyGridViewPort port, int fromRow, int toRow, int fromCol, int toCol)
		{
			ClearSelection();
			// The range is inclusive in either direction; for example, an anchor of 5 and a target
			// of 2 selects rows 2 to 5.
			for (int i = Math.Min(fromRow, toRow); i <= Math.Max(fromRow, toRow); i++)
				port.Rows.GetNodeFromRow(i).SetStateInternal(NodeState.Selected, true);
			Column[] cols = port.Columns.VisibleColumns;
			// Columns are selected only when both ends are cells; otherwise every column's
			// selection is cleared.
			if (fromCol >= 0 && toCol >= 0)
				for (int c = Math.Min(fromCol, toCol); c <= Math.Max(fromCol, toCol); c++)
					cols[c].selected = cols[c].AllowSelect;
			else
				foreach (Column c in cols)
					c.selected = false;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// The pointer counts as moved only past the system drag size on either axis; column
			// moves and row drags wait for this, while resizing follows at once.
			bool moved = Math.Abs(e.X - dragStart.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - dragStart.Y) > SystemInformation.DragSize.Height;
			// The sign is flipped in right-to-left layout, so dragging leftwards widens a column
			// there.
			int dx = (RightToLeft == RightToLeft.Yes ? -1 : 1) * (e.X - dragStart.X);
			switch (dragMode)
			{
				case DragMode.Splitter:
					// The position is measured from the content area's edge and is kept at 20 or
					// more.
					dragSplit.Position = Math.Max(20, dragSplit.Direction == Direction.Horizontal ? e.X - ContentArea.Left : e.Y - ContentArea.Top);
					OnSplitsChanged();
					return;
				case DragMode.ColumnResize:
					// Width never falls below 8; for example, a starting width of 100 dragged 30
					// pixels forward becomes 130.
					dragColumn.Width = Math.Max(8, dragSize + dx);
					return;
				case DragMode.RowResize:
					// Height never falls below 6; Single sizing changes only this node, while
					// other sizing modes change the default height of all rows.
					int h = Math.Max(6, dragSize + e.Y - dragStart.Y);
					if (rows.RowSizing == RowSizing.Single)
						dragNode.height = h;
					else
						rows.DefaultRowHeight = h;
					rows.Changed();
					return;
				case DragMode.HeaderPress:
					if (moved && dragColumn.AllowMove && (dragHit.port.Columns.Options & ColumnsOptions.MoveColumns) != 0)
						dragMode = DragMode.ColumnMove;
					return;
				case DragMode.Select:
					HitTestInfo ht = GetHitTestInfoAt(e.X, e.Y);
					// The range is updated only on the pressed port and once the pointer leaves
					// the pressed cell; a hit with no column keeps the anchor column.
					if (ht.port == dragHit.port && ht.Row >= 0 && anchorRow >= 0 && (ht.Row != dragHit.Row || ht.Col != dragHit.Col))
					{
						SelectRange(ht.port, anchorRow, ht.Row, anchorCol, ht.Col >= 0 ? ht.Col : anchorCol);
						OnRowsSelectionChanged();
					}
					return;
				case DragMode.RowDrag:
					if (moved && (rows.Options & RowsOptions.AllowDrag) != 0)
					{
						// The mode is cleared before the modal DoDragDrop, so the later mouse-up
						// neither reselects the row nor raises ItemDragDrop.
						dragMode = DragMode.None;
						StartDrag();
					}
					return;
			}
			// Reached only when no drag mode handled the move.
			UpdateCursor(e.Location);
		}

		private void UpdateCursor(Point pt)
		{
			Cursor cursor = Cursors.Default;
			SplitView split = SplitterAt(pt);
			if (split != null && !frozen)
				cursor = split.Direction == Direction.Horizontal ? Cursors.VSplit : Cursors.HSplit;
			else
			{
				HitTestInfo ht = GetHitTestInfoAt(pt.X, pt.Y);
				if (ht.HitTest == HitTest.Header && ColumnEdgeAt(ht.port, pt) != null)
					cursor = Cursors.SizeWE;
				NodeBase hot = ht.Row >= 0 && ht.port != null ? ht.port.Rows.GetNodeFromRow(ht.Row) : null;
				string message = ht.HitTest == HitTest.Head ? MessageOf(hot) : null;
				// The tooltip is created at the first message and kept afterwards; passing a null
				// message clears its text.
				if (message != null || messageTip != null)
				{
					if (messageTip == null)
						messageTip = new ToolTip();
					if (messageTip.GetToolTip(this) != (message ?? string.Empty))
						messageTip.SetToolTip(this, message);
				}
				if (hot != hotNode)
				{
					hotNode = hot;
					Invalidate();
				}
			}
			if (Cursor != cursor)
				Cursor = cursor;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (hotNode != null)
			{
				hotNode = null;
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			// The mode is reset first, so every path leaves no drag active.
			DragMode mode = dragMode;
			dragMode = DragMode.None;
			HitTestInfo ht = GetHitTestInfoAt(e.X, e.Y);
			if (mode == DragMode.RowDrag && selectOnRelease)
				SelectRow(dragHit, dragHit.Col, Keys.None);
			// A header press sorts only when released over the same column of the same port
			// without Alt.
			if (mode == DragMode.HeaderPress && ht.HitTest == HitTest.Header && ht.port == dragHit.port && ht.port.Columns.VisibleColumns[ht.Col] == dragColumn
				&& (ModifierKeys & Keys.Alt) == 0)
				SortByColumn(ht.port, dragColumn, ModifierKeys);
			else if (mode == DragMode.ColumnMove && ht.HitTest == HitTest.Header && ht.port == dragHit.port)
			{
				ColumnCollection items = ht.port.Columns.Items;
				Column target = ht.port.Columns.VisibleColumns[ht.Col];
				// Insert uses the target's index taken before removal; for example, in [A,B,C,D],
				// A dropped on C gives [B,C,A,D], and D dropped on B gives [A,D,B,C].
				if (target != dragColumn)
				{
					int to = items.IndexOf(target);
					items.Remove(dragColumn);
					items.Insert(to, dragColumn);
				}
			}
			else if (mode == DragMode.RowDrag && ItemDragDrop != null && ht.port == dragHit.port && ht.Row >= 0 && ht.Row != dragHit.Row
				&& (ht.HitTest & (HitTest.Cell | HitTest.Lines | HitTest.Head)) != 0)
				ItemDragDrop(ht.port, e.Location, dragHit.Row, ht.Row);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			FlyGridViewPort port = panes.Find(p => p.bounds.Contains(e.Location)) ?? ActiveRootPort;
			// Integer division counts whole wheel notches; one notch with a 20-pixel default row
			// scrolls 60 pixels, and a partial notch scrolls nothing.
			ScrollTo(port, port.scrollX, port.scrollY - e.Delta / SystemInformation.MouseWheelScrollDelta * 3 * rows.DefaultRowHeight);
		}

		private SplitView SplitterAt(Point pt)
		{
			Rectangle area = ContentArea;
			foreach (SplitView split in splits)
			{
				bool horizontal = split.Direction == Direction.Horizontal;
				if (!(horizontal ? HorizontalSplitter : VerticalSplitter))
					continue;
				// A splitter's hit band starts at its Position and is SplitterWidth wide, measured
				// from the content area; splitters whose direction is turned off are skipped.
				int p = horizontal ? pt.X - area.Left : pt.Y - area.Top;
				if (p >= split.Position && p < split.Position + SplitterWidth)
					return split;
			}
			return null;
		}

		/// <summary>The column whose right edge is at a point of the header, when the user may size it.</summary>
		private Column ColumnEdgeAt(FlyGridViewPort port, Point pt)
		{
			bool sizable = (port.Columns.Options & ColumnsOptions.Sizable) != 0 || (options & GridOptions.ColumnsCanBeSized) != 0;
			if (!sizable)
				return null;
			int x = port.RightToLeft ? port.bounds.Right - 1 - pt.X : pt.X - port.bounds.X;
			Column[] cols = port.Columns.VisibleColumns;
			for (int i = 0; i < cols.Length; i++)
			{
				int l, r, cl, cr;
				// The edge matches within 3 pixels on either side; the first matching column wins.
				if (port.ColumnSpan(i, out l, out r, out cl, out cr) && Math.Abs(x - r) <= 3 && r <= cr && cols[i].AllowSizing)
					return cols[i];
			}
			return null;
		}
		#endregion

		#region Sorting and filtering
		/// <summary>
		/// Sorts a level by a column header click: a plain click sorts by that column alone and
		/// reverses on the next click, Shift adds the column to the sort, Ctrl removes it.
		/// </summary>
		internal void SortByColumn(FlyGridViewPort port, Column col, Keys modifiers)
		{
			Grids.Columns cols = port.Columns;
			if ((cols.Options & ColumnsOptions.CanSort) == 0)
				return;
			bool remove = (modifiers & Keys.Control) != 0;
			bool add = (modifiers & Keys.Shift) != 0;
			// Ctrl gives None; otherwise Ascending becomes Descending and any other order becomes
			// Ascending.
			SortOrder next = remove ? SortOrder.None : col.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
			bool sorted = false;
			// The handler may set sorted to true, and the rows are then only reset instead of
			// sorted here.
			if (ColumnSortOrderChanging != null)
				ColumnSortOrderChanging(this, col, next, ref sorted);
			// A plain click clears the other columns' orders and all sort keys; Shift keeps them;
			// Ctrl drops only this column.
			if (!add && !remove)
			{
				foreach (Column c in cols.Items)
					if (c != col)
						c.SortOrder = SortOrder.None;
				cols.sortKeys.Clear();
			}
			// Removing before adding keeps a column in sortKeys at most once, at the end.
			cols.sortKeys.Remove(col);
			if (next != SortOrder.None)
				cols.sortKeys.Add(col);
			col.SortOrder = next;
			if (sorted)
				port.Rows.Reset();
			else
				port.Rows.Sort(cols.sortKeys.ToArray());
		}

		/// <summary>The drop-down of a filter mark: an entry for all rows and one for each distinct cell text.</summary>
		private void ShowFilterMenu(FlyGridViewPort port, Column col, Rectangle header)
		{
			// Keyed by display text, so each text appears once; the values are then ordered with
			// CompareValues rather than by text.
			SortedDictionary<string, object> values = new SortedDictionary<string, object>();
			CollectValues(port.Rows.RootNode.Items, col, values);
			List<object> sorted = new List<object>(values.Values);
			sorted.Sort(NodeComparer.CompareValues);
			ListBox list = new ListBox();
			list.IntegralHeight = false;
			list.Size = new Size(Math.Max(header.Width, 120), 200);
			// Index 0 clears the filter; any other pick adds a FilterItem holding the chosen
			// display text.
			list.Items.Add("(All)");
			foreach (object v in sorted)
				list.Items.Add(col.GetTextValueOf(v));
			ToolStripDropDown drop = new ToolStripDropDown();
			drop.Items.Add(new ToolStripControlHost(list));
			list.Click += delegate
			{
				col.Filters.Clear();
				if (list.SelectedIndex > 0)
					col.Filters.Add(new FilterItem(list.SelectedItem));
				drop.Close();
			};
			drop.Show(this, new Point(header.Left, header.Bottom));
		}

		private static void CollectValues(JalveVex.Collections.NodeCollection coll, Column col, SortedDictionary<string, object> values)
		{
			// Virtual collections add no values, and nested grid nodes' children are not searched.
			if (coll.isVirtual)
				return;
			foreach (NodeBase node in coll)
			{
				if (!(node is ISeparatorNode))
					values[col.GetTextValue(node)] = col.GetValue(node);
				if (node.items != null && !(node is NestedGridNode))
					CollectValues(node.items, col, values);
			}
		}
		#endregion

		#region Keyboard
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
				return;
			FlyGridViewPort port = ActivePort;
			NodeBase node = focusedNode;
			// With no focused node the row is -1; Down then clamps to row 0 in MoveFocus.
			int row = node != null ? port.Rows.RowOf(node) : -1;
			// A page is the visible row count minus one, but at least 1; for example, a height of
			// 220, a header of 20 and rows of 20 give 9.
			int page = Math.Max(1, (port.bounds.Height - port.HeaderHeight) / rows.DefaultRowHeight - 1);
			int col = focusedColumn != null ? Array.IndexOf(port.Columns.VisibleColumns, focusedColumn) : -1;
			switch (e.KeyCode)
			{
				case Keys.Up: MoveFocus(port, row - 1, col, e.Modifiers); break;
				case Keys.Down: MoveFocus(port, row + 1, col, e.Modifiers); break;
				case Keys.PageUp: MoveFocus(port, row - page, col, e.Modifiers); break;
				case Keys.PageDown: MoveFocus(port, row + page, col, e.Modifiers); break;
				case Keys.Home: MoveFocus(port, 0, col, e.Modifiers); break;
				case Keys.End: MoveFocus(port, port.RowCount - 1, col, e.Modifiers); break;
				case Keys.Left:
				case Keys.Right:
					// Forward means Right in left-to-right layout and Left in right-to-left
					// layout.
					bool forward = (e.KeyCode == Keys.Right) != (RightToLeft == RightToLeft.Yes);
					// At row level, with full-row select, or on the hierarchy column, forward
					// expands a collapsed parent and backward collapses an expanded one; otherwise
					// focus moves one column, kept within the visible columns.
					if (node != null && (col < 0 || (options & GridOptions.FullRowSelect) != 0 || port.Columns.VisibleColumns[col] is HierachyColumn)
						&& node.HasChildren && node.Expanded != forward)
						ToggleExpanded(node);
					else if (col >= 0 || port.Columns.VisibleColumns.Length > 0)
						MoveFocus(port, row, Math.Max(0, Math.Min(port.Columns.VisibleColumns.Length - 1, col + (forward ? 1 : -1))), Keys.None);
					break;
				case Keys.Add:
				case Keys.Oemplus:
					if (node != null && node.HasChildren && !node.Expanded)
						ToggleExpanded(node);
					break;
				case Keys.Subtract:
				case Keys.OemMinus:
					if (node != null && node.Expanded)
						ToggleExpanded(node);
					break;
				case Keys.Space:
					HierachyColumn hc = Array.Find(port.Columns.VisibleColumns, c => c is HierachyColumn) as HierachyColumn;
					if (node != null && hc != null && hc.ShowCheckBoxes && !hc.CheckReadOnly)
						node.Checked = !node.Checked;
					break;
				case Keys.F2:
				case Keys.Enter:
					if (node != null && focusedColumn != null)
						BeginEdit(port, node, focusedColumn, null);
					break;
				default:
					// Other keys return without marking the event handled.
					return;
			}
			e.Handled = true;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			// A printable key with EditOnKeystroke starts an edit whose text begins with that
			// character.
			if (!e.Handled && !char.IsControl(e.KeyChar) && (options & GridOptions.EditOnKeystroke) != 0 && focusedNode != null && focusedColumn != null)
			{
				BeginEdit(ActivePort, focusedNode, focusedColumn, e.KeyChar.ToString());
				e.Handled = true;
			}
		}

		private void MoveFocus(FlyGridViewPort port, int row, int col, Keys modifiers)
		{
			if (port.RowCount == 0)
				return;
			row = Math.Max(0, Math.Min(port.RowCount - 1, row));
			HitTestInfo ht = new HitTestInfo();
			ht.port = port;
			ht.Row = row;
			// Only Shift is passed on, so Shift extends from the anchor and Ctrl with an arrow
			// acts like a plain arrow.
			SelectRow(ht, col, modifiers & Keys.Shift);
			EnsureVisible(focusedNode);
			int l, r, cl, cr;
			if (col >= 0 && port.holder == null)
			{
				port.ColumnSpan(col, out l, out r, out cl, out cr);
				// If the column starts before cl, the port scrolls back by l - cl; if it ends
				// after cr, it scrolls forward by the smaller of r - cr and l - cl. For example, l
				// 300, r 400, cl 100 and cr 350 scroll by 50.
				if (l < cl || r > cr)
					ScrollTo(port, port.scrollX + (l < cl ? l - cl : Math.Min(r - cr, l - cl)), port.scrollY);
			}
		}
		#endregion
	}
}
