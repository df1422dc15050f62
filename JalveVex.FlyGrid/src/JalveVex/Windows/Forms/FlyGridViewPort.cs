/*
 * Lays out, hit-tests and paints one block of rows and columns inside a rectangle of the grid's
 * client area. Column positions are computed lazily in ColumnX and cached. ColumnSpan turns them
 * into port-logical left and right edges, taking fixed columns and horizontal scroll into account.
 * RowTop and RowAt do the same vertically from the rows' cumulative Tops array. ToClient and
 * Mirror map logical rectangles to client coordinates and flip x for right to left. HitTest and
 * PaintRows both fetch the port of an expanded NestedGridNode from the grid, set its bounds
 * through NestedBounds and recurse into it, so a nested port's bounds are only current after its
 * parent has hit-tested or painted that row.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Styles;

namespace JalveVex.Windows.Forms
{
	/// <summary>
	/// One view of rows and columns: a pane of the grid, or the nested grid of an expanded row.
	/// Row numbers and column indexes are local to the port. Positions are worked out left to
	/// right within the port and mirrored when the grid is right to left.
	/// </summary>
	public class FlyGridViewPort
	{
		/// <summary>
		/// Width that a nested port's columns give up; NestedBounds also adds it to the nested
		/// content width.
		/// </summary>
		internal const int NestedMargin = 4;
		internal const int RowHeaderWidth = 20;
		private readonly FlyGrid grid;
		private readonly Rows rows;
		private readonly Columns columns;
		/// <summary>
		/// The expanded row whose nested grid this port shows, or null for a top-level pane. It
		/// reduces the room in ColumnX and suppresses the header filler in PaintHeader.
		/// </summary>
		internal readonly NestedGridNode holder;
		/// <summary>The port's rectangle in client coordinates.</summary>
		internal Rectangle bounds;
		/// <summary>
		/// Offsets subtracted from logical positions; MaxScrollX and MaxScrollY give their upper
		/// bounds.
		/// </summary>
		internal int scrollX, scrollY;
		private int[] colX;
		/// <summary>
		/// Both start at -1, so together with a null colX the first read of ColumnX always computes
		/// the layout.
		/// </summary>
		private int layoutWidth = -1, layoutVersion = -1;

		internal FlyGridViewPort(FlyGrid grid, Rows rows, Columns columns, NestedGridNode holder)
		{
			this.grid = grid;
			this.rows = rows;
			this.columns = columns;
			this.holder = holder;
		}

		public FlyGrid FlyGrid
		{
			get { return grid; }
		}

		public Rows Rows
		{
			get { return rows; }
		}

		public Columns Columns
		{
			get { return columns; }
		}

		/// <summary>The number of rows the port shows.</summary>
		public int RowCount
		{
			get { return rows.RowCount; }
		}

		internal bool RightToLeft
		{
			get { return grid.RightToLeft == System.Windows.Forms.RightToLeft.Yes; }
		}

		#region Layout
		internal int HeaderHeight
		{
			// For example, a font 13 high and a default row height of 17 give max(17, 19) = 19.
			get { return (columns.Options & ColumnsOptions.ShowCaptions) != 0 || (grid.Options & GridOptions.ShowColumnHeaders) != 0 ? Math.Max(rows.DefaultRowHeight, grid.Font.Height + 6) : 0; }
		}

		internal int HeadWidth
		{
			get { return grid.ShowsRowHeaders ? RowHeaderWidth : 0; }
		}

		/// <summary>The height the port needs for its header and all its rows.</summary>
		internal int TotalHeight
		{
			// Tops holds RowCount + 1 entries, and the last one is the total height of all rows.
			get { return HeaderHeight + rows.Tops[rows.RowCount]; }
		}

		internal void InvalidateLayout()
		{
			// Forces ColumnX to recompute on its next read, even when the width and layout version
			// are unchanged.
			colX = null;
		}

		/// <summary>The logical left of each visible column within the scrolled content, and the total at the end.</summary>
		internal int[] ColumnX
		{
			get
			{
				int width = bounds.Width;
				if (colX == null || layoutWidth != width || layoutVersion != grid.layoutVersion)
				{
					Column[] cols = columns.VisibleColumns;
					int[] w = new int[cols.Length];
					int total = 0;
					int spread = 0;
					for (int i = 0; i < cols.Length; i++)
					{
						w[i] = cols[i].Width;
						total += w[i];
						if (cols[i].FitMode == ColumnFitMode.Diffusion)
							spread++;
					}
					// The room excludes the row header and, for nested ports, the nested margin.
					int room = width - HeadWidth - (holder == null ? 0 : NestedMargin);
					if ((columns.Options & ColumnsOptions.AutosizeAllColumns) != 0 && total > 0 && room > cols.Length * 8)
					{
						// AutosizeAllColumns: the level's columns share the width in proportion to their own.
						int used = 0;
						for (int i = 0; i < cols.Length; i++)
						{
							// Worked example: widths 100, 50 and 50 (total 200) in a room of 300
							// become 150, 75 and 75. The last column takes room minus used, so
							// rounding losses land on it and the sum is exactly room. The long
							// keeps the product from overflowing.
							w[i] = i == cols.Length - 1 ? room - used : (int)((long)w[i] * room / total);
							used += w[i];
						}
					}
					else if (spread > 0 && total < room)
					{
						// Diffusion columns share the width the others leave.
						int extra = room - total;
						for (int i = 0; i < cols.Length; i++)
							if (cols[i].FitMode == ColumnFitMode.Diffusion)
							{
								// Divides what is left by the number of remaining Diffusion
								// columns. For example, an extra 10 over three columns gives 3,
								// then 3 (7 / 2), then 4, so the extra is shared out exactly.
								int add = extra / spread--;
								w[i] += add;
								extra -= add;
							}
					}
					int[] x = new int[cols.Length + 1];
					for (int i = 0; i < cols.Length; i++)
					{
						// Also stores the resolved width on the column itself as a side effect.
						cols[i].displayWidth = w[i];
						// x[0] is 0 and x[n] is the total width, so column i spans x[i] to x[i +
						// 1].
						x[i + 1] = x[i] + w[i];
					}
					colX = x;
					layoutWidth = width;
					layoutVersion = grid.layoutVersion;
				}
				return colX;
			}
		}

		internal int ContentWidth
		{
			get { return HeadWidth + ColumnX[columns.VisibleColumns.Length]; }
		}

		/// <summary>The logical rectangle of a visible column within the port (x only), honouring fixed columns.</summary>
		internal bool ColumnSpan(int col, out int left, out int right, out int clipLeft, out int clipRight)
		{
			int[] x = ColumnX;
			Column[] cols = columns.VisibleColumns;
			int n = cols.Length;
			int head = HeadWidth;
			int lf = Math.Min(columns.LeftFixedColumns, n);
			// The clamps keep the left-fixed and right-fixed blocks from overlapping or exceeding
			// the column count.
			int rf = Math.Min(columns.RightFixedColumns, n - lf);
			int total = x[n];
			int avail = bounds.Width - head;
			int leftEnd = head + x[lf];
			// The right-fixed block is pinned against the port's right edge. For example, width
			// 300, head 20 and a last fixed column of 60 with total 400 give rightStart = 20 + 280
			// - 60 = 240.
			int rightStart = head + avail - (total - x[n - rf]);
			clipLeft = head;
			clipRight = bounds.Width;
			if (col < lf)
			{
				left = head + x[col];
				right = head + x[col + 1];
			}
			else if (col >= n - rf && total > avail)
			{
				// Right-fixed columns are pinned only when the content overflows; otherwise they
				// fall through and are placed like scrolling columns.
				left = rightStart + x[col] - x[n - rf];
				right = left + x[col + 1] - x[col];
			}
			else
			{
				left = head + x[col] - scrollX;
				right = head + x[col + 1] - scrollX;
				// Scrolling columns are clipped between the end of the left-fixed block and the
				// start of the right-fixed block.
				clipLeft = leftEnd;
				clipRight = total > avail ? rightStart : bounds.Width;
			}
			// True when any part of the column lies inside its clip range.
			return right > clipLeft && left < clipRight;
		}

		/// <summary>The widest horizontal scroll offset.</summary>
		internal int MaxScrollX
		{
			// For example, 400 of column width in a port of 300 with a 20-pixel head allows
			// scrolling by 120.
			get { return Math.Max(0, ColumnX[columns.VisibleColumns.Length] - (bounds.Width - HeadWidth)); }
		}

		internal int MaxScrollY
		{
			get { return Math.Max(0, rows.Tops[rows.RowCount] - (bounds.Height - HeaderHeight)); }
		}

		/// <summary>Turns a logical rectangle of the port into client coordinates.</summary>
		internal Rectangle ToClient(Rectangle r)
		{
			// In right to left, a logical x is measured from the port's right edge instead of its
			// left.
			return new Rectangle(RightToLeft ? bounds.Right - r.Right : bounds.X + r.X, bounds.Y + r.Y, r.Width, r.Height);
		}

		/// <summary>Mirrors a rectangle given left to right within a cell when the grid is right to left.</summary>
		internal Rectangle Mirror(Rectangle r, Rectangle cell)
		{
			// The offset from the cell's left edge becomes the same offset from its right edge.
			return RightToLeft ? new Rectangle(cell.Right - (r.X - cell.X) - r.Width, r.Y, r.Width, r.Height) : r;
		}

		internal int RowTop(int row)
		{
			return HeaderHeight + rows.Tops[row] - scrollY;
		}

		/// <summary>The port row at a logical y, or -1.</summary>
		internal int RowAt(int y)
		{
			int[] tops = rows.Tops;
			// Converts the port y into a y within the scrolled row content.
			int target = y - HeaderHeight + scrollY;
			if (y < HeaderHeight || target < 0 || target >= tops[tops.Length - 1])
				return -1;
			// Binary search for the last row whose top is at most target; mid rounds up so that lo
			// = mid always progresses. For tops {0, 20, 40, 60} and target 25: mid 1 gives lo = 1,
			// mid 2 gives hi = 1, and row 1 is returned.
			int lo = 0, hi = tops.Length - 2;
			while (lo < hi)
			{
				int mid = (lo + hi + 1) / 2;
				if (tops[mid] <= target)
					lo = mid;
				else
					hi = mid - 1;
			}
			return lo;
		}

		/// <summary>The visible column at a logical x, or -1.</summary>
		internal int ColumnAt(int x)
		{
			for (int i = 0; i < columns.VisibleColumns.Length; i++)
			{
				int l, r, cl, cr;
				// Requires the hit to lie in both the span and the clip range, so a point over a
				// fixed column never matches a scrolled column lying beneath it.
				if (ColumnSpan(i, out l, out r, out cl, out cr) && x >= Math.Max(l, cl) && x < Math.Min(r, cr))
					return i;
			}
			return -1;
		}

		/// <summary>The rectangle of a cell in client coordinates; Empty when it is not shown.</summary>
		public Rectangle GetRectangle(Point location, Rectangle clientRect, int col, int row)
		{
			if (row < 0 || row >= rows.RowCount || col < 0 || col >= columns.VisibleColumns.Length)
				return Rectangle.Empty;
			int l, r, cl, cr;
			if (!ColumnSpan(col, out l, out r, out cl, out cr))
				return Rectangle.Empty;
			int top = RowTop(row);
			// OwnHeight is the row's own band; NestedBounds places a nested port directly below
			// it.
			int h = rows.OwnHeight(rows.PeekRow(row));
			if (top + h <= HeaderHeight || top >= bounds.Height)
				return Rectangle.Empty;
			// The rectangle is not cut to the clip range, so part of it may lie under fixed
			// columns.
			return ToClient(new Rectangle(l, top, r - l, h));
		}

		/// <summary>The client rectangle of a column's cell for a node of this port, or Empty.</summary>
		internal Rectangle GetCellRectangle(Column column, NodeBase node)
		{
			// A column not in VisibleColumns gives -1, which GetRectangle turns into Empty.
			return GetRectangle(Point.Empty, bounds, Array.IndexOf(columns.VisibleColumns, column), rows.RowOf(node));
		}

		/// <summary>The client rectangle of a column's header, or Empty.</summary>
		internal Rectangle GetHeaderRectangle(int col)
		{
			int l, r, cl, cr;
			if (HeaderHeight == 0 || !ColumnSpan(col, out l, out r, out cl, out cr))
				return Rectangle.Empty;
			return ToClient(new Rectangle(l, 0, r - l, HeaderHeight));
		}

		/// <summary>The bounds of the nested port of an expanded row, in client coordinates.</summary>
		internal Rectangle NestedBounds(int row, FlyGridViewPort nested)
		{
			int top = RowTop(row) + rows.OwnHeight(rows.PeekRow(row));
			// The nested port starts one button width right of the row header and moves with
			// horizontal scroll.
			int indent = HeadWidth + HierachyColumn.ButtonSize - scrollX;
			// It takes at least the rest of the parent's width, or more up to its content width
			// plus the margin, capped at 4000.
			int width = Math.Max(bounds.Width - indent, Math.Min(nested.ContentWidth + NestedMargin, 4000));
			return ToClient(new Rectangle(indent, top, width, nested.TotalHeight));
		}
		#endregion

		#region Hit testing
		internal HitTestInfo HitTest(Point pt)
		{
			// Converts the client point to port-logical x; in right to left, subtracting 1
			// accounts for Right being exclusive.
			int x = RightToLeft ? bounds.Right - 1 - pt.X : pt.X - bounds.X;
			int y = pt.Y - bounds.Y;
			HitTestInfo info = new HitTestInfo();
			info.port = this;
			if (y < HeaderHeight)
			{
				info.Col = ColumnAt(x);
				info.HitTest = info.Col >= 0 ? Grids.HitTest.Header : Grids.HitTest.None;
				return info;
			}
			int row = RowAt(y);
			if (row < 0)
				return info;
			NodeBase node = rows.GetNodeFromRow(row);
			NestedGridNode nested = node as NestedGridNode;
			if (nested != null && nested.Expanded)
			{
				// Bounds are refreshed before testing; the recursive call receives the same client
				// point.
				FlyGridViewPort port = grid.GetNestedPort(nested, columns);
				port.bounds = NestedBounds(row, port);
				if (port.bounds.Contains(pt))
					return port.HitTest(pt);
				// A point below the row's own band but outside the nested port returns info
				// without a row.
				if (y >= RowTop(row) + rows.OwnHeight(node))
					return info;
			}
			info.Row = row;
			if (x < HeadWidth)
			{
				info.HitTest = Grids.HitTest.Head;
				return info;
			}
			info.Col = ColumnAt(x);
			if (info.Col < 0)
				return info;
			info.HitTest = Grids.HitTest.Cell;
			HierachyColumn hc = columns.VisibleColumns[info.Col] as HierachyColumn;
			if (hc != null)
			{
				int l, r, cl, cr;
				ColumnSpan(info.Col, out l, out r, out cl, out cr);
				// In a tree column, a click left of the check box slot, over the lines or the
				// expand button, counts as a Lines hit.
				if (x - l < hc.CheckLeft(node))
					info.HitTest = Grids.HitTest.Lines;
			}
			return info;
		}
		#endregion

		#region Painting
		internal void Paint(Graphics g, Rectangle clip, bool alternate)
		{
			Rectangle area = Rectangle.Intersect(clip, bounds);
			if (area.IsEmpty)
				return;
			Region saved = g.Clip;
			// The combined clip is restored in the finally block, even if drawing throws.
			g.SetClip(area, System.Drawing.Drawing2D.CombineMode.Intersect);
			try
			{
				// Rows are painted before the header, so the header covers rows scrolled up
				// beneath it.
				PaintRows(g, area, alternate);
				PaintHeader(g);
			}
			finally
			{
				g.Clip = saved;
			}
		}

		private void PaintHeader(Graphics g)
		{
			int h = HeaderHeight;
			if (h == 0)
				return;
			Column[] cols = columns.VisibleColumns;
			if (HeadWidth > 0)
				grid.DrawHeaderCell(g, ToClient(new Rectangle(0, 0, HeadWidth, h)), false);
			for (int i = 0; i < cols.Length; i++)
			{
				int l, r, cl, cr;
				if (!ColumnSpan(i, out l, out r, out cl, out cr))
					continue;
				Rectangle rect = ToClient(new Rectangle(l, 0, r - l, h));
				Region saved = g.Clip;
				// Each header is clipped to its column's visible range, so a scrolled header
				// cannot draw over fixed headers.
				g.SetClip(ToClient(new Rectangle(cl, 0, cr - cl, h)), System.Drawing.Drawing2D.CombineMode.Intersect);
				grid.DrawColumnHeader(g, this, cols[i], rect);
				g.Clip = saved;
			}
			int right = HeadWidth + ColumnX[cols.Length] - scrollX;
			// Only top-level ports fill the empty header area right of the last column.
			if (right < bounds.Width && holder == null)
				grid.DrawHeaderCell(g, ToClient(new Rectangle(right, 0, bounds.Width - right, h)), false);
		}

		private void PaintRows(Graphics g, Rectangle clip, bool alternate)
		{
			int n = rows.RowCount;
			if (n == 0)
				return;
			// RowAt returns -1 above the rows, which Math.Max turns into row 0.
			int first = Math.Max(0, RowAt(Math.Max(HeaderHeight, clip.Top - bounds.Y)));
			Column[] cols = columns.VisibleColumns;
			// The range of columns with a visible span, found once per paint; -1 when none, which
			// the PaintCells loop skips.
			int leftCol = -1, rightCol = -1;
			for (int i = 0; i < cols.Length; i++)
			{
				int l, r, cl, cr;
				if (ColumnSpan(i, out l, out r, out cl, out cr))
				{
					if (leftCol < 0)
						leftCol = i;
					rightCol = i;
				}
			}
			int contentRight = Math.Min(bounds.Width, HeadWidth + ColumnX[cols.Length] - scrollX);
			for (int row = first; row < n; row++)
			{
				int top = RowTop(row);
				// Stops at the first row that starts below the clip.
				if (bounds.Y + top > clip.Bottom)
					break;
				NodeBase node = rows.GetNodeFromRow(row);
				int own = rows.OwnHeight(node);
				Rectangle rowRect = ToClient(new Rectangle(HeadWidth, top, Math.Max(0, contentRight - HeadWidth), own));
				CellDrawInfo dci = new CellDrawInfo();
				dci.grid = this;
				dci.g = g;
				dci.row = row;
				dci.node = node;
				dci.rowRect = rowRect;
				dci.clipRect = clip;
				dci.focused = grid.Focused;
				dci.rightToLeft = RightToLeft;
				dci.leftCol = leftCol;
				dci.rightCol = rightCol;
				dci.location = new Point(bounds.X - scrollX, bounds.Y - scrollY);
				dci.clientRect = bounds;
				dci.cellSelected = node.Selected;
				// Alternate shading follows the port-local row number, so odd rows are shaded.
				grid.DrawRowBackground(g, rowRect, node, alternate && row % 2 == 1);
				if (node is ISeparatorNode)
					grid.DrawSeparator(g, this, rowRect, node);
				else if (node is ICustomDrawNode)
					((ICustomDrawNode)node).PaintNode(dci);
				else
					PaintCells(dci, leftCol, rightCol);
				grid.DrawRowLines(g, this, rowRect, node is ISeparatorNode ? -1 : leftCol, node is ISeparatorNode ? -2 : rightCol);
				if (HeadWidth > 0)
					grid.DrawRowHeader(g, ToClient(new Rectangle(0, top, HeadWidth, own)), node);
				NestedGridNode nested = node as NestedGridNode;
				if (nested != null && nested.Expanded)
				{
					FlyGridViewPort port = grid.GetNestedPort(nested, columns);
					// The nested port is painted right after its row, with bounds set the same way
					// as in HitTest.
					port.bounds = NestedBounds(row, port);
					port.Paint(g, clip, alternate);
				}
			}
		}

		private void PaintCells(CellDrawInfo dci, int leftCol, int rightCol)
		{
			IStyledNode styled = dci.node as IStyledNode;
			// The row's selection is saved because dci.cellSelected is overwritten for each cell;
			// it is restored before OnEndPaint.
			bool rowSelected = dci.cellSelected;
			if (styled != null)
				styled.OnBeginPaint(dci);
			Column[] cols = columns.VisibleColumns;
			for (int col = leftCol; col >= 0 && col <= rightCol; col++)
			{
				int l, r, cl, cr;
				ColumnSpan(col, out l, out r, out cl, out cr);
				dci.col = col;
				dci.currentColumn = cols[col];
				// A cell counts as selected when its row is selected and either its column is
				// selected or full-row select is on.
				dci.cellSelected = rowSelected && (cols[col].Selected || (grid.Options & GridOptions.FullRowSelect) != 0);
				// Subtracting bounds.Y turns the row's client y back into port-logical y, because
				// ToClient adds it again.
				dci.cellRect = ToClient(new Rectangle(l, dci.rowRect.Y - bounds.Y, r - l, dci.rowRect.Height));
				Rectangle visible = Rectangle.Intersect(dci.cellRect, ToClient(new Rectangle(cl, dci.rowRect.Y - bounds.Y, cr - cl, dci.rowRect.Height)));
				if (!visible.IntersectsWith(dci.clipRect))
					continue;
				Region saved = dci.g.Clip;
				dci.g.SetClip(visible, System.Drawing.Drawing2D.CombineMode.Intersect);
				// Per-cell selection is drawn here only when full-row select is off.
				if (dci.cellSelected && (grid.Options & GridOptions.FullRowSelect) == 0)
					grid.DrawSelection(dci.g, dci.cellRect);
				cols[col].PaintCell(dci);
				grid.DrawFocus(dci, cols[col]);
				dci.g.Clip = saved;
			}
			dci.cellSelected = rowSelected;
			if (styled != null)
				styled.OnEndPaint(dci);
		}
		#endregion
	}
}
