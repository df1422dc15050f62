/*
 * Drives a real FlyGrid docked in a shown 400x300 form and checks its behaviour by reading back
 * rows, cells, hit tests and painted pixels. The constructor builds and shows a new form and grid
 * for each test instance, and Dispose disposes the form. Fill adds columns before rows and returns
 * the grid's top port. Virtual switches the grid into virtual mode, where a count handler and a
 * cell-value handler stand in for real nodes. Tests then act through the grid's API, through
 * synthetic clicks, keys and scroll events, or by invoking its handlers, and assert on what the
 * port shows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using Xunit;

// The rules the Demo's jobs rest on, each through a real FlyGrid on a shown form (helpers in DemoTests.cs).
[Collection("WinForms")]
public class GridCoreTests : IDisposable
{
	/// <summary>
	/// The fixed 400x300 client area sets the geometry that the coordinate tests use, for example
	/// x=350 lying right of a splitter at 300.
	/// </summary>
	readonly Form form = new Form { ClientSize = new Size(400, 300) };
	/// <summary>
	/// White is the unselected background that the painting tests compare against.
	/// </summary>
	readonly FlyGrid g = new FlyGrid { Dock = DockStyle.Fill, BackColor = Color.White };

	public GridCoreTests()
	{
		form.Controls.Add(g);
		// The form is shown before any test body runs, so the docked grid already has its size
		// when rows are added.
		form.Show();
	}

	public void Dispose() { form.Dispose(); }

	/// <summary>
	/// The node gets two cells, the value and the value with "!" appended (N("a") holds "a" and
	/// "a!"; N(3) holds 3 and "3!"), and kids become its children.
	/// </summary>
	static Node N(object first, params Node[] kids) { return new Node(new object[] { first, first + "!" }, kids); }
	static Node[] Ns(params object[] firsts) { return firsts.Select(v => N(v)).ToArray(); }
	/// <summary>
	/// Top takes a snapshot of the top-level rows, so a later assertion compares against the order
	/// at the moment it was read.
	/// </summary>
	NodeBase[] Top { get { return g.Rows.Items.Cast<NodeBase>().ToArray(); } }
	FlyGridViewPort Fill(Node[] rows, params Column[] cols)
	{
		// With no columns given, a single column "A" shows cell 0.
		g.Columns.Items.AddRange(cols.Length > 0 ? cols : new[] { new Column("A") });
		g.Rows.Items.AddRange(rows);
		return UI.Port(g);
	}
	/// <summary>
	/// Every virtual cell reads "r" plus the node's index (row 3 shows "r3"), and init is attached
	/// only when it is given.
	/// </summary>
	void Virtual(int count, InitNewNodeHandler init = null)
	{
		g.Columns.Items.Add(new Column("A"));
		g.Rows.VirtualMode = true;
		g.VirtualMode_GetCount += s => count;
		g.VirtualMode_GetNodeCellValue += (s, n, i) => "r" + n.Index;
		if(init != null) g.VirtualMode_InitNewNode += init;
	}
	/// <summary>
	/// Samples a point 20 px left of the cell's right edge and 3 px below its top, and disposes the
	/// snapshot before returning the colour.
	/// </summary>
	Color Pixel(Rectangle cell) { using(Bitmap b = UI.Snap(g)) return b.GetPixel(cell.Right - 20, cell.Y + 3); }

	// Node tree
	[Fact]
	public void SettingIndexMovesTheNodeAmongItsSiblings()
	{
		FlyGridViewPort port = Fill(Ns("a", "b", "c", "d"));
		NodeBase c = g.Rows.Items[2];
		// Moving c to 0 shifts a and b down one place each, and every sibling's Index is
		// renumbered.
		c.Index = 0;
		Assert.Equal(new object[] { "c", "a", "b", "d" }, UI.Cells(UI.Nodes(port), 0));
		Assert.Equal(new[] { 0, 1, 2, 3 }, Top.Select(n => n.Index));
		// An index past the end (9 among four rows) puts the node last, at index 3.
		c.Index = 9;
		Assert.Same(c, g.Rows.Items[3]);
	}

	[Fact]
	public void RemoveDetachesTheNodeAndLaterSiblingsMoveUp()
	{
		FlyGridViewPort port = Fill(Ns("a", "b", "c"));
		NodeBase b = g.Rows.Items[1], c = g.Rows.Items[2];
		b.Remove();
		// A removed node loses its parent, and c, which followed b, moves from index 2 to 1.
		Assert.Null(b.Parent);
		Assert.Equal(1, c.Index);
		Assert.Equal(new object[] { "a", "c" }, UI.Cells(UI.Nodes(port), 0));
	}

	[Fact]
	public void TopLevelRowsHangUnderTheRootNodeWhichCountsDepthAndOwnsThem()
	{
		Node a11 = N("a11"), a = N("a", N("a1", a11));
		Fill(new[] { a });
		NodeBase root = g.Rows.RootNode;
		Assert.Same(root, a.Parent);
		// The root has depth -1, so top-level rows sit at 0 and a11, two levels under a, at 2.
		Assert.Equal(new[] { -1, 0, 2 }, new[] { root.Depth, a.Depth, a11.Depth });
		// Owner is the root for a node at any depth and for the root itself, while nested ports
		// use an INestedRoot root instead.
		Assert.Same(root, a11.Owner);
		Assert.Same(root, root.Owner);
		Assert.False(root is INestedRoot);
	}

	[Fact]
	public void HasAsParentIsTrueForEveryAncestorOnly()
	{
		Node a11 = N("a11"), a1 = N("a1", a11), a = N("a", a1), b = N("b");
		Fill(new[] { a, b });
		Assert.True(a11.HasAsParent(a1) && a11.HasAsParent(a) && a11.HasAsParent(g.Rows.RootNode));
		// HasAsParent is strict: a node is not its own ancestor, and neither a descendant nor a
		// node in another branch counts.
		Assert.False(a.HasAsParent(a) || a.HasAsParent(a11) || a11.HasAsParent(b));
	}

	[Fact]
	public void GetFirstAndGetNextWalkTheTreeInPreOrder()
	{
		Fill(new[] { N("a", N("a1", N("a11")), N("a2")), N("b") });
		var walked = new List<object>();
		// GetFirst on the root yields the first top-level node, GetNext goes down before going to
		// a sibling, and it returns null after the last node.
		for(INodeNavigation n = g.Rows.RootNode.GetFirst(); n != null; n = n.GetNext())
			walked.Add(((NodeBase)n).GetCellValue(0));
		Assert.Equal(new object[] { "a", "a1", "a11", "a2", "b" }, walked);
	}

	[Fact]
	public void ExpandAllOpensEveryLevelAndCollapseAllClosesThem()
	{
		Node a1 = N("a1", N("a11")), a = N("a", a1, N("a2")), b = N("b");
		FlyGridViewPort port = Fill(new[] { a, b }, new HierachyColumn("T"));
		g.Rows.ExpandAll();
		Assert.Equal(new object[] { "a", "a1", "a11", "a2", "b" }, UI.Cells(UI.Nodes(port), 0));
		// ExpandAll leaves leaves alone, so b, which has no children, is not marked Expanded.
		Assert.False(b.Expanded);
		g.Rows.CollapseAll();
		// After CollapseAll only a and b are shown.
		Assert.Equal(2, port.RowCount);
		Assert.False(a1.Expanded);
	}

	/// <summary>
	/// Gated refuses the first Checked assignment and accepts later ones, counting every call in
	/// sets, while Mark sets the Checked state through SetState.
	/// </summary>
	class Gated : Node
	{
		public int sets;
		public Gated(object v) : base(new[] { v }) { }
		public override bool Checked { get { return base.Checked; } set { if(++sets > 1) base.Checked = value; } }
		public void Mark() { SetState(NodeState.Checked, true); }
	}

	[Fact]
	public void CheckBoxClicksGoThroughTheVirtualCheckedWhileSetStateBypassesIt()
	{
		var node = new Gated("a");
		FlyGridViewPort port = Fill(new Node[] { node }, new HierachyColumn("T") { ShowCheckBoxes = true });
		Rectangle cell = UI.Cell(port, 0, 0);
		// The tap point lies past the expand button plus 8 px, at the row's vertical centre.
		Point box = new Point(cell.X + HierachyColumn.ButtonSize + 8, cell.Y + cell.Height / 2);
		UI.Tap(g, box);
		Assert.False(node.Checked);	// refused by the override
		UI.Tap(g, box);
		Assert.True(node.Checked);
		Assert.Equal(2, node.sets);
		node = new Gated("b");
		// The node is never added to the grid, and sets stays 0, which shows that SetState does
		// not call the overridden setter.
		node.Mark();
		Assert.True(node.Checked);
		Assert.Equal(0, node.sets);
	}

	// Virtual mode
	[Fact]
	public void TheVirtualCountIsAskedLazilyOnceWithTheRootNodeAsSender()
	{
		var senders = new List<NodeBase>();
		g.Columns.Items.Add(new Column("A"));
		g.Rows.VirtualMode = true;
		g.VirtualMode_GetCount += s => { senders.Add(s); return 50; };
		// Attaching the handler does not call it yet.
		Assert.Empty(senders);
		// Reading RowCount is what triggers the call, and Assert.Single proves it happened only
		// once.
		Assert.Equal(50, UI.Port(g).RowCount);
		Assert.Same(g.Rows.RootNode, Assert.Single(senders));
	}

	[Fact]
	public void InitNewNodeNullMakesAVirtualNodeAndEveryMadeNodeGetsItsIndexAndParent()
	{
		var parents = new List<NodeBase>();
		// Odd indexes get a TreeViewNode, while even ones return null and so get a plain
		// VirtualNode.
		Virtual(4, (s, parent, i) => { parents.Add(parent); return i % 2 == 1 ? new TreeViewNode("odd") : null; });
		NodeBase n2 = g.Rows.Items[2], n3 = g.Rows.Items[3];
		Assert.Equal(typeof(VirtualNode), n2.GetType());
		Assert.IsType<TreeViewNode>(n3);
		Assert.Equal(new[] { 2, 3 }, new[] { n2.Index, n3.Index });
		Assert.Equal(new[] { g.Rows.RootNode, g.Rows.RootNode }, new[] { n2.Parent, n3.Parent });
		Assert.Equal("r2", n2.GetCellValue(0));
		// A second read of the same index returns the cached node rather than making a new one.
		Assert.Same(n2, g.Rows.Items[2]);
		Assert.All(parents, p => Assert.Same(g.Rows.RootNode, p));
	}

	[Fact]
	public void OnlyTheShownRowsMakeVirtualNodes()
	{
		var made = new List<int>();
		// Of 100000 rows only about as many nodes as fit in the 300 px client area are made by a
		// paint, all near the top.
		Virtual(100000, (s, p, i) => { made.Add(i); return null; });
		UI.Snap(g).Dispose();
		Assert.InRange(made.Count, 1, 20);
		Assert.InRange(made.Max(), 0, 20);
	}

	class Probe : VirtualNode
	{
		readonly List<string> log;
		public Probe(NodeBase parent, List<string> log) : base(parent) { this.log = log; }
		/// <summary>
		/// When disposed while attached, a node logs its index and first cell (for example "3=r3");
		/// when detached, it logs "detached".
		/// </summary>
		public override void Dispose() { log.Add(Parent != null ? Index + "=" + GetCellValue(0) : "detached"); base.Dispose(); }
	}

	[Fact]
	public void ResetAndClearingRootNodeDisposeTheMadeNodesWhileAttached()
	{
		var log = new List<string>();
		Virtual(10, (s, p, i) => new Probe(p, log));
		NodeBase n3 = g.Rows.Items[3];
		// Reading Items[3] and Items[5] makes exactly those two nodes.
		_ = g.Rows.Items[5];
		g.Rows.Reset();
		// Reset disposes both nodes while they are still attached, and the log is sorted because
		// the order of disposal is not checked.
		Assert.Equal(new[] { "3=r3", "5=r5" }, log.OrderBy(x => x));
		Assert.NotSame(n3, g.Rows.Items[3]);
		log.Clear();
		// Only Items[3] was made again after Reset, so clearing the root logs just that node.
		g.Rows.RootNode = null;
		Assert.Equal(new[] { "3=r3" }, log);
	}

	[Fact]
	public void FieldMapIndexesSkipColumnsThatAreNotMapped()
	{
		Column a = new Column("A"), b = new Column("B");
		// The NestedHierachyColumn between A and B has no field index, so B's field index is 1:
		// the handler gets i=1 and returns "f1".
		g.Columns.Items.AddRange(new Column[] { a, new NestedHierachyColumn(), b });
		g.Rows.VirtualMode = true;
		g.VirtualMode_GetCount += s => 1;
		g.VirtualMode_GetNodeCellValue += (s, n, i) => "f" + i;
		Assert.Equal("f1", b.GetTextValue(g.Rows.Items[0]));
		Assert.Same(b, g.Columns.FieldMapColumnFromIndex(1));
	}

	// Sorting, grouping, filtering
	[Fact]
	public void SortOrdersByEachKeyInItsDirectionNumbersAsNumbersNullsFirst()
	{
		// N ascending is the first key and T descending breaks ties.
		Column num = new Column("N") { SortOrder = SortOrder.Ascending }, txt = new Column("T") { SortOrder = SortOrder.Descending };
		Func<object, string, Node[], Node> R = (n, t, kids) => new Node(new[] { n, t }, kids);
		Node b = R(9, "b", new[] { R(3, "x", new Node[0]), R(1, "y", new Node[0]) });
		Fill(new[] { R(10, "a", new Node[0]), b, R(null, "c", new Node[0]), R(2.5, "d", new Node[0]), R(10, "e", new Node[0]), R(100, "f", new Node[0]) }, num, txt);
		g.Rows.Sort(new[] { num, txt });
		// The null sorts first, and 2.5 < 9 < 10 < 100 compare as numbers (as text "100" would
		// come before "2.5"); the tie at 10 goes to T descending, so e comes before a.
		Assert.Equal(new object[] { "c", "d", "b", "e", "a", "f" }, UI.Cells(Top, 1));
		// Children are sorted too: 1 (y) comes before 3 (x).
		Assert.Equal(new object[] { "y", "x" }, UI.Cells(b.Items.Cast<NodeBase>(), 1));
	}

	[Fact]
	public void ShiftAndCtrlHeaderClicksAddToAndRemoveFromTheSortThatRowsSortMade()
	{
		Column a = new Column("A") { SortOrder = SortOrder.Descending }, b = new Column("B");
		FlyGridViewPort port = Fill(new[] { new Node(new object[] { 1, "y" }), new Node(new object[] { 2, "z" }), new Node(new object[] { 1, "x" }) }, a, b);
		// Sorting by A descending puts (2,z) first and leaves the two 1s to a later key.
		g.Rows.Sort(new[] { a });
		// Shift adds B, which has no SortOrder set, as a second key that sorts ascending, so x
		// comes before y within the 1s.
		UI.Call(g, "SortByColumn", port, b, Keys.Shift);
		Assert.Equal(new object[] { "z", "x", "y" }, UI.Cells(Top, 1));
		// Ctrl takes A out of the sort, leaving B alone: x, y, z.
		UI.Call(g, "SortByColumn", port, a, Keys.Control);
		Assert.Equal(new object[] { "x", "y", "z" }, UI.Cells(Top, 1));
	}

	[Fact]
	public void GroupWithoutOptionsMakesGroupRowsAndUngroupRestoresTheRows()
	{
		Column k = new Column("K"), v = new Column("V");
		FlyGridViewPort port = Fill(new[] { "x", "y", "x", "z" }.Select((s, i) => new Node(new object[] { s, i })).ToArray(), k, v);
		NodeBase[] before = Top;
		g.Rows.Group(new[] { k }, GroupOptions.None);
		Assert.Equal(new object[] { "x", "y", "z" }, Top.Select(n => n.Value));
		Assert.DoesNotContain(Top, n => n is ISeparatorNode);
		// The x group holds the original nodes 0 and 2, in their original order.
		Assert.Equal(new[] { before[0], before[2] }, g.Rows.Items[0].Items.Cast<NodeBase>());
		// There are 7 rows: three shown group rows plus the four data rows under them.
		Assert.Equal(7, port.RowCount);
		g.Rows.Group(new[] { v }, GroupOptions.None);
		// Ungroup after two successive groupings still restores the original top-level nodes in
		// their original order, each parented to the root again.
		g.Rows.Ungroup();
		Assert.Equal(before, Top);
		Assert.All(before, n => Assert.Same(g.Rows.RootNode, n.Parent));
		Assert.Equal(4, port.RowCount);
	}

	[Fact]
	public void GroupWithSeparatorsAndColumnNamesNestsTheKeys()
	{
		Column k1 = new Column("K1"), k2 = new Column("K2");
		Fill(new[] { new Node(new[] { "x", "p" }), new Node(new[] { "x", "q" }), new Node(new[] { "y", "p" }) }, k1, k2);
		NodeBase first = g.Rows.Items[0];
		g.Rows.Group(new[] { k1, k2 }, GroupOptions.AddSeparatorRows | GroupOptions.CombineColNames);
		// CombineColNames prefixes each key with its column name, and the inner level joins both
		// keys with a comma.
		Assert.Equal(new object[] { "K1: x", "K1: y" }, Top.Select(n => n.Value));
		NodeBase[] inner = g.Rows.Items[0].Items.Cast<NodeBase>().ToArray();
		Assert.Equal(new object[] { "K1: x, K2: p", "K1: x, K2: q" }, inner.Select(n => n.Value));
		Assert.All(Top.Concat(inner), n => Assert.IsAssignableFrom<ISeparatorNode>(n));
		// The first data row (x, p) ends up under the inner "K1: x, K2: p" group.
		Assert.Same(first, inner[0].Items[0]);
	}

	[Fact]
	public void AColumnFilterShowsOnlyRowsWithItsTextWhileFilteringIsOn()
	{
		Column k = new Column("K") { AllowFiltering = true };
		FlyGridViewPort port = Fill(Ns("a", "b", "a"), k);
		g.Options |= GridOptions.EnableFilter;
		k.Filters.Add(new FilterItem("a"));
		// Only the rows whose text is "a" are shown.
		Assert.Equal(new[] { g.Rows.Items[0], g.Rows.Items[2] }, UI.Nodes(port));
		g.Options &= ~GridOptions.EnableFilter;
		// With filtering switched off, all rows show even though the filter item remains.
		Assert.Equal(3, port.RowCount);
		g.Options |= GridOptions.EnableFilter;
		// With filtering on but no filter items, all rows show.
		k.Filters.Clear();
		Assert.Equal(3, port.RowCount);
	}

	// Nested ports
	NestedGridNode Holder(out FlyGridViewPort top)
	{
		// Builds a holder with children s0 and s1 followed by a sibling "after", then expands it
		// and paints so that the holder's own port exists.
		g.Columns.NestedColumns.Items.Add(new Column("Sub"));
		var holder = new NestedGridNode { Value = new object[] { "h" } };
		holder.Items.AddRange(Ns("s0", "s1"));
		top = Fill(new[] { holder, N("after") }, new HierachyColumn("T"));
		holder.Expanded = true;
		UI.Snap(g).Dispose();
		return holder;
	}

	[Fact]
	public void AnExpandedNestedRowShowsItsRowsInAPortOfItsOwn()
	{
		FlyGridViewPort top;
		NestedGridNode holder = Holder(out top);
		FlyGridViewPort port = holder.NestedInternal;
		// The nested port's root points back to the holder, and its columns are the grid's
		// NestedColumns.
		Assert.Same(holder, Assert.IsAssignableFrom<INestedRoot>(port.Rows.RootNode).Holder);
		Assert.Same(g.Columns.NestedColumns, port.Columns);
		Assert.Equal(new object[] { "s0", "s1" }, UI.Cells(UI.Nodes(port), 0));
		NodeBase s1 = port.Rows.Items[1];
		// Depth and Owner in the nested port count from its own root, not from the grid's root.
		Assert.Equal(0, s1.Depth);
		Assert.Same(port.Rows.RootNode, s1.Owner);
		// The holder's children do not add rows to the top port, which still shows holder and
		// "after".
		Assert.Equal(2, top.RowCount);
		Point p = UI.Mid(UI.Cell(port, 0, 1));
		// A point in the nested port resolves to that port with row 1, col 0 of the nested rows.
		HitTestInfo ht = g.GetHitTestInfoAt(p.X, p.Y);
		Assert.Same(port, ht.port);
		Assert.Equal(new[] { 1, 0 }, new[] { ht.Row, ht.Col });
	}

	[Fact]
	public void RowsAddedToOrRemovedFromAnExpandedNestedRowShowInItsPort()
	{
		FlyGridViewPort top;
		NestedGridNode holder = Holder(out top);
		FlyGridViewPort port = holder.NestedInternal;
		// The added row appears without collapsing and expanding the holder again.
		holder.Items.Add(N("s2"));
		Assert.Equal(new object[] { "s0", "s1", "s2" }, UI.Cells(UI.Nodes(port), 0));
		holder.Items[0].Remove();
		// The second Remove of Items[0] takes s1, which moved up to index 0 after s0 went.
		holder.Items[0].Remove();
		Assert.Equal(new object[] { "s2" }, UI.Cells(UI.Nodes(port), 0));
	}

	// Hit testing
	[Fact]
	public void HitTestTellsHeaderCellTreeLinesAndRowHead()
	{
		// Vertical headers give the row head area left of the cells.
		g.Options |= GridOptions.ShowVerticalHeaders;
		FlyGridViewPort port = Fill(new[] { N("a", N("a1")), N("b") }, new HierachyColumn("T"), new Column("C"));
		g.Rows.Items[0].Expanded = true;
		// c is column C of row 1 (a1), and t is a1's tree cell.
		Rectangle c = UI.Cell(port, 1, 1), t = UI.Cell(port, 0, 1);
		Func<int, int, HitTestInfo> hit = (x, y) => g.GetHitTestInfoAt(x, y);
		// y=5 falls in the header band, which reports the column under it.
		Assert.Equal(new object[] { HitTest.Header, 1 }, new object[] { hit(c.X + 5, 5).HitTest, hit(c.X + 5, 5).Col });
		HitTestInfo cell = hit(c.X + 5, c.Y + 5);
		Assert.Equal(new object[] { HitTest.Cell, 1, 1 }, new object[] { cell.HitTest, cell.Row, cell.Col });
		// The same cell is split at 2*ButtonSize: 4 px before that mark is tree lines and 4 px
		// after it is the cell.
		Assert.Equal(HitTest.Lines, hit(t.X + 2 * HierachyColumn.ButtonSize - 4, t.Y + 5).HitTest);	// a1 is one level in
		Assert.Equal(HitTest.Cell, hit(t.X + 2 * HierachyColumn.ButtonSize + 4, t.Y + 5).HitTest);
		// Left of the first cell is the row head, which reports its row.
		Assert.Equal(new object[] { HitTest.Head, 1 }, new object[] { hit(t.X - 5, t.Y + 5).HitTest, hit(t.X - 5, t.Y + 5).Row });
		// Only three rows are shown, so the bottom of the client area hits nothing.
		Assert.Equal(HitTest.None, hit(c.X + 5, g.ClientSize.Height - 5).HitTest);
	}

	// Painting
	[Fact]
	public void ASelectedRowIsPaintedInTheSelectedBackColor()
	{
		// A width of 300 keeps Pixel's sample point inside the cell.
		FlyGridViewPort port = Fill(Ns("a", "b"), new Column("A") { Width = 300 });
		g.SelectedBackColor = Color.Red;
		g.Selected = g.Rows.Items[1];
		// ToArgb is compared because Color equality also compares whether a colour is named.
		Assert.Equal(Color.Red.ToArgb(), Pixel(UI.Cell(port, 0, 1)).ToArgb());
		Assert.Equal(Color.White.ToArgb(), Pixel(UI.Cell(port, 0, 0)).ToArgb());
	}

	[Fact]
	public void OpacityBlendsTheContentOverTheBackground()
	{
		FlyGridViewPort port = Fill(Ns("a"), new Column("A") { Width = 300 });
		g.SelectedBackColor = Color.Red;
		g.Selected = g.Rows.Items[0];
		// Half opacity of red over white keeps R at 255 and puts G and B near 255*0.5=127.5, with
		// 118..138 allowing for rounding.
		g.Opacity = 0.5;
		Color c = Pixel(UI.Cell(port, 0, 0));
		Assert.Equal(255, c.R);
		Assert.InRange(c.G, 118, 138);
		Assert.InRange(c.B, 118, 138);
	}

	[Fact]
	public void AGradientStylistPaintsTheHeaderAndRowsItsOwnWay()
	{
		FlyGridViewPort port = Fill(Ns("a", "b"), new Column("A") { Width = 300 });
		Rectangle header = UI.Cell(port, 0, 0);
		// Shifting up by one row height puts the rectangle on the header, assuming the header is
		// as tall as a row.
		header.Offset(0, -header.Height);
		Func<Color[]> look = () => new[] { Pixel(header), Pixel(UI.Cell(port, 0, 1)) };
		Color[] plain = look();
		g.Stylist = new GradientStylist();
		Color[] styled = look();
		Assert.NotEqual(plain[0].ToArgb(), styled[0].ToArgb());
		Assert.NotEqual(plain[1].ToArgb(), styled[1].ToArgb());	// stripes
		g.Stylist = null;
		// Removing the stylist brings back exactly the plain colours.
		Assert.Equal(plain, look());
	}

	// Editing
	[Fact]
	public void EditingCommitsWithEnterAndCancelsWithEscape()
	{
		FlyGridViewPort port = Fill(Ns("old"), new Column("A") { Width = 150 });
		NodeBase node = g.Rows.Items[0];
		// UI.Edit reports whether an editor opened, and the default ending commits.
		Assert.True(UI.Edit(g, port, 0, 0, "new"));
		Assert.Equal("new", node.GetCellValue(0));
		// Passing false ends the edit the other way, so the value stays "new".
		Assert.True(UI.Edit(g, port, 0, 0, "other", false));
		Assert.Equal("new", node.GetCellValue(0));
	}

	[Fact]
	public void ReadOnlyColumnsAndGridsWithoutEditingOpenNoEditor()
	{
		FlyGridViewPort port = Fill(Ns("old"), new Column("R") { ReadOnly = true }, new Column("W"));
		Assert.False(UI.Edit(g, port, 0, 0, "x"));
		// Without CanEditRows even the writable column W opens no editor.
		g.Rows.Options &= ~RowsOptions.CanEditRows;
		Assert.False(UI.Edit(g, port, 1, 0, "x"));
		g.Options |= GridOptions.Editable;
		// GridOptions.Editable lets W edit again while CanEditRows stays off, and only cell 1
		// changes.
		Assert.True(UI.Edit(g, port, 1, 0, "x"));
		Assert.Equal(new object[] { "old", "x" }, (object[])g.Rows.Items[0].Value);
	}

	[Fact]
	public void ANumberColumnStoresItsTypeAndARejectedValueShowsInTheRowHeader()
	{
		g.Options |= GridOptions.ShowedMessages;
		FlyGridViewPort port = Fill(new[] { new Node(new object[] { 5 }) }, new NumberColumn("N") { MaxValue = 10 });
		Assert.True(UI.Edit(g, port, 0, 0, "7"));
		// The number column stores the int 7, not the string "7".
		Assert.Equal(7, g.Rows.Items[0].GetCellValue(0));
		Assert.True(UI.Edit(g, port, 0, 0, "42"));
		// 42 exceeds MaxValue 10: the editor opens, but the stored value stays 7.
		Assert.Equal(7, g.Rows.Items[0].GetCellValue(0));
		Rectangle head = UI.Cell(port, 0, 0);
		using(Bitmap b = UI.Snap(g))
			Assert.Equal(Color.Red.ToArgb(), b.GetPixel(head.X - 14, head.Y + head.Height / 2).ToArgb());
	}

	// Split views and fixed columns
	[Fact]
	public void SplitsKeepTheirPositionsAscendingAndMakePanesOverTheSameRows()
	{
		Fill(Ns("a", "b"));
		g.AddSplit(new SplitView(Direction.Horizontal, 300));
		g.AddSplit(new SplitView(Direction.Horizontal, 100));
		// Splits added at 300 then 100 are kept sorted as 100, 300.
		Assert.Equal(new[] { 100, 300 }, g.HSplitterPosition);
		Assert.Null(g.VSplitterPosition);
		// x=50 lies left of the 100 split and x=350 right of the 300 split, so they fall in
		// different panes that share one Rows.
		FlyGridViewPort left = g.GetHitTestInfoAt(50, 30).port, right = g.GetHitTestInfoAt(350, 30).port;
		Assert.NotSame(left, right);
		Assert.Same(left.Rows, right.Rows);
		g.ClearSplits();
		Assert.Null(g.HSplitterPosition);
		Assert.Same(g.GetHitTestInfoAt(50, 30).port, g.GetHitTestInfoAt(350, 30).port);
	}

	[Fact]
	public void TheScrollBarMovesThePaneThatAClickMadeActive()
	{
		Fill(Enumerable.Range(0, 100).Select(i => N(i)).ToArray());
		// A vertical split at 120 makes an upper pane (y=60) and a lower pane (y=250) that share
		// one scroll bar.
		g.AddSplit(new SplitView(Direction.Vertical, 120));
		UI.Snap(g).Dispose();
		VScrollBar bar = g.Controls.OfType<VScrollBar>().Single();
		// Sets the bar's value and invokes OnScroll with it, as a user scroll would.
		Action<int> scroll = v => { bar.Value = v; UI.Call(bar, "OnScroll", new ScrollEventArgs(ScrollEventType.SmallIncrement, v)); };
		UI.Tap(g, new Point(50, 60));
		scroll(10 * bar.SmallChange);
		UI.Tap(g, new Point(50, 250));	// another row: a click on the focused cell would open its editor
		scroll(bar.Value + bar.SmallChange);
		// The upper pane stays at 10 steps, and the lower pane shows 1, not 11, so tapping it had
		// reset the bar to that pane's own position before the step.
		Assert.Equal(new[] { 10, 1 }, new[] { 60, 250 }.Select(y => UI.Get<int>(g.GetHitTestInfoAt(50, y).port, "scrollY") / bar.SmallChange));
	}

	[Fact]
	public void AFrozenSplitterStaysWhereItIsWhenDragged()
	{
		Fill(Ns("a"));
		g.AddSplit(new SplitView(Direction.Horizontal, 200));
		// The drag starts 1 px right of the 200 split and moves 50 px to the right.
		Action drag = () => { UI.Mouse(g, "Down", new Point(201, 100)); UI.Mouse(g, "Move", new Point(251, 100)); UI.Mouse(g, "Up", new Point(251, 100)); };
		g.FreezeSplits();
		drag();
		Assert.Equal(new[] { 200 }, g.HSplitterPosition);
		g.UnfreezeSplits();
		drag();
		// Unfrozen, the splitter follows the mouse to 251.
		Assert.Equal(new[] { 251 }, g.HSplitterPosition);
	}

	[Fact]
	public void FixedColumnsStayInPlaceWhileTheOthersScroll()
	{
		FlyGridViewPort port = Fill(Ns("a", "b"), Enumerable.Range(0, 10).Select(i => new Column("C" + i)).ToArray());
		// C0 is fixed on the left and C9 on the right, while C1..C8 scroll.
		g.Columns.LeftFixedColumns = 1;
		g.Columns.RightFixedColumns = 1;
		UI.Snap(g).Dispose();
		Rectangle first = UI.Cell(port, 0, 0), last = UI.Cell(port, 9, 0);
		g.Selected = g.Rows.Items[0];
		for(int i = 0; i < 9; i++) UI.Key(g, Keys.Right);	// to C8, the last scrolling column
		UI.Snap(g).Dispose();
		Assert.Equal(first, UI.Cell(port, 0, 0));
		Assert.Equal(last, UI.Cell(port, 9, 0));
		// C1 has scrolled out of view, so its rectangle is empty.
		Assert.True(UI.Cell(port, 1, 0).IsEmpty);
		// The last scrolling column, C8, ends exactly where the fixed C9 begins.
		Assert.Equal(last.X, UI.Cell(port, 8, 0).Right);
	}
}
