/*
 * Runs each Demo form in-process and checks what its grids show after the same handler calls a
 * user's actions would trigger. The UI helper reaches private fields and methods by reflection,
 * walking from the runtime type up through its base types. Each test builds its form, takes its
 * grid and controls by field name, and calls the form's handlers or the grid's OnMouse and
 * OnKeyDown overrides. Layout depends on painting, so a test paints the grid once (Port or Snap)
 * before it reads cell rectangles or clicks a computed point. Tests assert on node order, cell
 * text, column options or sampled pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Demo;
using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Styles;
using Xunit;

// Drives the Demo's forms through their own handlers, as a user's clicks do, and the grid through
// its mouse and key handlers; dialogs (file, colour, message box, sortDlg.ShowDialog) are never opened.
static class UI
{
	/// <summary>
	/// DeclaredOnly is added at each lookup, so every type in the chain is searched for its own
	/// members, including private ones a base class declares.
	/// </summary>
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	/// <summary>
	/// Starts at the runtime type because private fields declared in a base class are not returned
	/// when the derived type is queried. The first type that declares the name wins. A wrong T
	/// fails at the cast with InvalidCastException.
	/// </summary>
	public static T Get<T>(object o, string field)
	{
		for(Type t = o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Any | BindingFlags.DeclaredOnly);
			if(f != null) return (T)f.GetValue(o);
		}
		// Reached only when no type in the chain declares the field.
		throw new MissingFieldException(field);
	}

	/// <summary>
	/// Matches on name and parameter count only, not on parameter types, so the first matching
	/// overload in the most derived type is invoked. Invoke wraps a thrown exception in
	/// TargetInvocationException; capturing and rethrowing the inner one reports the handler's own
	/// exception with its original stack. Returns the method's result, or null for a void method.
	/// </summary>
	public static object Call(object o, string name, params object[] args)
	{
		for(Type t = o.GetType(); t != null; t = t.BaseType)
			foreach(MethodInfo m in t.GetMethods(Any | BindingFlags.DeclaredOnly))
				if(m.Name == name && m.GetParameters().Length == args.Length)
					try { return m.Invoke(o, args); }
					catch(TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		throw new MissingMethodException(name);
	}

	/// <summary>
	/// Event handlers take (sender, EventArgs), so the form itself is passed as the sender.
	/// </summary>
	public static void Click(object form, string handler) { Call(form, handler, form, EventArgs.Empty); }
	/// <summary>
	/// Builds a left-button, single-click event with a wheel delta of 0. The what argument picks
	/// OnMouseDown, OnMouseUp or OnMouseMove.
	/// </summary>
	public static void Mouse(Control c, string what, Point p) { Call(c, "OnMouse" + what, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
	/// <summary>
	/// Press and release at one point with no Move between them.
	/// </summary>
	public static void Tap(Control c, Point p) { Mouse(c, "Down", p); Mouse(c, "Up", p); }
	/// <summary>
	/// Only KeyDown is raised; no KeyPress or KeyUp follows.
	/// </summary>
	public static void Key(Control c, Keys k) { Call(c, "OnKeyDown", new KeyEventArgs(k)); }
	// The grid lays its panes out when it paints; a test paints once before it measures or clicks.
	public static FlyGridViewPort Port(FlyGrid g) { Snap(g).Dispose(); return g.ActiveRootPort; }
	/// <summary>
	/// The tests use the returned rectangle directly as the grid's client coordinates for mouse
	/// events and pixel sampling.
	/// </summary>
	public static Rectangle Cell(FlyGridViewPort port, int col, int row) { return port.GetRectangle(Point.Empty, Rectangle.Empty, col, row); }
	/// <summary>
	/// Integer division rounds down, e.g. Rectangle(10, 20, 31, 15) gives (25, 27).
	/// </summary>
	public static Point Mid(Rectangle r) { return new Point(r.X + r.Width / 2, r.Y + r.Height / 2); }
	/// <summary>
	/// Ten pixels inside the cell's left edge and six above row 0's top, which puts the point in
	/// the header band over the column. For row 0 at (0, 24) this gives (10, 18).
	/// </summary>
	public static Point Header(FlyGridViewPort port, int col) { Rectangle r = Cell(port, col, 0); return new Point(r.X + 10, r.Y - 6); }

	// Clicks a cell (again, unless it was already the focused one: a click on the focused cell opens its
	// editor), types text into the editor and ends it with Enter (commit) or Esc (cancel). False when no
	// editor opened.
	public static bool Edit(FlyGrid g, FlyGridViewPort port, int col, int row, string text, bool commit = true)
	{
		// Six pixels inside the right edge, at mid-height.
		Rectangle r = Cell(port, col, row);
		Point p = new Point(r.Right - 6, r.Y + r.Height / 2);
		// Re-queried after each tap because the editor only appears among the grid's child
		// controls once it opens.
		Func<Control> editor = () => g.Controls.Cast<Control>().FirstOrDefault(c => c is TextBox || c is ComboBox);
		Tap(g, p);
		// A second tap is needed only when the first tap just moved the focus.
		if(editor() == null) Tap(g, p);
		Control ed = editor();
		if(ed == null) return false;
		// The new text is set on the editor before the key is sent, so Enter commits it and Esc
		// discards it.
		ed.Text = text;
		Key(ed, commit ? Keys.Enter : Keys.Escape);
		return true;
	}

	public static Bitmap Snap(Control c)
	{
		// The bitmap is as large as the control. Drawing it runs a paint, which is what lays out
		// the panes for Port. The caller owns the bitmap and must dispose it.
		Bitmap b = new Bitmap(c.Width, c.Height);
		c.DrawToBitmap(b, new Rectangle(0, 0, c.Width, c.Height));
		return b;
	}

	public static List<object> Cells(IEnumerable<NodeBase> nodes, int index) { return nodes.Select(n => n.GetCellValue(index)).ToList(); }
	/// <summary>
	/// Uses visible row order, so the result reflects sorting, filtering and expansion rather than
	/// the order of Rows.Items.
	/// </summary>
	public static IEnumerable<NodeBase> Nodes(FlyGridViewPort port) { return Enumerable.Range(0, port.RowCount).Select(port.Rows.GetNodeFromRow); }
	public static string[] Captions(Columns cols) { return cols.Items.Cast<Column>().Select(c => c.Caption).ToArray(); }
}

/// <summary>
/// Shares its collection with DesignTimeTests, so no two WinForms tests run at once.
/// </summary>
[Collection("WinForms")]
public class DemoTests
{
	// 1. virtualNestedGridForm
	[Fact]
	public void VirtualNestedExpandAllOpensCategoriesProductsAndSales()
	{
		using(var f = new virtualNestedGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "nestedGrid");
			// Eight top-level rows before anything is expanded.
			Assert.Equal(8, g.Rows.Items.Count);
			UI.Click(f, "expandAllBtn_Click");
			// NestedInternal is the port that holds an expanded node's children, so it can be read
			// like the root port.
			FlyGridViewPort products = ((NestedGridNode)g.Rows.Items[1]).NestedInternal;
			Assert.Equal(new object[] { "Sasquatch Ale", "Steeleye Stout", "Côte de Blaye", "Chartreuse verte" }, UI.Cells(UI.Nodes(products), 0));
			FlyGridViewPort sales = ((NestedGridNode)products.Rows.Items[3]).NestedInternal;
			Assert.Equal(11, sales.RowCount);
			Assert.Equal("10285", sales.Rows.Items[0].GetCellValue(0));
			Assert.False(g.Rows.Items[5].Expanded);
			UI.Click(f, "collapseAllBtn_Click");
			Assert.False(g.Rows.Items[1].Expanded);
		}
	}

	[Fact]
	public void VirtualNestedCheckMarkStaysOnTheKeptNodeAndGoesWithItsDisposal()
	{
		using(var f = new virtualNestedGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "nestedGrid");
			NodeBase node = g.Rows.Items[2];
			Rectangle cell = UI.Cell(UI.Port(g), 0, 2);
			// Stepping past ButtonSize clears the expand button; the extra 8 px lands the tap
			// inside the check box.
			UI.Tap(g, new Point(cell.X + HierachyColumn.ButtonSize + 8, cell.Y + cell.Height / 2));	// its check box
			UI.Click(f, "expandAllBtn_Click");
			UI.Click(f, "collapseAllBtn_Click");
			// Paints after collapsing so the grid lays itself out again before node identity is
			// checked.
			UI.Snap(g).Dispose();
			Assert.Same(node, g.Rows.Items[2]);
			Assert.True(node.Checked);
			// Reset builds new nodes, so the check mark does not carry over to the node at index
			// 2.
			g.Rows.Reset();
			Assert.NotSame(node, g.Rows.Items[2]);
			Assert.False(g.Rows.Items[2].Checked);
		}
	}

	[Fact]
	public void VirtualNestedHeaderClickSortsTheFormsArraysAndTheGridShowsTheNewOrder()
	{
		using(var f = new virtualNestedGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "nestedGrid");
			Point header = UI.Header(UI.Port(g), 1);
			// Confirms the computed point is a header hit before tapping it, so a wrong offset
			// fails here rather than as a wrong sort.
			Assert.Equal(HitTest.Header, g.GetHitTestInfoAt(header.X, header.Y).HitTest);
			UI.Tap(g, header);	// Description, ascending
			Assert.Equal(SortOrder.Ascending, g.Columns.Items[1].SortOrder);
			Assert.Equal(new object[] { "Grains/Cereals", "Dairy Products", "Confections" }, UI.Cells(UI.Nodes(g.ActiveRootPort).Take(3), 0));
			Assert.Equal("Condiments", g.Rows.Items[7].GetCellValue(0));
			g.Rows.Items[6].Expanded = true;	// Beverages keeps its products wherever it is sorted to
			g.Rows.Items[2].Expanded = true;	// Confections' products, sorted by name
			UI.Snap(g).Dispose();
			Assert.Equal("Chai", ((NestedGridNode)g.Rows.Items[6]).NestedInternal.Rows.Items[0].GetCellValue(0));
			FlyGridViewPort products = ((NestedGridNode)g.Rows.Items[2]).NestedInternal;
			// A header inside the nested port sorts only that level's rows.
			UI.Tap(g, UI.Header(products, 0));
			Assert.Equal(new object[] { "Ipoh Coffee", "Lakkalikööri", "Laughing Lumberjack Lager", "Outback Lager", "Rhönbräu Klosterbier" }, UI.Cells(UI.Nodes(products), 0));
		}
	}

	// 2. nestedGridForm
	[Fact]
	public void NestedMoveButtonsMoveTheSelectedNodeAndEnableByPosition()
	{
		using(var f = new nestedGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "nestedGrid");
			Button up = UI.Get<Button>(f, "moveUpBtn"), down = UI.Get<Button>(f, "moveDownBtn");
			NodeBase node = g.Rows.Items[0];
			// Setting Selected enables or disables the move buttons by the node's position: row 0
			// cannot move up.
			g.Selected = node;
			Assert.False(up.Enabled);
			Assert.True(down.Enabled);
			UI.Click(f, "moveDownBtn_Click");
			// Moving down changes the node's Index from 0 to 1, and the port shows it at visible
			// row 1.
			Assert.Equal(1, node.Index);
			Assert.Same(node, g.ActiveRootPort.Rows.GetNodeFromRow(1));
			Assert.True(up.Enabled);
			UI.Click(f, "moveUpBtn_Click");
			Assert.Same(node, g.Rows.Items[0]);
			// Index 7 is the last of the eight rows, so Down is disabled.
			g.Selected = g.Rows.Items[7];
			Assert.False(down.Enabled);
		}
	}

	[Fact]
	public void NestedDraggingARowOntoAnotherReordersThroughItemDragDrop()
	{
		using(var f = new nestedGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "nestedGrid");
			FlyGridViewPort port = UI.Port(g);
			// Down on row 0 and Up on row 2 with no Move between them count as a drag, which the
			// form reorders in its ItemDragDrop handler.
			UI.Mouse(g, "Down", UI.Mid(UI.Cell(port, 1, 0)));
			UI.Mouse(g, "Up", UI.Mid(UI.Cell(port, 1, 2)));
			Assert.Equal(new object[] { "Condiments", "Beverages", "Confections" }, UI.Cells(UI.Nodes(port).Take(3), 0));
		}
	}

	[Fact]
	public void NestedFitColumnsToWidthSpreadsEveryLevelOverTheWidth()
	{
		using(var f = new nestedGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "nestedGrid");
			CheckBox fit = UI.Get<CheckBox>(f, "fittoWidthChkBox");
			g.Rows.Items[0].Expanded = true;
			// Paints once so the nested level has a layout; its fixed-width right edge is kept to
			// compare after fitting is turned off.
			UI.Port(g);
			FlyGridViewPort products = ((NestedGridNode)g.Rows.Items[0]).NestedInternal;
			int fixedRight = UI.Cell(products, 2, 0).Right;
			fit.Checked = true;
			int levels = 0;
			// The increment runs with the step, so levels counts each level visited: top, products
			// and sales make 3.
			for(Columns c = g.Columns; c != null; c = c.HasNestedColumns() ? c.NestedColumns : null, levels++)
			{
				Assert.All(c.Items.Cast<Column>(), col => Assert.Equal(ColumnFitMode.Diffusion, col.FitMode));
				Assert.Equal(ColumnsOptions.AutosizeAllColumns, c.Options & ColumnsOptions.AutosizeAllColumns);
			}
			Assert.Equal(3, levels);
			UI.Snap(g).Dispose();
			int right = UI.Cell(g.ActiveRootPort, 1, 0).Right;
			// The products level is laid out again to the top level's width, within 8 px of column
			// 1's right edge.
			Assert.InRange(UI.Cell(products, 2, 0).Right, right - 8, right);	// the open level is laid out again
			fit.Checked = false;
			Assert.Equal(ColumnFitMode.Fixed, g.Columns.NestedColumns.NestedColumns.Items[0].FitMode);
			Assert.Equal(ColumnsOptions.None, g.Columns.Options & ColumnsOptions.AutosizeAllColumns);
			UI.Snap(g).Dispose();
			// Turning fitting off brings back the exact widths recorded before it was turned on.
			Assert.Equal(fixedRight, UI.Cell(products, 2, 0).Right);
		}
	}

	// 3. HexEditor: a file is loaded through the form's own StreamFetcher (Load File's dialog is skipped).
	static void WithHexFile(Action<HexEditor, FlyGrid, FlyGridViewPort> test)
	{
		// Forty bytes, 0x30 through 0x57, fill two rows of 16 and a third of 8.
		string path = Path.GetTempFileName();
		File.WriteAllBytes(path, Enumerable.Range(0x30, 40).Select(i => (byte)i).ToArray());
		using(var f = new HexEditor())
		{
			// Shown so the grid has a handle and a size before the fetcher is attached.
			f.Show();
			FlyGrid g = UI.Get<FlyGrid>(f, "hexEdit");
			Type fetcher = typeof(HexEditor).GetNestedType("StreamFetcher", BindingFlags.NonPublic);
			// Builds the form's private nested StreamFetcher with (path, grid) and puts it in the
			// form's fetcher field, as Load File does after its dialog.
			var ff = (IDisposable)Activator.CreateInstance(fetcher, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { path, g }, null);
			typeof(HexEditor).GetField("fetcher", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, ff);
			// The fetcher is disposed before the temporary file is deleted.
			try { test(f, g, UI.Port(g)); }
			finally { ff.Dispose(); File.Delete(path); }
		}
	}

	/// <summary>
	/// Text of a column for the node at a visible row.
	/// </summary>
	static string Hex(FlyGridViewPort port, int col, int row) { return port.Columns.Items[col].GetTextValue(port.Rows.GetNodeFromRow(row)); }

	[Fact]
	public void HexEditorShowsTheFile16BytesARowWithFixedOffsetAndText()
	{
		WithHexFile((f, g, port) =>
		{
			Assert.Equal(3, port.RowCount);
			// 19 columns: an offset column, bytes 0 to 7 in columns 1 to 8, a blank spacer in
			// column 9, bytes 8 to 15 in columns 10 to 17, and the text column 18.
			Assert.Equal(19, g.Columns.Items.Count);
			Assert.Equal(new[] { 1, 1 }, new[] { g.Columns.LeftFixedColumns, g.Columns.RightFixedColumns });
			Assert.Equal(HitTest.Header, g.GetHitTestInfoAt(UI.Header(port, 1).X, UI.Header(port, 1).Y).HitTest);	// GridOptions.ShowColumnHeaders
			// Row 1 starts at byte 16, which is 0x10.
			Assert.Equal("00000010:", Hex(port, 0, 1));
			// Column 1 holds byte 0 (0x30) and column 10 holds byte 8 (0x38). In the text, 0x30 to
			// 0x39 show as digits and 0x3A to 0x3F as dots.
			Assert.Equal(new[] { "30", "37", " ", "38", "0123456789......" }, new[] { 1, 8, 9, 10, 18 }.Select(c => Hex(port, c, 0)));
			// Row 2 holds only bytes 32 to 39, so column 10, its ninth byte, is empty.
			Assert.Equal("", Hex(port, 10, 2));
			UI.Get<CheckBox>(f, "useStylistChkbox").Checked = true;
			Assert.IsType<GradientStylist>(g.Stylist);
			Assert.True(UI.Get<CheckBox>(f, "stripedRowsChkBox").Enabled);
		});
	}

	[Fact]
	public void HexEditorEditingAByteCellShowsTheNewByte()
	{
		WithHexFile((f, g, port) =>
		{
			// Column 2 is byte 1. Writing 0x41 there also changes the second character of the
			// row's text column.
			Assert.True(UI.Edit(g, port, 2, 0, "41"));
			Assert.Equal("41", Hex(port, 2, 0));
			Assert.Equal("0A23456789......", Hex(port, 18, 0));
		});
	}

	[Fact]
	public void HexEditorCopySelectionPutsSelectedCellsAsTabSeparatedText()
	{
		WithHexFile((f, g, port) =>
		{
			// Dragging from column 1, row 0 to column 2, row 1 selects a 2 by 2 block: bytes 0 and
			// 1, then bytes 16 and 17.
			Point from = UI.Mid(UI.Cell(port, 1, 0)), to = UI.Mid(UI.Cell(port, 2, 1));
			UI.Mouse(g, "Down", from);
			UI.Mouse(g, "Move", to);
			UI.Mouse(g, "Up", to);
			Assert.True(UI.Get<Button>(f, "copySelectionBtn").Enabled);
			UI.Click(f, "copySelectionBtn_Click");
			// Tabs separate columns and CRLF separates rows, with no line break after the last
			// row.
			Assert.Equal("30\t31\r\n40\t41", Clipboard.GetText());
		});
	}

	// 4. alphaBlendFrm
	[Fact]
	public void AlphaBlendFillGridBuilds2800NodesIn18ColumnsAndTheTrackBarSetsOpacity()
	{
		using(var f = new alphaBlendFrm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "alphaBlendGrid");
			UI.Click(f, "fillGridBtn_Click");
			Assert.Equal(400, g.Rows.Items.Count);
			Assert.Equal(18, g.Columns.Items.Count);
			int n = 0;
			// Walks every node through GetFirst and GetNext, so the count includes nested nodes as
			// well as the 400 top-level ones.
			for(INodeNavigation x = g.Rows.RootNode.GetFirst(); x != null; x = x.GetNext()) n++;
			Assert.Equal(2800, n);
			Rectangle cell = UI.Cell(UI.Port(g), 1, 0);
			g.BackgroundImage = new Bitmap(4, 4);	// what Set Background Image loads, here plain blue
			using(Graphics bg = Graphics.FromImage(g.BackgroundImage)) bg.Clear(Color.Blue);
			// Sampled near the top right of a cell: the blue image shows through the cells.
			using(Bitmap b = UI.Snap(g)) Assert.Equal(Color.Blue.ToArgb(), b.GetPixel(cell.Right - 8, cell.Y + 2).ToArgb());
			UI.Get<TrackBar>(f, "alphaBlendTrackBar").Value = 40;
			UI.Click(f, "alphaBlendTrackBar_Scroll");
			// A track bar value of 40 gives an Opacity of 0.4, compared to six decimal places.
			Assert.Equal(0.4, g.Opacity, 6);
			UI.Click(f, "fillGridBtn_Click");	// a second fill rebuilds the same grid
			Assert.Equal(18, g.Columns.Items.Count);
		}
	}

	// 5. bindToObjsPropsFrm
	[Fact]
	public void BindShowsTenObjectsOnePropertyAColumnAndEditsReachTheObjects()
	{
		using(var f = new bindToObjsPropsFrm())
		{
			f.Show();
			FlyGrid g = UI.Get<FlyGrid>(f, "vertGrid");
			UI.Click(f, "bindBtn_Click");
			Assert.Equal(10, g.Rows.Items.Count);
			string[] captions = UI.Captions(g.Columns);
			Assert.Equal("Name", captions[0]);
			// Name comes first; the other captions are compared after sorting, so their order is
			// not fixed here.
			Assert.Equal(new[] { "Anchor", "BackColor", "ForeColor", "Name", "TextAlignment" }, captions.OrderBy(c => c));
			Assert.True(g.Columns.Items[0].ReadOnly);
			Assert.Equal(1, g.Columns.LeftFixedColumns);
			FlyGridViewPort port = UI.Port(g);
			var data = (bindToObjsPropsFrm.RowData)g.Rows.Items[2].Value;
			// Columns are found by caption because only the first column's position is asserted.
			int back = Array.IndexOf(captions, "BackColor"), align = Array.IndexOf(captions, "TextAlignment");
			Assert.Equal(new[] { "RowData2", "White" }, new[] { 0, back }.Select(c => g.Columns.Items[c].GetTextValue(g.Rows.Items[2])));
			Assert.True(UI.Edit(g, port, back, 2, "Red"));
			Assert.Equal(Color.Red, data.BackColor);
			Assert.True(UI.Edit(g, port, align, 2, "TopRight"));
			Assert.Equal(ContentAlignment.TopRight, data.TextAlignment);
			// Column 0 is read-only, so no editor opens and the object's Name is unchanged.
			Assert.False(UI.Edit(g, port, 0, 2, "x"));
			Assert.Equal("RowData2", data.Name);
		}
	}

	// 6. differentDetailsFrm
	[Fact]
	public void DifferentDetailsSwitchingToShipmentsRebuildsTheNestedColumnsAndRows()
	{
		using(var f = new differentDetailsFrm())
		{
			f.Show();
			FlyGrid g = UI.Get<FlyGrid>(f, "dataGrid");
			Assert.Equal(2, g.Rows.Items.Count);
			Assert.IsType<HierachyColumn>(g.Columns.Items[0]);
			Assert.Equal(new[] { "OrderID", "Employee", "Freight" }, UI.Captions(g.Columns.NestedColumns));
			g.Rows.ExpandAll();
			FlyGridViewPort orders = ((NestedGridNode)g.Rows.Items[0]).NestedInternal;
			// GetValue returns the raw boxed ints, not text.
			Assert.Equal(new object[] { 10248, 10249, 10252 }, UI.Nodes(orders).Select(n => orders.Columns.Items[0].GetValue(n)));
			// The expected text comes from the current culture's currency format, the same format
			// the column uses.
			Assert.Equal(32.38m.ToString("C"), orders.Columns.Items[2].GetTextValue(orders.Rows.Items[0]));
			// Column 1 of the top level opens no editor.
			Assert.False(UI.Edit(g, UI.Port(g), 1, 0, "x"));
			// Checking the radio button rebuilds the nested columns and rows. Customer 1 stays
			// expanded across the switch.
			UI.Get<RadioButton>(f, "shipDetailsBtn").Checked = true;
			Assert.Equal(new[] { "TrackID", "TrackDate", "Shipper Company", "ShipCity" }, UI.Captions(g.Columns.NestedColumns));
			var customer = (NestedGridNode)g.Rows.Items[1];
			Assert.True(customer.Expanded);
			FlyGridViewPort ships = customer.NestedInternal;
			Assert.Equal(new object[] { 150, 151, 153, 155 }, UI.Nodes(ships).Select(n => ships.Columns.Items[0].GetValue(n)));
			// The expected text comes from the current culture's short date pattern.
			Assert.Equal(new DateTime(2006, 8, 11).ToString("d"), ships.Columns.Items[1].GetTextValue(ships.Rows.Items[0]));
		}
	}

	// 7. dragDropFrm: the grids' DragOver/DragDrop handlers get the grid's drag data (a node under
	// typeof(NodeBase)) at screen coordinates.
	static DragEventArgs Drag(NodeBase node, FlyGrid target, Point client)
	{
		var data = new DataObject();
		// The node is stored under the typeof(NodeBase) key, which is how the form's handlers read
		// the drag data.
		data.SetData(typeof(NodeBase), node);
		// DragEventArgs carries screen coordinates, so the client point is converted first.
		Point s = target.PointToScreen(client);
		return new DragEventArgs(data, 0, s.X, s.Y, DragDropEffects.Move | DragDropEffects.Copy, DragDropEffects.None);
	}

	[Fact]
	public void DragDropMovesANodeUnderTheTargetRowOrToTheTopOfTheOtherGrid()
	{
		using(var f = new dragDropFrm())
		{
			f.Show();
			FlyGrid tree = UI.Get<FlyGrid>(f, "treeviewGrid"), other = UI.Get<FlyGrid>(f, "anotherGrid");
			NodeBase n0 = tree.Rows.Items[0], n1 = tree.Rows.Items[1];
			// Dropping n0 on row 1 makes it n1's last child, at index 10, and leaves 9 top-level
			// rows.
			UI.Call(f, "grid_DragDrop", tree, Drag(n0, tree, UI.Mid(UI.Cell(UI.Port(tree), 0, 1))));
			Assert.Same(n1, n0.Parent);
			Assert.Same(n0, n1.Items[10]);
			Assert.Equal(9, tree.Rows.Items.Count);
			NodeBase sub = n1.Items[0];
			// A point 30 px above the bottom of the other grid is a drop onto no row, so the node
			// becomes a top-level node there, at depth 0.
			UI.Call(f, "grid_DragDrop", other, Drag(sub, other, new Point(60, other.ClientSize.Height - 30)));
			Assert.Same(other.Rows.RootNode, sub.Parent);
			Assert.Equal(11, other.Rows.Items.Count);
			Assert.Equal(0, sub.Depth);
		}
	}

	[Fact]
	public void DragDropPressOnASelectedRowKeepsTheSelectionForTheDragAndAReleaseSelectsTheRowAlone()
	{
		using(var f = new dragDropFrm())
		{
			f.Show();
			FlyGrid tree = UI.Get<FlyGrid>(f, "treeviewGrid");
			NodeBase[] three = tree.Rows.Items.Cast<NodeBase>().Take(3).ToArray();
			foreach(NodeBase n in three) n.Selected = true;
			Point p = UI.Mid(UI.Cell(UI.Port(tree), 0, 1));
			UI.Mouse(tree, "Down", p);
			// The press keeps all three selected, so a drag would carry the whole selection.
			Assert.Equal(three, tree.Rows.SelectedNodes);
			UI.Mouse(tree, "Up", p);
			// Releasing at the same point with no drag in between reduces the selection to the
			// pressed row.
			Assert.Equal(new[] { three[1] }, tree.Rows.SelectedNodes);
		}
	}

	[Fact]
	public void DragDropRefusesANodeOverItsOwnDescendant()
	{
		using(var f = new dragDropFrm())
		{
			f.Show();
			FlyGrid tree = UI.Get<FlyGrid>(f, "treeviewGrid");
			NodeBase n0 = tree.Rows.Items[0];
			n0.Expanded = true;
			// With n0 expanded, visible row 1 is its first child.
			Point child = UI.Mid(UI.Cell(UI.Port(tree), 0, 1));	// n0's first child
			DragEventArgs over = Drag(n0, tree, child);
			UI.Call(f, "grid_DragOver", tree, over);
			Assert.Equal(DragDropEffects.None, over.Effect);
			// The drop is refused as well: n0 stays at the top level with its 10 children.
			UI.Call(f, "grid_DragDrop", tree, Drag(n0, tree, child));
			Assert.Same(tree.Rows.RootNode, n0.Parent);
			Assert.Equal(10, n0.Items.Count);
		}
	}

	[Fact]
	public void DragDropHoveringOverTreeLinesExpandsTheRowAndMarksItAsTheTarget()
	{
		using(var f = new dragDropFrm())
		{
			f.Show();
			FlyGrid tree = UI.Get<FlyGrid>(f, "treeviewGrid");
			NodeBase n0 = tree.Rows.Items[0], n2 = tree.Rows.Items[2];
			Rectangle row = UI.Cell(UI.Port(tree), 0, 2);
			// Four pixels inside the row's left edge is where the tree lines are drawn.
			DragEventArgs over = Drag(n0, tree, new Point(row.X + 4, row.Y + row.Height / 2));
			UI.Call(f, "grid_DragOver", tree, over);
			Assert.NotEqual(DragDropEffects.None, over.Effect);
			Assert.True(n2.Expanded);
			Assert.True(n2.Selected);
		}
	}

	// 8. folderBrowserFrm: a temporary folder is added as a root beside the drives.
	[Fact]
	public void FolderBrowserExpandsLazilyAndListsTheSelectedFoldersFiles()
	{
		// A new GUID in format N makes the folder name unique for each run.
		string root = Path.Combine(Path.GetTempPath(), "fb-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(root, "a"));
		Directory.CreateDirectory(Path.Combine(root, "b"));
		// 999 bytes is shown in bytes; 1500 bytes is shown as "1 Kb".
		File.WriteAllBytes(Path.Combine(root, "a", "small.txt"), new byte[999]);
		File.WriteAllBytes(Path.Combine(root, "a", "big.bin"), new byte[1500]);
		try
		{
			using(var f = new folderBrowserFrm())
			{
				f.Show();
				FlyGrid folders = UI.Get<FlyGrid>(f, "foldersGrid"), files = UI.Get<FlyGrid>(f, "fileListGrid");
				// A trailing separator is added to the path, as with the drive roots beside it.
				var top = new folderBrowserFrm.FolderNode(root + Path.DirectorySeparatorChar);
				folders.Rows.Items.Add(top);
				top.Expanded = true;
				// The names are sorted because the order in which folders are listed is not
				// asserted.
				Assert.Equal(new[] { "a", "b" }, top.Items.Cast<NodeBase>().Select(n => (string)n.Value).OrderBy(s => s));
				folders.Selected = top.Items.Cast<NodeBase>().First(n => (string)n.Value == "a");
				Assert.Equal(2, files.Rows.Items.Count);
				var listed = files.Rows.Items.Cast<NodeBase>().ToDictionary(n => files.Columns.Items[0].GetTextValue(n), n => files.Columns.Items[1].GetTextValue(n));
				Assert.Equal("999 bytes", listed["small.txt"]);
				Assert.Equal("1 Kb", listed["big.bin"]);
				Assert.Equal(File.GetLastWriteTime(Path.Combine(root, "a", "big.bin")).ToShortDateString(), files.Columns.Items[2].GetTextValue(files.Rows.Items[0]));
				top.Expanded = false;
				// Collapsing drops the children, so each expansion reads the disk again.
				Assert.Equal(0, top.Items.Count);
				top.Expanded = true;	// a listed folder that has gone since expands to nothing
				NodeBase gone = top.Items.Cast<NodeBase>().First(n => (string)n.Value == "b");
				Directory.Delete(Path.Combine(root, "b"));
				// Expanding a folder that has since been deleted yields no children rather than an
				// exception.
				gone.Expanded = true;
				Assert.False(gone.HasChildren);
			}
		}
		finally { Directory.Delete(root, true); }
	}

	// 9. sortGroupFrm
	[Fact]
	public void SortGroupHeaderClickSortsEveryLevelNumericallyAndAgainReverses()
	{
		using(var f = new sortGroupFrm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "sortGroupGrid");
			Column col = g.Columns.Items[1];
			// Values are cast to int, so the order is checked numerically, not as text.
			Func<IEnumerable<NodeBase>, List<int>> values = nodes => nodes.Select(n => (int)col.GetValue(n)).ToList();
			UI.Tap(g, UI.Header(UI.Port(g), 1));
			List<int> top = values(g.Rows.Items.Cast<NodeBase>());
			Assert.Equal(top.OrderBy(v => v), top);
			// A third-level list is sorted too, so the header sort reaches every level.
			List<int> sub = values(g.Rows.Items[0].Items[0].Items.Cast<NodeBase>());
			Assert.Equal(sub.OrderBy(v => v), sub);
			// A second tap on the same header reverses the order.
			UI.Tap(g, UI.Header(g.ActiveRootPort, 1));
			top = values(g.Rows.Items.Cast<NodeBase>());
			Assert.Equal(top.OrderByDescending(v => v), top);
		}
	}

	[Fact]
	public void SortGroupGroupsByTheDialogsKeysAndUngroupRestoresTheOrder()
	{
		using(var f = new sortGroupFrm())
		using(var dlg = new sortDlg(new[] { "Column0", "Column1", "Column2", "Column3" }, true))
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "sortGroupGrid");
			NodeBase[] before = g.Rows.Items.Cast<NodeBase>().ToArray();
			UI.Get<ComboBox>(dlg, "KeyOne").SelectedIndex = 1;
			// Choosing index 1 for the first key gives 1; unchosen keys stay -1.
			Assert.Equal(new[] { 1, -1, -1 }, dlg.Keys);
			// The options are built from the dialog's check boxes in the same way the form does.
			GroupOptions options = (dlg.UseSeparators ? GroupOptions.AddSeparatorRows : 0) | (dlg.UseColNames ? GroupOptions.CombineColNames : 0);
			g.Rows.Group(new[] { g.Columns.VisibleColumns[dlg.Keys[0]] }, options);	// what Group does after OK
			Assert.All(g.Rows.Items.Cast<NodeBase>(), group =>
			{
				Assert.IsAssignableFrom<ISeparatorNode>(group);
				// A group's value is "Column1: " followed by the text its members show in that
				// column.
				Assert.All(group.Items.Cast<NodeBase>(), n => Assert.Equal("Column1: " + g.Columns.Items[1].GetTextValue(n), group.Value));
			});
			UI.Click(f, "ungroupBtn_Click");
			// Ungrouping restores the same node instances in their original order, all directly
			// under the root.
			Assert.Equal(before, g.Rows.Items.Cast<NodeBase>());
			Assert.All(before, n => Assert.Same(g.Rows.RootNode, n.Parent));
		}
	}

	[Fact]
	public void SortGroupFilteringShowsOnlyRowsWithTheFilterValue()
	{
		using(var f = new sortGroupFrm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "sortGroupGrid");
			CheckBox filtering = UI.Get<CheckBox>(f, "filterChkBox");
			filtering.Checked = true;
			g.Columns.Items[3].Filters.Add(new FilterItem("cell[5][3]"));
			// The filter matches row 5's value in column 3, so only row 5 stays visible.
			Assert.Equal(new[] { g.Rows.Items[5] }, UI.Nodes(g.ActiveRootPort));
			filtering.Checked = false;
			// Unchecking filtering shows all 400 rows again.
			Assert.Equal(400, g.ActiveRootPort.RowCount);
		}
	}

	// 10. splitViewsFrm
	[Fact]
	public void SplitViewsAddsSplitsAtHalfTheFirstOnesPositionAndRemovesThem()
	{
		using(var f = new splitViewsFrm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "splitViewsGrid");
			UI.Click(f, "fillsplitViewBtn_Click");
			UI.Click(f, "addHorzSplitBtn_Click");
			UI.Click(f, "addHorzSplitBtn_Click");
			UI.Click(f, "addVertSplitBtn_Click");
			// The first horizontal split goes at half the width and the next at half of the first,
			// e.g. a width of 600 gives {150, 300}.
			Assert.Equal(new[] { g.Width / 2 / 2, g.Width / 2 }, g.HSplitterPosition);
			Assert.Equal(new[] { g.Height / 2 }, g.VSplitterPosition);
			UI.Click(f, "removeSplitsBtn_Click");
			Assert.Null(g.HSplitterPosition);
			Assert.Null(g.VSplitterPosition);
		}
	}

	[Fact]
	public void SplitViewsFixedColumnSpinnersAreRefusedWhenNoUnfixedColumnWouldRemain()
	{
		using(var f = new splitViewsFrm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "splitViewsGrid");
			NumericUpDown left = UI.Get<NumericUpDown>(f, "leftFixedColsNum"), right = UI.Get<NumericUpDown>(f, "rightfixedColsNum");
			// With no columns yet, the value is refused and the spinner is put back to 0.
			left.Value = 1;	// no columns yet
			Assert.Equal(0, g.Columns.LeftFixedColumns);
			Assert.Equal(0, left.Value);
			UI.Click(f, "fillsplitViewBtn_Click");
			left.Value = 16;
			right.Value = 1;
			Assert.Equal(new[] { 16, 1 }, new[] { g.Columns.LeftFixedColumns, g.Columns.RightFixedColumns });
			// 16 left plus 2 right would fix all 18 columns, so the value is refused and the
			// spinner returns to 1.
			right.Value = 2;	// would fix all 18
			Assert.Equal(1, g.Columns.RightFixedColumns);
			Assert.Equal(1, right.Value);
		}
	}

	// 11. virtualGridForm
	[Fact]
	public void VirtualGridFillAsksTheDefaultCountAndShowsTheCells()
	{
		using(var f = new virtualGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "virtualGrid");
			UI.Click(f, "fillGridBtn_Click");
			// These are the form's default counts of 500 columns and 1000 rows.
			Assert.Equal(500, g.Columns.Items.Count);
			Assert.Equal(1000, g.Rows.Items.Count);
			Assert.Equal("Cell[7],[Col3]", g.Columns.Items[3].GetTextValue(g.Rows.Items[7]));
			Assert.True(UI.Get<Button>(f, "exporttoCSV").Enabled);
		}
	}

	[Fact]
	public void VirtualGridNodeKindsPaintTheirEvenRows()
	{
		using(var f = new virtualGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "virtualGrid");
			UI.Click(f, "fillGridBtn_Click");
			// Paints again on each call and samples the horizontal middle of the row, one pixel
			// below its top.
			Func<int, Color> rowColor = row => { Rectangle r = UI.Cell(UI.Port(g), 0, row); using(Bitmap b = UI.Snap(g)) return b.GetPixel(r.X + r.Width / 2, r.Y + 1); };
			UI.Get<RadioButton>(f, "customDrawNodesOption").Checked = true;
			Assert.IsAssignableFrom<ICustomDrawNode>(g.Rows.Items[0]);
			Assert.Equal(Color.Gold.ToArgb(), rowColor(0).ToArgb());
			// Only even rows get the custom colour; row 1 keeps the window background.
			Assert.Equal(SystemColors.Window.ToArgb(), rowColor(1).ToArgb());
			UI.Get<RadioButton>(f, "styledNodesOption").Checked = true;
			Assert.IsAssignableFrom<IStyledNode>(g.Rows.Items[0]);
			Assert.Equal(Color.LightCyan.ToArgb(), rowColor(0).ToArgb());
			UI.Get<RadioButton>(f, "virtualNodesOption").Checked = true;
			Assert.Equal(typeof(VirtualNode), g.Rows.Items[0].GetType());
		}
	}

	[Fact]
	public void VirtualGridExportWritesEveryRowAsCsvAndCountsProgress()
	{
		using(var f = new virtualGridForm())
		{
			FlyGrid g = UI.Get<FlyGrid>(f, "virtualGrid");
			UI.Get<NumericUpDown>(f, "rowCountUpDown").Value = 25;
			UI.Get<NumericUpDown>(f, "colCountUpDown").Value = 3;
			UI.Click(f, "fillGridBtn_Click");
			ProgressBar bar = UI.Get<ProgressBar>(f, "progressBar");
			var csv = new StringWriter();
			UI.Call(f, "ExportToCsv", g, csv, new virtualGridForm.ProgressWrapper(bar));	// what Export does after its file dialog
			// Splitting on NewLine with empty entries removed drops the trailing line break.
			string[] lines = csv.ToString().Split(new[] { csv.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// A header line plus one line for each of the 25 rows.
			Assert.Equal(26, lines.Length);
			Assert.Equal("Col0,Col1,Col2", lines[0]);
			// Data fields are quoted; header captions are not.
			Assert.Equal("\"Cell[24],[Col0]\",\"Cell[24],[Col1]\",\"Cell[24],[Col2]\"", lines[25]);
			// The progress bar advances once per row.
			Assert.Equal(25, bar.Value);
		}
	}
}
