/*
 * Starts one of two demo forms, chosen by the command line. HostForm loads a DesignSurface whose
 * root is a Form, then creates a DataTable and a FlyGrid through the designer host so both are
 * sited and named, and binds the grid to the table. The window shows the design view, a
 * PropertyGrid and a combo box of every component, plus one button per grid designer verb and a
 * Delete button. Inspect and ListComponents keep the PropertyGrid, the combo box and the designer
 * selection in step as components are picked, added or removed. ColumnsForm builds an ordinary
 * grid with a second nesting level of columns and parent rows that hold child nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;

namespace DesignHost
{
	static class Program
	{
		/// <summary>No argument: the design surface; "columns": the grid of the two extra columns.</summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Only an exact first argument "columns" opens ColumnsForm; no arguments or any other
			// value opens HostForm. The cast gives both branches the common type Form.
			Application.Run(args.Length > 0 && args[0] == "columns" ? (Form)new ColumnsForm() : new HostForm());
		}
	}

	/// <summary>
	/// Designs a form holding a FlyGrid bound to a DataTable, as Visual Studio's forms designer
	/// does: the design view, a PropertyGrid on the selected component and the grid designer's verbs.
	/// </summary>
	public class HostForm : Form
	{
		readonly DesignSurface surface = new DesignSurface();
		readonly IDesignerHost host;
		readonly ISelectionService selection;
		readonly PropertyGrid properties = new PropertyGrid();
		readonly ComboBox components = new ComboBox();
		readonly FlowLayoutPanel buttons = new FlowLayoutPanel();
		readonly List<IComponent> listed = new List<IComponent>();

		public HostForm()
		{
			Text = "FlyGrid design time";
			ClientSize = new Size(1000, 720);
			surface.BeginLoad(typeof(Form));
			// The services are read only after BeginLoad, once the surface has loaded its root
			// Form.
			host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
			selection = (ISelectionService)surface.GetService(typeof(ISelectionService));

			Form form = (Form)host.RootComponent;
			form.Text = "Form1";
			form.ClientSize = new Size(520, 360);
			// Creating components through the host sites and names them, so ListComponents can
			// show "dataTable1" from Site.Name.
			DataTable table = (DataTable)host.CreateComponent(typeof(DataTable), "dataTable1");
			table.Columns.Add("Name", typeof(string));
			table.Columns.Add("Active", typeof(bool));
			table.Columns.Add("Born", typeof(DateTime));
			table.Columns.Add("Age", typeof(int));
			table.Columns.Add("Salary", typeof(decimal));
			table.Columns.Add("Rating", typeof(float));
			table.Rows.Add("Ann", true, new DateTime(1980, 5, 17), 44, 5200.5m, 4.5f);
			table.Rows.Add("Bob", false, new DateTime(1992, 11, 2), 32, 3100m, 3.25f);
			table.Rows.Add("Carla", true, new DateTime(2001, 1, 30), 23, 2750.75m, 4.75f);
			FlyGrid grid = (FlyGrid)host.CreateComponent(typeof(FlyGrid), "flyGrid1");
			grid.SetBounds(12, 12, 490, 330);
			form.Controls.Add(grid);
			grid.Rows.DataSource = table;

			Control view = (Control)surface.View;
			view.Dock = DockStyle.Fill;
			properties.Dock = DockStyle.Fill;
			properties.PropertySort = PropertySort.Alphabetical;
			components.Dock = DockStyle.Top;
			components.DropDownStyle = ComboBoxStyle.DropDownList;
			Panel right = new Panel();
			right.Dock = DockStyle.Right;
			right.Width = 340;
			right.Controls.Add(properties);
			// WinForms docks the control added last first, so the combo box takes the top strip
			// and the PropertyGrid fills the rest of the panel.
			right.Controls.Add(components);
			buttons.Dock = DockStyle.Bottom;
			buttons.Height = 36;
			// Each verb becomes a button whose click calls the verb's parameterless Invoke.
			foreach (DesignerVerb verb in host.GetDesigner(grid).Verbs)
				AddButton(verb.Text, verb.Invoke);
			AddButton("Delete", DeleteShown);
			// The view is added before the panel and the button bar, so it is docked last and
			// fills whatever space they leave.
			Controls.Add(view);
			Controls.Add(right);
			Controls.Add(buttons);

			// The combo box index is also an index into listed, because ListComponents fills both
			// lists in the same order.
			components.SelectedIndexChanged += delegate
			{
				if (components.SelectedIndex >= 0)
					Inspect(listed[components.SelectedIndex]);
			};
			selection.SelectionChanged += delegate { Inspect(selection.PrimarySelection); };
			IComponentChangeService changes = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
			changes.ComponentAdded += delegate { ListComponents(); };
			// The removed component is cleared from the PropertyGrid before relisting, so the
			// combo box index becomes -1 instead of pointing at a stale entry.
			changes.ComponentRemoved += delegate(object sender, ComponentEventArgs e)
			{
				if (e.Component == properties.SelectedObject)
					properties.SelectedObject = null;
				ListComponents();
			};
			ListComponents();
			Inspect(grid);
		}

		/// <summary>
		/// Shows a component in the PropertyGrid. Mono's selection service handles controls only, so
		/// other components (the table, the columns) go to the PropertyGrid directly.
		/// </summary>
		void Inspect(object component)
		{
			// A control that is not yet selected goes through the selection service instead. The
			// SelectionChanged handler then calls Inspect again, and since that control is now the
			// primary selection, the else branch shows it.
			if (component is Control && selection.PrimarySelection != component)
				selection.SetSelectedComponents(new object[] { component });
			else
			{
				properties.SelectedObject = component;
				// IndexOf gives -1 for anything not listed. Setting the index the combo box
				// already has raises no new change event, so this call does not loop back through
				// Inspect.
				components.SelectedIndex = listed.IndexOf(component as IComponent);
			}
		}

		void AddButton(string text, Action click)
		{
			Button b = new Button();
			b.Text = text;
			b.AutoSize = true;
			b.Click += delegate { click(); };
			buttons.Controls.Add(b);
		}

		void ListComponents()
		{
			components.Items.Clear();
			listed.Clear();
			foreach (IComponent c in host.Container.Components)
			{
				listed.Add(c);
				// A component whose site has no name is listed by its type name.
				components.Items.Add(c.Site.Name ?? c.GetType().Name);
			}
			components.SelectedIndex = listed.IndexOf(properties.SelectedObject as IComponent);
		}

		/// <summary>What the Delete key does in the designer: the shown component leaves the form.</summary>
		void DeleteShown()
		{
			IComponent c = properties.SelectedObject as IComponent;
			// The root Form cannot be deleted. DestroyComponent raises ComponentRemoved, which
			// clears the PropertyGrid and rebuilds the list before the form is shown.
			if (c != null && c != host.RootComponent)
			{
				host.DestroyComponent(c);
				Inspect(host.RootComponent);
			}
		}
	}

	/// <summary>
	/// The two columns of JalveVex.FlyGrid.Columns: NestedHierachyColumn holds the expand buttons
	/// of the nested rows, and AutoHeightMemoColumn wraps its text so each row grows to fit.
	/// </summary>
	public class ColumnsForm : Form
	{
		public ColumnsForm()
		{
			Text = "FlyGrid extra columns";
			ClientSize = new Size(640, 420);
			FlyGrid grid = new FlyGrid();
			grid.Dock = DockStyle.Fill;
			grid.Columns.Items.Add(new NestedHierachyColumn());
			grid.Columns.Items.Add(new Column("Product"));
			AutoHeightMemoColumn notes = new AutoHeightMemoColumn("Notes");
			notes.Width = 420;
			grid.Columns.Items.Add(notes);
			// Reading NestedColumns creates the second level's column set on first access.
			grid.Columns.NestedColumns.Items.Add(new Column("Sale"));
			grid.Columns.NestedColumns.Items.Add(new Column("Amount"));
			string[][] products = {
				new string[] { "Tea", "Short note." },
				new string[] { "Coffee", "A longer note that does not fit on one line of this column, so the memo column wraps it and the row grows to show every line of it." },
				new string[] { "Cocoa", "Two sentences here. The second one is long enough to wrap once or twice in the column." },
			};
			foreach (string[] p in products)
			{
				NestedGridNode row = new NestedGridNode();
				row.Value = p;
				// Each child node holds two values, one for each of the two columns of the nested
				// level.
				row.Items.Add(new Node(new string[] { p[0] + " sale 1", "12" }));
				row.Items.Add(new Node(new string[] { p[0] + " sale 2", "7" }));
				grid.Rows.Items.Add(row);
			}
			Controls.Add(grid);
		}
	}
}
