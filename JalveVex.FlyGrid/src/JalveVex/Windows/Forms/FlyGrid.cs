/*
 * Hosts a grid that keeps one top-level Rows tree over one Columns set, splits its content area
 * into panes at the splitter positions, and paints each pane through a FlyGridViewPort; an
 * expanded nested row gets its own port, made on first use. Property setters either repaint or go
 * through OnLayoutChanged, which bumps layoutVersion and sets layoutDirty; the next OnPaint then
 * rebuilds the panes and scroll bars once before painting. BeginUpdate/EndUpdate and the inherited
 * init count hold back content painting until both are zero. Virtual-mode handlers live in private
 * delegates that the Raise methods read, and focus lives in focusedNode while selection sits in
 * the nodes' state flags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace JalveVex.Windows.Forms
{
	/// <summary>
	/// The grid control: rows of nodes in columns, as a tree, nested grids, split panes or a virtual
	/// list. Its look comes from Style, the colours, and an optional Stylist.
	/// </summary>
	[Designer("JalveVex.Windows.Forms.FlyGridDesigner, JalveVex.FlyGrid.Design")]
	public partial class FlyGrid : SplitViews
	{
		public delegate void ItemDragDropHandler(object sender, Point pt, int sourceRow, int targetRow);

		/// <summary>
		/// The top-level rows; each nested port builds its own Rows with this one passed as its
		/// parent.
		/// </summary>
		private readonly Rows rows;
		private readonly Grids.Columns columns;
		private GridOptions options = GridOptions.Default;
		private GridStyle style;
		private NavBarButton navigationBarButtons = NavBarButton.All;
		private BorderStyle borderStyle;
		private ImageList images;
		private Stylist stylist;
		/// <summary>
		/// Color.Empty means unset: the getter then picks a colour by Style, and
		/// ShouldSerializeLineColor keeps the unset value out of designer code.
		/// </summary>
		private Color lineColor = Color.Empty;
		private Color selectedBackColor = Color.Empty;
		private double opacity = 1;
		/// <summary>
		/// Nesting depth of BeginUpdate calls; content is not painted and layout changes do not
		/// invalidate while it is above zero.
		/// </summary>
		private int updateCount;
		/// <summary>
		/// Starts true so the first paint lays out; OnLayoutChanged sets it and OnPaint clears it
		/// after rebuilding panes and scroll bars.
		/// </summary>
		private bool layoutDirty = true;
		/// <summary>
		/// Non-null only while GetNestedPort fits columns, so FitSample can reach the rows of a
		/// nested level.
		/// </summary>
		private Rows fitRows;
		/// <summary>Counts layout changes; each port, nested ones too, lays its columns out again after one.</summary>
		internal int layoutVersion;
		/// <summary>
		/// Both bars always show and drive ActiveRootPort; other panes keep their offsets with no
		/// bar of their own.
		/// </summary>
		private readonly HScrollBar hbar = new HScrollBar();
		private readonly VScrollBar vbar = new VScrollBar();
		/// <summary>
		/// Top-level panes in row-major order: the pane at split column i and split row j sits at
		/// index j * nx + i.
		/// </summary>
		private readonly List<FlyGridViewPort> panes = new List<FlyGridViewPort>();
		/// <summary>
		/// activePort may be a nested port, set by SetFocusedNode; activePane is a top-level pane.
		/// LayoutPanes drops either once it is no longer among the panes, but a nested activePort
		/// is kept.
		/// </summary>
		private FlyGridViewPort activePort, activePane;
		private NodeBase focusedNode;
		/// <summary>
		/// Null means DrawFocus draws the focus rectangle on the first visible column instead.
		/// </summary>
		internal Column focusedColumn;
		private NodeBase hotNode;

		public FlyGrid()
		{
			// Every pixel is drawn in OnPaint, which also paints the background, so
			// OnPaintBackground is left empty; double buffering hides the two-step drawing.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			// Columns are made first because the Rows constructor takes the column set.
			columns = new Grids.Columns(this);
			rows = new Rows(this, null, columns);
			BackColor = SystemColors.Window;
			hbar.Visible = vbar.Visible = false;
			// A bar moves only the active root pane, on its own axis, and keeps the other offset.
			hbar.Scroll += delegate { ScrollTo(ActivePort, hbar.Value, ActivePort.scrollY); };
			vbar.Scroll += delegate { ScrollTo(ActivePort, ActivePort.scrollX, vbar.Value); };
			Controls.Add(hbar);
			Controls.Add(vbar);
		}

		#region Properties
		/// <summary>0 to 1: how opaque the grid's content is over its background.</summary>
		[DefaultValue(1D)]
		public double Opacity
		{
			get { return opacity; }
			// Clamped to 0..1, so 1.5 becomes 1 and -0.2 becomes 0; a value strictly between uses
			// the blended layer in OnPaint.
			set { opacity = Math.Max(0, Math.Min(1, value)); Invalidate(); }
		}

		public GridOptions Options
		{
			get { return options; }
			// Options can change which rows appear, so the rows are told they changed instead of
			// only repainting.
			set { options = value; rows.Changed(); }
		}

		[DefaultValue(GridStyle.JalveVex)]
		public GridStyle Style
		{
			get { return style; }
			set { style = value; Invalidate(); }
		}

		/// <summary>Which buttons of the navigation bar are enabled.</summary>
		[DefaultValue(NavBarButton.All)]
		public NavBarButton NavigationBarButtons
		{
			get { return navigationBarButtons; }
			set { navigationBarButtons = value; }
		}

		[DefaultValue(BorderStyle.None)]
		public BorderStyle BorderStyle
		{
			get { return borderStyle; }
			// The border width shrinks ContentArea, so this is a layout change and not just a
			// repaint.
			set { borderStyle = value; OnLayoutChanged(); }
		}

		/// <summary>The images of TreeViewNodes.</summary>
		[DefaultValue(null)]
		public ImageList Images
		{
			get { return images; }
			set { images = value; OnLayoutChanged(); }
		}

		/// <summary>Paints the parts it supports in its own style; null gives the plain look.</summary>
		[DefaultValue(null)]
		public Stylist Stylist
		{
			get { return stylist; }
			set { stylist = value; Invalidate(); }
		}

		/// <summary>The colour of grid lines.</summary>
		public Color LineColor
		{
			get
			{
				// An explicit colour wins; otherwise Outlook2000 uses ControlLight, Property uses
				// Control, and other styles use ControlDark.
				if (!lineColor.IsEmpty)
					return lineColor;
				switch (style)
				{
					case GridStyle.Outlook2000: return SystemColors.ControlLight;
					case GridStyle.DataGridView: return SystemColors.ControlDark;
					case GridStyle.Property: return SystemColors.Control;
					default: return SystemColors.ControlDark;
				}
			}
			set { lineColor = value; Invalidate(); }
		}

		private bool ShouldSerializeLineColor() { return !lineColor.IsEmpty; }

		/// <summary>The width of grid lines.</summary>
		[Browsable(false)]
		public int LineWidth
		{
			get { return 1; }
		}

		/// <summary>The background of selected rows.</summary>
		public Color SelectedBackColor
		{
			// Unset gives ControlDark for Outlook2000 and Highlight for every other style.
			get { return selectedBackColor.IsEmpty ? (style == GridStyle.Outlook2000 ? SystemColors.ControlDark : SystemColors.Highlight) : selectedBackColor; }
			set { selectedBackColor = value; Invalidate(); }
		}

		private bool ShouldSerializeSelectedBackColor() { return !selectedBackColor.IsEmpty; }

		internal Color SelectedForeColor
		{
			get { return SystemColors.HighlightText; }
		}

		/// <summary>The focused node, or null; setting it focuses and selects the node.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public NodeBase Selected
		{
			get { return focusedNode; }
			set
			{
				// Null only drops the focus and leaves the current selection as it is.
				if (value == null)
				{
					SetFocusedNode(null);
					return;
				}
				// All selection is cleared, nested ports and columns included, so the given node
				// ends up as the only selected one; then it is focused and scrolled into view.
				ClearSelection();
				value.Selected = true;
				SetFocusedNode(value);
				EnsureVisible(value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Rows Rows
		{
			get { return rows; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Grids.Columns Columns
		{
			get { return columns; }
		}

		/// <summary>The port that has the focus.</summary>
		[Browsable(false)]
		public FlyGridViewPort ActivePort
		{
			// With no focused port yet, the active root pane is used.
			get { return activePort ?? ActiveRootPort; }
		}

		/// <summary>The top-level port (the active pane).</summary>
		[Browsable(false)]
		public FlyGridViewPort ActiveRootPort
		{
			get
			{
				// Panes are built on demand, so this works before the first layout or paint.
				if (panes.Count == 0)
					LayoutPanes();
				// activePane may belong to an old split layout, so it is used only while it is
				// still in the list.
				return activePane != null && panes.Contains(activePane) ? activePane : panes[0];
			}
		}

		internal NodeBase HotNode
		{
			get { return hotNode; }
		}

		internal bool ShowsRowHeaders
		{
			// Any one of these four options is enough to reserve row headers.
			get { return (options & (GridOptions.ShowVerticalHeaders | GridOptions.ShowBandHeaders | GridOptions.ShowedMessages | GridOptions.FullRowMarker)) != 0; }
		}

		internal bool HasCellSelection
		{
			get { return Array.Exists(columns.VisibleColumns, c => c.Selected); }
		}
		#endregion

		#region Events
		public event ItemDragDropHandler ItemDragDrop;
		public event NodeHandler NodeFocusChange;
		public event EventHandler SelectionChanged;
		public event ColumnSortOrderChangingHandler ColumnSortOrderChanging;

		private GetCountHandler getCount;
		private GetCellValueHandler getCellValue;
		private SetCellValueHandler setCellValue;
		private InitNewNodeHandler initNewNode;
		private GetContainsHandler hasChildren;

		/// <summary>Asks for the number of rows under a node; the sender is the root node of the level.</summary>
		public event GetCountHandler VirtualMode_GetCount
		{
			// Adding or removing the count handler resets the rows so counts are asked for again.
			add { getCount += value; rows.Reset(); }
			remove { getCount -= value; rows.Reset(); }
		}

		public event GetCellValueHandler VirtualMode_GetNodeCellValue
		{
			// Cell values are read while painting, so a repaint is all that is needed.
			add { getCellValue += value; Invalidate(); }
			remove { getCellValue -= value; Invalidate(); }
		}

		public event SetCellValueHandler VirtualMode_SetNodeCellValue
		{
			// Values are only written through this handler, so nothing is refreshed.
			add { setCellValue += value; }
			remove { setCellValue -= value; }
		}

		public event InitNewNodeHandler VirtualMode_InitNewNode
		{
			add { initNewNode += value; rows.Reset(); }
			remove { initNewNode -= value; rows.Reset(); }
		}

		public event GetContainsHandler VirtualMode_HasChildren
		{
			add { hasChildren += value; rows.Reset(); }
			remove { hasChildren -= value; rows.Reset(); }
		}

		internal int RaiseGetCount(NodeBase owner)
		{
			// No handler gives 0 rows, and a negative answer is clamped, so -3 becomes 0.
			return getCount != null ? Math.Max(0, getCount(owner)) : 0;
		}

		internal NodeBase RaiseInitNewNode(NodeBase parent, int index)
		{
			// Null when no handler is attached.
			return initNewNode != null ? initNewNode(this, parent, index) : null;
		}

		internal bool RaiseHasChildren(NodeBase node)
		{
			// False when no handler is attached.
			return hasChildren != null && hasChildren(this, node);
		}

		internal object RaiseGetCellValue(NodeBase node, int index)
		{
			return getCellValue != null ? getCellValue(this, node, index) : null;
		}

		internal void RaiseSetCellValue(NodeBase node, int index, object value)
		{
			if (setCellValue != null)
				setCellValue(this, node, index, value);
		}

		internal void OnRowsSelectionChanged()
		{
			// SelectionChanged fires before the repaint is queued.
			if (SelectionChanged != null)
				SelectionChanged(this, EventArgs.Empty);
			Invalidate();
		}
		#endregion

		#region Init and update
		/// <summary>Applies the fit modes and lays the grid out, then lets it request rows.</summary>
		public override void EndInit()
		{
			// The base call settles initCount; the fit, layout and scroll-bar work runs only when
			// it is zero afterwards.
			base.EndInit();
			if (initCount == 0)
			{
				FitColumns(columns);
				OnLayoutChanged();
				UpdateScrollBars();
			}
		}

		/// <summary>
		/// Both AllText and Fill columns are sized to their text here, then the same pass recurses
		/// into each nested level of columns.
		/// </summary>
		private void FitColumns(Grids.Columns cols)
		{
			foreach (Column col in cols.Items)
				if (col.FitMode == ColumnFitMode.AllText || col.FitMode == ColumnFitMode.Fill)
					col.Width = col.CalcFitToTextModeInternal();
			if (cols.HasNestedColumns())
				FitColumns(cols.NestedColumns);
		}

		/// <summary>A sample of the nodes of a level, for fitting columns to their text.</summary>
		internal IEnumerable<NodeBase> FitSample(Grids.Columns cols)
		{
			// Top-level columns sample the top-level rows; nested columns can only sample fitRows,
			// and only while it is built over those same columns.
			Rows sample = cols == columns ? rows : fitRows != null && fitRows.columns == cols ? fitRows : null;
			// In virtual mode nothing is sampled, so fitting never makes the grid ask for rows.
			if (sample == null || rows.VirtualMode)
				yield break;
			// At most 500 rows are measured: a level of 2000 rows is fitted to its first 500.
			int n = Math.Min(sample.RowCount, 500);
			for (int i = 0; i < n; i++)
				yield return sample.GetNodeFromRow(i);
		}

		/// <summary>Suspends painting until EndUpdate.</summary>
		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			// Extra EndUpdate calls at zero do nothing; after two BeginUpdate calls, only the
			// second EndUpdate lays out.
			if (updateCount > 0 && --updateCount == 0)
				OnLayoutChanged();
		}

		internal void OnLayoutChanged()
		{
			// Ports compare this counter with their own copy to know their column layout is stale.
			layoutVersion++;
			layoutDirty = true;
			// During init or update only the flags change; EndInit and EndUpdate call
			// OnLayoutChanged again so the repaint still happens.
			if (initCount == 0 && updateCount == 0)
				Invalidate();
		}

		internal void OnColumnsChanged(Grids.Columns cols)
		{
			// A virtual top level whose root items are virtual is reset so its rows are asked for
			// again; every other case only marks the rows changed.
			if (rows.VirtualMode && cols == columns && rows.RootNode.Items.isVirtual)
				rows.Reset();
			else
				rows.Changed();
		}

		internal void OnFilterChanged()
		{
			rows.Changed();
		}

		/// <summary>Rebuilds the bound rows of the level after its nested data member changes.</summary>
		internal void RebindLevel(Grids.Columns cols)
		{
			// Only the first nested level of bound top-level rows is rebound; deeper levels and
			// unbound grids are left alone.
			if (columns.HasNestedColumns() && cols == columns.NestedColumns && rows.IsBound)
				rows.Rebind();
		}
		#endregion

		#region Ports
		/// <summary>The nested port of an expanded row, made on first use.</summary>
		internal FlyGridViewPort GetNestedPort(NestedGridNode node, Grids.Columns parentColumns)
		{
			// The port is cached on the node, so binding and fitting happen once for each node.
			if (node.nestedPort == null)
			{
				Rows nestedRows = new Rows(this, rows, parentColumns.NestedColumns);
				node.nestedPort = new FlyGridViewPort(this, nestedRows, parentColumns.NestedColumns, node);
				// The root is set after the port is built and before binding, so the bound data
				// lands under the node's nested root.
				nestedRows.RootNode = node.NestedRoot;
				// The child list comes from the node by the nested data member of the next level
				// down, or by none when this level has no nested columns.
				object childList = RowBinding.ChildList(node, parentColumns.HasNestedColumns() ? parentColumns.NestedColumns.NestedDataMember : null);
				if (childList != null)
					nestedRows.SetDataBinding(childList, null);
				// The level's fitted columns also fit the rows of each nested port as it opens: the first
				// port sets a column's width, later ones only widen it.
				fitRows = nestedRows;
				foreach (Column col in nestedRows.columns.Items)
					if (col.FitMode == ColumnFitMode.AllText || col.FitMode == ColumnFitMode.Fill)
					{
						// For example, the first port fits a column to 80; a later port needing 60
						// leaves 80, and one needing 120 widens it to 120.
						col.Width = col.portFitted ? Math.Max(col.Width, col.CalcFitToTextModeInternal()) : col.CalcFitToTextModeInternal();
						col.portFitted = true;
					}
				fitRows = null;
			}
			return node.nestedPort;
		}

		/// <summary>The port that shows a node.</summary>
		internal FlyGridViewPort PortOf(NodeBase node)
		{
			// A node under a nested root is shown by its holder's port once that port exists;
			// every other node belongs to the active root pane.
			INestedRoot root = node.Owner as INestedRoot;
			if (root != null && ((NestedGridNode)root.Holder).nestedPort != null)
				return ((NestedGridNode)root.Holder).nestedPort;
			return ActiveRootPort;
		}

		private Rectangle ContentArea
		{
			get
			{
				Rectangle r = ClientRectangle;
				// Border thickness: 2 for Fixed3D, 1 for FixedSingle, 0 otherwise.
				int b = borderStyle == BorderStyle.Fixed3D ? 2 : borderStyle == BorderStyle.FixedSingle ? 1 : 0;
				r.Inflate(-b, -b);
				if (vbar.Visible)
				{
					r.Width -= vbar.Width;
					// In right-to-left layout the vertical bar is on the left, so the content
					// starts after it.
					if (RightToLeft == RightToLeft.Yes)
						r.X += vbar.Width;
				}
				if (hbar.Visible)
					r.Height -= hbar.Height;
				return r;
			}
		}

		/// <summary>Splits the content area into panes by the splits.</summary>
		private void LayoutPanes()
		{
			Rectangle area = ContentArea;
			// Splitter positions are offsets from the content area's left or top; an absent array
			// means no splits on that axis.
			List<int> xs = new List<int>(HSplitterPosition ?? new int[0]);
			List<int> ys = new List<int>(VSplitterPosition ?? new int[0]);
			int nx = xs.Count + 1, ny = ys.Count + 1;
			// The list is grown or trimmed to nx * ny panes; kept panes keep their scroll offsets,
			// and new ones show the top-level rows.
			while (panes.Count < nx * ny)
				panes.Add(new FlyGridViewPort(this, rows, columns, null));
			while (panes.Count > nx * ny)
				panes.RemoveAt(panes.Count - 1);
			for (int j = 0; j < ny; j++)
				for (int i = 0; i < nx; i++)
				{
					// Example: one split at 100, SplitterWidth 4 and a content area spanning
					// 0..300 give panes at 0..100 and 104..300.
					int left = i == 0 ? area.Left : area.Left + xs[i - 1] + SplitterWidth;
					int right = i == nx - 1 ? area.Right : area.Left + xs[i];
					int top = j == 0 ? area.Top : area.Top + ys[j - 1] + SplitterWidth;
					int bottom = j == ny - 1 ? area.Bottom : area.Top + ys[j];
					FlyGridViewPort pane = panes[j * nx + i];
					// Sizes are clamped at zero when splits overlap or reach past the area.
					pane.bounds = new Rectangle(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
					pane.InvalidateLayout();
				}
			// Only a top-level port that was removed is dropped; a nested port has a holder and
			// stays active.
			if (activePort != null && activePort.holder == null && !panes.Contains(activePort))
				activePort = null;
			if (activePane != null && !panes.Contains(activePane))
				activePane = null;
		}

		internal override void OnSplitsChanged()
		{
			// Panes first, since the scroll bars measure the new active pane; the base handling
			// comes last.
			LayoutPanes();
			UpdateScrollBars();
			base.OnSplitsChanged();
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			UpdateScrollBars();
		}

		protected override void OnRightToLeftChanged(EventArgs e)
		{
			base.OnRightToLeftChanged(e);
			OnLayoutChanged();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			OnLayoutChanged();
		}

		/// <summary>Shows the scroll bars the active pane needs and places them.</summary>
		private void UpdateScrollBars()
		{
			if (initCount > 0)
				return;
			// Showing one bar shrinks the area and can make the other needed, e.g. a vertical bar
			// narrows the panes enough to overflow horizontally, so the layout is redone at most
			// twice.
			for (int pass = 0; pass < 2; pass++)
			{
				LayoutPanes();
				FlyGridViewPort port = ActiveRootPort;
				bool v = port.MaxScrollY > 0, h = port.MaxScrollX > 0;
				if (v == vbar.Visible && h == hbar.Visible)
					break;
				vbar.Visible = v;
				hbar.Visible = h;
			}
			Rectangle inner = ClientRectangle;
			int b = borderStyle == BorderStyle.Fixed3D ? 2 : borderStyle == BorderStyle.FixedSingle ? 1 : 0;
			inner.Inflate(-b, -b);
			FlyGridViewPort p = ActiveRootPort;
			if (vbar.Visible)
			{
				vbar.Bounds = new Rectangle(RightToLeft == RightToLeft.Yes ? inner.Left : inner.Right - vbar.Width, inner.Top, vbar.Width, inner.Height - (hbar.Visible ? hbar.Height : 0));
				// The range is content plus one page: MaxScrollY 300 and a 200 px page under the
				// header give Maximum 499 and LargeChange 200, so Value runs 0..300; an arrow
				// click moves one default row height.
				SetBar(vbar, p.MaxScrollY + Math.Max(1, p.bounds.Height - p.HeaderHeight), Math.Max(1, p.bounds.Height - p.HeaderHeight), rows.DefaultRowHeight, p.scrollY);
			}
			if (hbar.Visible)
			{
				hbar.Bounds = new Rectangle(inner.Left + (RightToLeft == RightToLeft.Yes && vbar.Visible ? vbar.Width : 0), inner.Bottom - hbar.Height, inner.Width - (vbar.Visible ? vbar.Width : 0), hbar.Height);
				// Horizontal paging excludes the row-header width, and an arrow click moves 20 px.
				SetBar(hbar, p.MaxScrollX + Math.Max(1, p.bounds.Width - p.HeadWidth), Math.Max(1, p.bounds.Width - p.HeadWidth), 20, p.scrollX);
			}
			// Offsets are clamped again to each pane's new maximum, since resizing or splitting
			// may have shrunk it.
			foreach (FlyGridViewPort pane in panes)
				ScrollTo(pane, pane.scrollX, pane.scrollY);
		}

		/// <summary>
		/// A scroll bar reaches at most Maximum - LargeChange + 1, so Maximum = max - 1 lets the
		/// user reach max - large exactly, the same cap the value is clamped to here.
		/// </summary>
		private static void SetBar(ScrollBar bar, int max, int large, int small, int value)
		{
			bar.Minimum = 0;
			bar.Maximum = Math.Max(0, max - 1);
			bar.LargeChange = large;
			bar.SmallChange = small;
			bar.Value = Math.Max(0, Math.Min(value, Math.Max(0, max - large)));
		}

		/// <summary>Scrolls a top-level pane to pixel offsets.</summary>
		internal void ScrollTo(FlyGridViewPort port, int x, int y)
		{
			// Nested ports do not scroll on their own; their scrolling goes to the active root
			// pane.
			if (port.holder != null)
				port = ActiveRootPort;
			x = Math.Max(0, Math.Min(x, port.MaxScrollX));
			y = Math.Max(0, Math.Min(y, port.MaxScrollY));
			// An unchanged offset returns early, with no repaint.
			if (x == port.scrollX && y == port.scrollY)
				return;
			port.scrollX = x;
			port.scrollY = y;
			if (port == ActiveRootPort)
			{
				// The bars follow only the active root pane; the Maximum check keeps the
				// assignment inside the bar's range, where ScrollBar.Value would otherwise throw.
				if (vbar.Visible && vbar.Value != y && y <= vbar.Maximum)
					vbar.Value = y;
				if (hbar.Visible && hbar.Value != x && x <= hbar.Maximum)
					hbar.Value = x;
			}
			Invalidate();
		}

		/// <summary>Scrolls the node's top-level pane so the node's row is shown.</summary>
		internal void EnsureVisible(NodeBase node)
		{
			// Collapsed ancestors are expanded, except the top root, which has no parent, and
			// nested roots.
			for (NodeBase p = node.Parent; p != null; p = p.Parent)
				if (p.Parent != null && !p.Expanded && !(p is INestedRoot))
					p.Expanded = true;
			FlyGridViewPort port = PortOf(node);
			// Rows inside a nested port are not scrolled to.
			if (port.holder != null)
				return;
			int row = port.Rows.RowOf(node);
			if (row < 0)
				return;
			// Tops holds each row's top offset, so the next entry is this row's bottom.
			int top = port.Rows.Tops[row], bottom = port.Rows.Tops[row + 1];
			int h = port.bounds.Height - port.HeaderHeight;
			int y = port.scrollY;
			// Example: page 100, scrollY 0, row at 150..170 gives y = min(150, 70) = 70; a row
			// taller than the page is aligned by its top.
			if (top < y)
				y = top;
			else if (bottom > y + h)
				y = Math.Min(top, bottom - h);
			ScrollTo(port, port.scrollX, y);
		}
		#endregion

		#region Hit testing
		/// <summary>What is at a point in client coordinates.</summary>
		public HitTestInfo GetHitTestInfoAt(int x, int y)
		{
			if (panes.Count == 0)
				LayoutPanes();
			Point pt = new Point(x, y);
			// The first pane whose bounds contain the point answers; a point on a splitter or the
			// border gets an empty result tied to the active root pane.
			foreach (FlyGridViewPort pane in panes)
				if (pane.bounds.Contains(pt))
					return pane.HitTest(pt);
			HitTestInfo none = new HitTestInfo();
			none.port = ActiveRootPort;
			return none;
		}
		#endregion

		#region Painting
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// The background is painted even while suspended, so an updating grid shows only its
			// background.
			PaintBackground(g, e.ClipRectangle);
			if (initCount > 0 || updateCount > 0)
				return;
			// Layout is rebuilt here, once for each run of layout changes, instead of in every
			// setter.
			if (layoutDirty)
			{
				layoutDirty = false;
				UpdateScrollBars();
			}
			if (opacity >= 1)
				PaintContent(g, e.ClipRectangle);
			else if (opacity > 0 && Width > 0 && Height > 0)
			{
				// The content is painted onto a clear layer that is blended over the background.
				using (Bitmap layer = new Bitmap(Width, Height, PixelFormat.Format32bppArgb))
				{
					using (Graphics lg = Graphics.FromImage(layer))
						PaintContent(lg, e.ClipRectangle);
					// Matrix33 scales the alpha channel, so an opacity of 0.5 halves the alpha of
					// every content pixel.
					ColorMatrix cm = new ColorMatrix();
					cm.Matrix33 = (float)opacity;
					using (ImageAttributes ia = new ImageAttributes())
					{
						ia.SetColorMatrix(cm);
						g.DrawImage(layer, ClientRectangle, 0, 0, Width, Height, GraphicsUnit.Pixel, ia);
					}
				}
			}
			// Splitters and the border are drawn after the content and over it, at full opacity.
			PaintSplitters(g);
			if (borderStyle == BorderStyle.Fixed3D)
				ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
			else if (borderStyle == BorderStyle.FixedSingle)
				ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
			base.OnPaint(e);
		}

		private void PaintBackground(Graphics g, Rectangle clip)
		{
			// The stylist may paint the whole control; otherwise only the clip is filled with
			// BackColor.
			if (!Styled(Parts.Control, g, ClientRectangle, (int)ControlState.Normal))
				using (Brush b = new SolidBrush(BackColor))
					g.FillRectangle(b, clip);
			Image image = BackgroundImage;
			if (image == null)
				return;
			Rectangle area = ContentArea;
			switch (BackgroundImageLayout)
			{
				// Zoom is drawn the same as Stretch, filling the content area without keeping the
				// aspect ratio.
				case ImageLayout.Stretch:
				case ImageLayout.Zoom:
					g.DrawImage(image, area);
					break;
				case ImageLayout.Center:
					// Centred in the content area: a 200 px wide area and a 50 px image give a
					// left edge at X + 75; a larger image gets a negative offset and is cut off.
					g.DrawImage(image, area.X + (area.Width - image.Width) / 2, area.Y + (area.Height - image.Height) / 2, image.Width, image.Height);
					break;
				case ImageLayout.None:
					g.DrawImage(image, area.X, area.Y, image.Width, image.Height);
					break;
				// Tile and any other layout repeat the image from the content area's origin,
				// filling only the visible part.
				default:
					using (TextureBrush tb = new TextureBrush(image))
					{
						tb.TranslateTransform(area.X, area.Y);
						g.FillRectangle(tb, Rectangle.Intersect(area, clip));
					}
					break;
			}
		}

		private void PaintContent(Graphics g, Rectangle clip)
		{
			// A stylist that paints rows stripes them; without one, Alternating does.
			bool alternate = (options & GridOptions.Alternating) != 0 || stylist != null;
			foreach (FlyGridViewPort pane in panes)
				pane.Paint(g, clip, alternate);
		}

		private void PaintSplitters(Graphics g)
		{
			Rectangle area = ContentArea;
			// The splits come from the base class; each is drawn only if its direction's splitter
			// flag is on.
			foreach (SplitView split in splits)
			{
				bool horizontal = split.Direction == Direction.Horizontal;
				if (!(horizontal ? HorizontalSplitter : VerticalSplitter))
					continue;
				// A Horizontal split sits at an x offset and spans the full height; a Vertical one
				// sits at a y offset and spans the full width.
				Rectangle r = horizontal ? new Rectangle(area.Left + split.Position, area.Top, SplitterWidth, area.Height)
					: new Rectangle(area.Left, area.Top + split.Position, area.Width, SplitterWidth);
				// A Horizontal split's bar runs vertically, which the stylist calls SplitVertical.
				if (!Styled(Parts.SplitBar, g, r, (int)(horizontal ? SplitBarState.SplitVertical : SplitBarState.SplitHorizontal)))
					ControlPaint.DrawButton(g, r, ButtonState.Normal);
			}
		}

		/// <summary>Lets the stylist paint a part when it supports it.</summary>
		internal bool Styled(Parts part, Graphics g, Rectangle r, int state)
		{
			// An empty rectangle or no stylist returns false, so the caller draws the part itself.
			if (stylist == null || r.Width <= 0 || r.Height <= 0)
				return false;
			bool rtl = RightToLeft == RightToLeft.Yes;
			// The capability check gets no Graphics; the same part, bounds and state are then
			// passed with Graphics to Draw.
			if (!stylist.SupportsDrawing(new StylistDrawInfo(part, this, null, r, rtl, state)))
				return false;
			stylist.Draw(new StylistDrawInfo(part, this, g, r, rtl, state));
			return true;
		}

		private Color HeaderColor
		{
			get
			{
				switch (style)
				{
					case GridStyle.Outlook2000: return SystemColors.ControlLight;
					case GridStyle.Property: return SystemColors.ControlLightLight;
					case GridStyle.MultiColumn: return SystemColors.ControlLight;
					default: return SystemColors.Control;
				}
			}
		}

		internal void DrawHeaderCell(Graphics g, Rectangle r, bool pressed)
		{
			// A header the stylist paints gets no fill or border from here.
			if (Styled(Parts.ColumnHeader, g, r, (int)(pressed ? ColumnHeaderState.Selected : ColumnHeaderState.Normal)))
				return;
			using (Brush b = new SolidBrush(HeaderColor))
				g.FillRectangle(b, r);
			// Outlook2000 and DataGridView get a bottom line and a short right divider; other
			// styles get a 3D edge that sinks when pressed.
			if (style == GridStyle.Outlook2000 || style == GridStyle.DataGridView)
				using (Pen p = new Pen(SystemColors.ControlDark))
				{
					g.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
					g.DrawLine(p, r.Right - 1, r.Top + 2, r.Right - 1, r.Bottom - 3);
				}
			else
				ControlPaint.DrawBorder3D(g, r, pressed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
		}

		internal void DrawColumnHeader(Graphics g, FlyGridViewPort port, Column col, Rectangle r)
		{
			DrawHeaderCell(g, r, col.Selected);
			if ((port.Columns.Options & ColumnsOptions.ShowSizeMarks) != 0 && col.AllowSizing)
			{
				// A grip at the sizing edge.
				int x = RightToLeft == RightToLeft.Yes ? r.Left + 2 : r.Right - 4;
				// Dots 2 px square every 3 px, kept 4 px from the top and bottom.
				for (int y = r.Top + 4; y < r.Bottom - 4; y += 3)
					g.FillRectangle(SystemBrushes.ControlDark, x, y, 2, 2);
			}
			bool rtl = RightToLeft == RightToLeft.Yes;
			// marks counts the pixels the filter and sort marks take from the trailing edge:
			// header height 20 gives a 14 px filter mark (16 with its gap), a 9 px sort arrow adds
			// 13, so the caption loses 29 px plus 3 px padding on each side.
			int marks = 0;
			if ((options & GridOptions.EnableFilter) != 0 && col.AllowFiltering)
			{
				Rectangle fr = FilterMarkRect(r);
				bool filtered = col.Filters.Count > 0;
				if (!Styled(Parts.ColumnFilterMark, g, fr, (int)(filtered ? ColumnFilterMarkState.Filtered : ColumnFilterMarkState.Normal)))
				{
					ControlPaint.DrawComboButton(g, fr, ButtonState.Flat);
					if (filtered)
						using (Pen p = new Pen(Color.DeepSkyBlue, 2))
							g.DrawRectangle(p, fr);
				}
				marks += fr.Width + 2;
			}
			if (col.SortOrder != SortOrder.None)
			{
				int w = stylist != null ? stylist.GetSortArrowWidth() : 9;
				// The sort arrow sits just inside the filter mark, 6 px tall and vertically
				// centred.
				Rectangle sr = new Rectangle(rtl ? r.Left + 4 + marks : r.Right - 4 - marks - w, r.Top + (r.Height - 6) / 2, w, 6);
				if (!Styled(Parts.SortMark, g, sr, (int)(col.SortOrder == SortOrder.Ascending ? SortMarkState.Ascending : SortMarkState.Descending)))
				{
					Point[] pts = col.SortOrder == SortOrder.Ascending
						? new Point[] { new Point(sr.Left, sr.Bottom), new Point(sr.Right, sr.Bottom), new Point(sr.Left + w / 2, sr.Top) }
						: new Point[] { new Point(sr.Left, sr.Top), new Point(sr.Right, sr.Top), new Point(sr.Left + w / 2, sr.Bottom) };
					g.FillPolygon(SystemBrushes.ControlDark, pts);
				}
				marks += w + 4;
			}
			// In right-to-left layout the marks are on the left, so the caption starts after them.
			Rectangle text = new Rectangle(r.X + (rtl ? marks : 0), r.Y, r.Width - marks, r.Height);
			text.Inflate(-3, 0);
			using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
			{
				sf.Alignment = DrawManager.TranslateAlignment(col.CaptionAlign);
				sf.LineAlignment = StringAlignment.Center;
				sf.Trimming = StringTrimming.EllipsisCharacter;
				if (rtl)
					sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				using (Brush b = new SolidBrush(ForeColor))
					g.DrawString(col.Caption, Font, b, text, sf);
			}
		}

		internal Rectangle FilterMarkRect(Rectangle header)
		{
			// The mark is 14 px square, or header height minus 4 when the header is lower, e.g. 12
			// px in a 16 px header, 2 px from the trailing edge.
			int s = Math.Min(14, header.Height - 4);
			return new Rectangle(RightToLeft == RightToLeft.Yes ? header.Left + 2 : header.Right - s - 2, header.Top + (header.Height - s) / 2, s, s);
		}

		internal void DrawRowHeader(Graphics g, Rectangle r, NodeBase node)
		{
			bool current = node == focusedNode;
			// The focused row uses the Pressed state even when it is also selected.
			if (!Styled(Parts.RowHeader, g, r, (int)(current ? RowHeaderState.Pressed : node.Selected ? RowHeaderState.Selected : RowHeaderState.Normal)))
			{
				using (Brush b = new SolidBrush(HeaderColor))
					g.FillRectangle(b, r);
				ControlPaint.DrawBorder3D(g, r, Border3DStyle.RaisedInner);
				// A row message takes the place of the focus arrow: the red badge is drawn
				// instead, even on the focused row.
				string message = MessageOf(node);
				if (message != null)
				{
					Rectangle m = new Rectangle(r.X + (r.Width - 12) / 2, r.Y + (r.Height - 12) / 2, 12, 12);
					g.FillEllipse(Brushes.Red, m);
					using (StringFormat sf = new StringFormat())
					using (Font bold = new Font(Font, FontStyle.Bold))
					{
						sf.Alignment = sf.LineAlignment = StringAlignment.Center;
						g.DrawString("!", bold, Brushes.White, m, sf);
					}
				}
				else if (current)
				{
					int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
					// d flips the arrow so it always points toward the cells.
					int d = RightToLeft == RightToLeft.Yes ? -1 : 1;
					g.FillPolygon(SystemBrushes.ControlText, new Point[] { new Point(cx - 3 * d, cy - 5), new Point(cx + 2 * d, cy), new Point(cx - 3 * d, cy + 5) });
				}
			}
		}

		internal void DrawRowBackground(Graphics g, Rectangle r, NodeBase node, bool alternated)
		{
			RowState state = RowState.Normal;
			// Rows count as selected here only under FullRowSelect; otherwise the focused cell
			// shows the selection.
			if (node.Selected && (options & GridOptions.FullRowSelect) != 0)
				state |= RowState.Selected;
			if (Focused)
				state |= RowState.Focused;
			if (alternated)
				state |= RowState.Alternated;
			if (Styled(Parts.Row, g, r, (int)state))
				return;
			// Without a stylist for rows, a stripe needs the Alternating option itself.
			if ((state & RowState.Selected) != 0)
				DrawSelection(g, r);
			else if (alternated && (options & GridOptions.Alternating) != 0)
				using (Brush b = new SolidBrush(ControlPaint.LightLight(SystemColors.ControlLight)))
					g.FillRectangle(b, r);
		}

		internal void DrawSelection(Graphics g, Rectangle r)
		{
			// When PaintLeave is set and the grid lacks focus, the selection is shown in Control
			// grey instead of SelectedBackColor.
			using (Brush b = new SolidBrush(Focused || (rows.Options & RowsOptions.PaintLeave) == 0 ? SelectedBackColor : SystemColors.Control))
				g.FillRectangle(b, r);
		}

		internal void DrawSeparator(Graphics g, FlyGridViewPort port, Rectangle r, NodeBase node)
		{
			using (Brush b = new SolidBrush(HeaderColor))
				g.FillRectangle(b, r);
			Column first = port.Columns.VisibleColumns.Length > 0 ? port.Columns.VisibleColumns[0] : null;
			// The caption is indented like the first visible column's content, then mirrored for
			// right-to-left layout.
			int indent = first != null ? first.ContentIndent(node) : 0;
			Rectangle text = port.Mirror(new Rectangle(r.X + indent + 3, r.Y, r.Width - indent - 3, r.Height), r);
			using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
			using (Font bold = new Font(Font, FontStyle.Bold))
			{
				sf.LineAlignment = StringAlignment.Center;
				if (RightToLeft == RightToLeft.Yes)
					sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				g.DrawString(node.Value as string, bold, SystemBrushes.ControlText, text, sf);
			}
			HierachyColumn hc = first as HierachyColumn;
			// Only a first column that is a HierachyColumn gives an expand button, placed where
			// that column puts it.
			if (hc != null && node.HasChildren)
				DrawOutlineButton(g, port.Mirror(new Rectangle(r.X + hc.ButtonLeft(node), r.Y, HierachyColumn.ButtonSize, r.Height), r), node.Expanded);
		}

		internal void DrawRowLines(Graphics g, FlyGridViewPort port, Rectangle rowRect, int leftCol, int rightCol)
		{
			// Either the rows option or the grid option turns on each kind of line.
			bool horizontal = (rows.Options & RowsOptions.FullHorizontalLines) != 0 || (options & GridOptions.ShowFrameBetweenRows) != 0;
			bool vertical = (rows.Options & RowsOptions.FullVerticalLines) != 0 || (options & GridOptions.ShowFrameBetweenCols) != 0;
			if (!horizontal && !vertical)
				return;
			using (Pen p = new Pen(LineColor, LineWidth))
			{
				if (horizontal)
					g.DrawLine(p, rowRect.Left, rowRect.Bottom - 1, rowRect.Right - 1, rowRect.Bottom - 1);
				// Outlook2000 never draws vertical lines.
				if (vertical && style != GridStyle.Outlook2000)
					for (int i = Math.Max(0, leftCol); i <= rightCol; i++)
					{
						int l, r, cl, cr;
						// A column is skipped when ColumnSpan returns false or its right edge r is
						// not in the range after cl up to cr.
						if (!port.ColumnSpan(i, out l, out r, out cl, out cr) || r > cr || r <= cl)
							continue;
						// The span is in port coordinates, so the row's Y is made port-relative
						// before mapping back to client coordinates.
						Rectangle cell = port.ToClient(new Rectangle(l, rowRect.Y - port.bounds.Y, r - l, rowRect.Height));
						int x = RightToLeft == RightToLeft.Yes ? cell.Left : cell.Right - 1;
						g.DrawLine(p, x, rowRect.Top, x, rowRect.Bottom - 1);
					}
			}
		}

		internal void DrawFocus(CellDrawInfo dci, Column col)
		{
			// The rectangle is drawn only on the focused node, while the grid is focused or
			// LeaveGridFocusedCell is set, in the focused column or in the left column when none
			// is focused, and never under FullRowSelect.
			if (dci.node == focusedNode && (Focused || (rows.Options & RowsOptions.LeaveGridFocusedCell) != 0) && (col == focusedColumn || (focusedColumn == null && dci.col == dci.leftCol))
				&& (options & GridOptions.FullRowSelect) == 0)
				ControlPaint.DrawFocusRectangle(dci.g, dci.cellRect);
		}

		internal void DrawOutlineButton(Graphics g, Rectangle slot, bool expanded)
		{
			// A 9x9 box centred in its slot; the bar is always drawn, and the vertical stroke that
			// makes a plus only while collapsed.
			Rectangle r = new Rectangle(slot.X + (slot.Width - 9) / 2, slot.Y + (slot.Height - 9) / 2, 9, 9);
			if (Styled(Parts.OutlineButton, g, r, (int)(expanded ? OutlineButtonState.Opened : OutlineButtonState.Closed)))
				return;
			g.FillRectangle(SystemBrushes.Window, r);
			g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
			int cy = r.Y + r.Height / 2, cx = r.X + r.Width / 2;
			g.DrawLine(SystemPens.ControlText, r.X + 2, cy, r.Right - 3, cy);
			if (!expanded)
				g.DrawLine(SystemPens.ControlText, cx, r.Y + 2, cx, r.Bottom - 3);
		}

		internal void DrawCheckBox(Graphics g, Rectangle slot, bool isChecked, bool readOnly)
		{
			// A 13x13 box centred in its slot; read-only boxes are drawn inactive.
			Rectangle r = new Rectangle(slot.X + (slot.Width - 13) / 2, slot.Y + (slot.Height - 13) / 2, 13, 13);
			if (Styled(Parts.CheckBox, g, r, (int)(isChecked ? CheckBoxState.Checked : CheckBoxState.Normal)))
				return;
			ControlPaint.DrawCheckBox(g, r, (isChecked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat | (readOnly ? ButtonState.Inactive : ButtonState.Normal));
		}
		#endregion

		#region Focus and selection
		/// <summary>Moves the focus to a node; NodeFocusChange fires for the node losing it and the node gaining it.</summary>
		internal void SetFocusedNode(NodeBase node)
		{
			// Setting the current node again raises no event.
			if (node == focusedNode)
				return;
			NodeBase old = focusedNode;
			focusedNode = node;
			// The old node loses its flag and is reported before the new one gains it.
			if (old != null)
			{
				old.SetStateInternal(NodeState.Focused, false);
				if (NodeFocusChange != null)
					NodeFocusChange(this, old);
			}
			if (node != null)
			{
				node.SetStateInternal(NodeState.Focused, true);
				// The active port follows the new node, which may be a nested port; clearing the
				// focus keeps the previous port.
				activePort = PortOf(node);
				if (NodeFocusChange != null)
					NodeFocusChange(this, node);
			}
			Invalidate();
		}

		internal void ClearSelection()
		{
			// Top-level selected nodes first, then every created node's nested ports and children,
			// then the visible columns' selection flags.
			foreach (NodeBase node in rows.SelectedNodes)
				node.SetStateInternal(NodeState.Selected, false);
			ClearNestedSelection(rows.RootNode.Items);
			foreach (Column col in columns.VisibleColumns)
				col.selected = false;
		}

		private void ClearNestedSelection(JalveVex.Collections.NodeCollection coll)
		{
			// A copy is walked, so changing node states cannot disturb the collection's
			// enumeration; only nodes already created are visited, so no virtual rows are made.
			foreach (NodeBase node in new List<NodeBase>(coll.Created))
			{
				NestedGridNode nested = node as NestedGridNode;
				// A nested node with a port has its own selection cleared and its nested root
				// walked; a nested node with no port is not walked.
				if (nested != null && nested.nestedPort != null)
				{
					foreach (NodeBase n in nested.nestedPort.Rows.SelectedNodes)
						n.SetStateInternal(NodeState.Selected, false);
					ClearNestedSelection(nested.nestedPort.Rows.RootNode.Items);
				}
				else if (node.items != null)
					ClearNestedSelection(node.items);
			}
		}
		#endregion
	}
}
