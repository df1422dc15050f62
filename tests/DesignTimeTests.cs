/*
 * Checks the grid's design-time behaviour on a real DesignSurface whose root component is a Form.
 * xUnit builds the class anew for each test, so every test gets a fresh surface with one sited
 * grid on it, and Dispose tears the surface down. Designer verbs are looked up by their text and
 * invoked. A DataTable created through the host acts as a sited data source, and siting is checked
 * against the host's container. The node converter is checked by invoking the InstanceDescriptor
 * it returns, the internal format dialog is driven through its private controls by reflection, and
 * memo row heights are measured on a shown form.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using Xunit;

// The design-time parts as Visual Studio uses them: FlyGrid designed on a DesignSurface, the node
// converter, the format dialog (driven through its controls, never shown) and the memo column. They share
// the WinForms collection: GDI+'s font lookup must not run on two test threads at once.
[Collection("WinForms")]
public class DesignTimeTests : IDisposable
{
	readonly DesignSurface surface = new DesignSurface();
	readonly IDesignerHost host;
	readonly FlyGrid grid;

	public DesignTimeTests()
	{
		// Loading with typeof(Form) makes a Form the root component. CreateComponent sites the
		// grid in the host's container, and adding it to the form's Controls places it on the
		// design surface.
		surface.BeginLoad(typeof(Form));
		host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
		grid = (FlyGrid)host.CreateComponent(typeof(FlyGrid), "grid");
		((Form)host.RootComponent).Controls.Add(grid);
	}

	public void Dispose() { surface.Dispose(); }

	void Verb(string text)
	{
		// Invokes the first verb whose text matches and throws InvalidOperationException carrying
		// the text when none does.
		foreach(DesignerVerb verb in host.GetDesigner(grid).Verbs)
			if(verb.Text == text) { verb.Invoke(); return; }
		throw new InvalidOperationException(text);
	}

	DataTable Table()
	{
		// Created through the host so it is a sited component that DestroyComponent can remove.
		// Its five columns cover string, bool, DateTime, int and decimal, with a single row.
		DataTable table = (DataTable)host.CreateComponent(typeof(DataTable), "table");
		table.Columns.Add("Name", typeof(string));
		table.Columns.Add("Active", typeof(bool));
		table.Columns.Add("Born", typeof(DateTime));
		table.Columns.Add("Age", typeof(int));
		table.Columns.Add("Salary", typeof(decimal));
		table.Rows.Add("Ann", true, new DateTime(1980, 5, 17), 44, 5200.5m);
		grid.Rows.DataSource = table;
		return table;
	}

	bool Sited(Column col)
	{
		// A column counts as sited when it is among the components in the host's container.
		IComponent[] all = new IComponent[host.Container.Components.Count];
		host.Container.Components.CopyTo(all, 0);
		return Array.IndexOf(all, col) >= 0;
	}

	static Column[] ToArray(ColumnCollection items) { Column[] a = new Column[items.Count]; ((System.Collections.ICollection)items).CopyTo(a, 0); return a; }

	[Fact]
	public void GenerateColumnsMakesTypedFittedColumnsAndClearColumnsRemovesThem()
	{
		Table();
		Verb("Generate Columns");
		ColumnCollection items = grid.Columns.Items;
		// string maps to a plain Column, bool to BooleanColumn, DateTime to DateTimeColumn, and
		// both int and decimal to NumberColumn.
		Assert.Equal(new[] { typeof(Column), typeof(BooleanColumn), typeof(DateTimeColumn), typeof(NumberColumn), typeof(NumberColumn) },
			Array.ConvertAll(ToArray(items), c => c.GetType()));
		NumberColumn age = (NumberColumn)items[3], salary = (NumberColumn)items[4];
		Assert.Equal(TypeCode.Int32, age.NumberType);
		Assert.Equal(int.MaxValue, age.MaxValue);
		Assert.Equal(EditorStyle.UpDownNotAligned, age.EditorStyle);
		Assert.Equal(TypeCode.Decimal, salary.NumberType);
		Assert.Equal("N2", salary.FormatString);
		Assert.Equal(ContentAlignment.MiddleRight, salary.TextAlign);
		foreach(Column col in items)
		{
			Assert.Equal(ColumnFitMode.Fixed, col.FitMode);
			Assert.True(Sited(col));
		}
		Column[] generated = ToArray(items);
		Verb("Clear Columns");
		Assert.Empty(items);
		// Clearing also removes the columns from the container, not just from the grid.
		Assert.DoesNotContain(generated, c => Sited(c));
	}

	[Fact]
	public void DeletingTheDataSourceComponentUnbindsTheGrid()
	{
		DataTable table = Table();
		Assert.Single(grid.Rows.Items);
		// Destroying the sited table clears the grid's DataSource and its rows.
		host.DestroyComponent(table);
		Assert.Null(grid.Rows.DataSource);
		Assert.Empty(grid.Rows.Items);
	}

	[Fact]
	public void GenerateColumnsWithoutDataSourceGivesThreePlainColumns()
	{
		Verb("Generate Columns");
		Assert.Equal(new[] { "Column0", "Column1", "Column2" }, Array.ConvertAll(ToArray(grid.Columns.Items), c => c.Caption));
	}

	[Fact]
	public void NodeConverterRebuildsANodeWithValueStateAndChildren()
	{
		Node node = new Node("root", new Node[] { new Node("a"), new Node("b", NodeState.Checked) }, NodeState.Expanded);
		// Invoke runs the constructor the descriptor names with its captured arguments, building a
		// new node.
		InstanceDescriptor d = (InstanceDescriptor)TypeDescriptor.GetConverter(node).ConvertTo(node, typeof(InstanceDescriptor));
		Node copy = (Node)d.Invoke();
		Assert.Equal("root", copy.Value);
		Assert.Equal(NodeState.Expanded, copy.State);
		Assert.Equal(new object[] { "a", "b" }, new object[] { copy.Items[0].Value, copy.Items[1].Value });
		Assert.True(copy.Items[1].Checked);
	}

	[Fact]
	public void NodeConverterGivesALeafOnlyItsValue()
	{
		Node leaf = new Node(42);
		InstanceDescriptor d = (InstanceDescriptor)TypeDescriptor.GetConverter(leaf).ConvertTo(leaf, typeof(InstanceDescriptor));
		// A node with no children and no state is described by the constructor that takes a single
		// object.
		Assert.Equal(new[] { typeof(object) }, Array.ConvertAll(((ConstructorInfo)d.MemberInfo).GetParameters(), p => p.ParameterType));
		Assert.Equal(42, ((Node)d.Invoke()).Value);
	}

	// FormatDialog is internal: it is made and driven through its own controls by reflection.
	static object Dialog(bool dates)
	{
		// Throws on a missing type. CreateInstance with true accepts a non-public constructor. The
		// method call picks which options page is filled.
		Type t = Type.GetType("App.Formatting.FormatDialog, JalveVex.FlyGrid.Design", true);
		object dialog = Activator.CreateInstance(t, true);
		t.GetMethod(dates ? "ShowDateTimeOptions" : "ShowNumberOptions", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, null);
		return dialog;
	}

	static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }
	static string Result(object o) { return (string)o.GetType().GetProperty("Result", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o, null); }

	[Fact]
	public void FormatDialogBuildsTheFormatOfTheChoices()
	{
		CultureInfo saved = CultureInfo.CurrentCulture;
		// The invariant culture keeps the built format strings independent of the machine's
		// culture; the finally block restores the saved culture.
		System.Threading.Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		try
		{
			object numbers = Dialog(false);
			Field<ListBox>(numbers, "kindListBox").SelectedIndex = 1;	// Number, 2 decimals
			Field<CheckBox>(numbers, "separatorCheckBox").Checked = true;
			Field<ListBox>(numbers, "negativeFormatListBox").SelectedIndex = 0;
			Assert.Equal("'Ό''dm'00'Ώ''Ό''dm'00'ΐ'", Result(numbers));
			Field<ListBox>(numbers, "kindListBox").SelectedIndex = 2;	// Currency: a symbol with a dot shows as written
			Field<TextBox>(numbers, "currencySymbolTextBox").Text = "kr.";
			// Formatting a number with the result starts with "kr.", so the dot is not read as a
			// decimal point.
			Assert.StartsWith("kr.", 1234.4321.ToString(Result(numbers)));
			Field<ListBox>(numbers, "kindListBox").SelectedIndex = 3;	// Percent
			Field<NumericUpDown>(numbers, "percentDecimalsUpDown").Value = 0;
			Assert.Equal("'Ί'", Result(numbers));

			object dates = Dialog(true);
			Field<ListBox>(dates, "kindListBox").SelectedIndex = 0;	// DateFormats
			Field<ListBox>(dates, "dateTimeListBox").SelectedIndex = 3;
			// Entry 3 of the date list is the invariant long date pattern.
			Assert.Equal(DateTimeFormatInfo.InvariantInfo.LongDatePattern, Result(dates));
			Field<ListBox>(dates, "kindListBox").SelectedIndex = 1;	// TimeFormats: the first entry
			Assert.Equal(DateTimeFormatInfo.InvariantInfo.ShortTimePattern, Result(dates));
		}
		finally { System.Threading.Thread.CurrentThread.CurrentCulture = saved; }
	}

	[Fact]
	public void MemoColumnRowsGrowWithWrappedTextAlsoAfterPainting()
	{
		using(Form form = new Form())
		{
			FlyGrid g = new FlyGrid();
			g.Dock = DockStyle.Fill;
			AutoHeightMemoColumn memo = new AutoHeightMemoColumn("Notes");
			memo.Width = 120;
			g.Columns.Items.Add(memo);
			string text = "a long note that wraps over several lines of the narrow memo column";
			g.Rows.Items.Add(new Node("short"));
			g.Rows.Items.Add(new Node(text));
			form.Controls.Add(g);
			// Shown and refreshed so the grid has a handle and has painted before the third node
			// is added.
			form.Show();
			g.Refresh();
			g.Rows.Items.Add(new Node(text));	// measured after a paint
			FlyGridViewPort port = g.ActiveRootPort;
			int[] h = new int[3];
			for(int row = 0; row < 3; row++)
				h[row] = port.GetRectangle(Point.Empty, g.ClientRectangle, 0, row).Height;
			Assert.True(h[0] < 2 * g.Rows.DefaultRowHeight);
			// The wrapped row is more than twice as tall as the one-line row, and a row added
			// after painting is measured the same way.
			Assert.True(h[1] > 2 * h[0]);
			Assert.Equal(h[1], h[2]);
		}
	}
}
