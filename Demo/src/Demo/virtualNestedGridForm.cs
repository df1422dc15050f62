/*
 * A Windows Forms demo that shows a three-level virtual nested grid of categories, products and
 * sale details, all served from in-memory string tables. The constructor lays out the controls and
 * then puts the grid into virtual mode with its callbacks wired. For each callback,
 * GetOverallDepth works out the node's level across the nested grids, and Data then returns the
 * table for that level and holder row. Sorting reorders the Data arrays in place, so later cell
 * reads see the new order. Check marks live in a static list keyed by each row's first cell.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;


namespace Demo
{
	/// <summary>
	/// Summary description for virtualNestedGridForm.
	/// </summary>
	public class virtualNestedGridForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The single data source every callback reads; sorting mutates its arrays, so its row
		/// order is the grid's row order.
		/// </summary>
		Data data = new Data();
		private JalveVex.Windows.Forms.FlyGrid nestedGrid;
		private System.Windows.Forms.CheckBox rightToLeftChkBox;
		private System.Windows.Forms.Button expandAllBtn;
		private System.Windows.Forms.Button collapseAllBtn;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public virtualNestedGridForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must follow InitializeComponent, because it configures the nestedGrid instance
			// created there.
			this.FillNestedGridsGrid();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.nestedGrid = new JalveVex.Windows.Forms.FlyGrid();
			this.rightToLeftChkBox = new System.Windows.Forms.CheckBox();
			this.expandAllBtn = new System.Windows.Forms.Button();
			this.collapseAllBtn = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.nestedGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// nestedGrid
			// 
			this.nestedGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.nestedGrid.BackColor = System.Drawing.SystemColors.Info;
			this.nestedGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.nestedGrid.Location = new System.Drawing.Point(8, 8);
			this.nestedGrid.Name = "nestedGrid";
			this.nestedGrid.Opacity = ((System.Double)(1));
			this.nestedGrid.Rows.DefaultRowHeight = 20;
			this.nestedGrid.Size = new System.Drawing.Size(768, 312);
			this.nestedGrid.TabIndex = 41;
			// 
			// rightToLeftChkBox
			// 
			this.rightToLeftChkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.rightToLeftChkBox.Location = new System.Drawing.Point(16, 336);
			this.rightToLeftChkBox.Name = "rightToLeftChkBox";
			this.rightToLeftChkBox.TabIndex = 42;
			this.rightToLeftChkBox.Text = "&RightToLeft";
			this.rightToLeftChkBox.CheckedChanged += new System.EventHandler(this.rightToLeftChkBox_CheckedChanged);
			// 
			// expandAllBtn
			// 
			this.expandAllBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.expandAllBtn.BackColor = System.Drawing.SystemColors.Info;
			this.expandAllBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.expandAllBtn.Location = new System.Drawing.Point(136, 328);
			this.expandAllBtn.Name = "expandAllBtn";
			this.expandAllBtn.Size = new System.Drawing.Size(96, 32);
			this.expandAllBtn.TabIndex = 43;
			this.expandAllBtn.Text = "ExpandAll";
			this.expandAllBtn.Click += new System.EventHandler(this.expandAllBtn_Click);
			// 
			// collapseAllBtn
			// 
			this.collapseAllBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.collapseAllBtn.BackColor = System.Drawing.SystemColors.Info;
			this.collapseAllBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.collapseAllBtn.Location = new System.Drawing.Point(240, 328);
			this.collapseAllBtn.Name = "collapseAllBtn";
			this.collapseAllBtn.Size = new System.Drawing.Size(96, 32);
			this.collapseAllBtn.TabIndex = 44;
			this.collapseAllBtn.Text = "CollapseAll";
			this.collapseAllBtn.Click += new System.EventHandler(this.collapseAllBtn_Click);
			// 
			// virtualNestedGridForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(784, 364);
			this.Controls.Add(this.collapseAllBtn);
			this.Controls.Add(this.expandAllBtn);
			this.Controls.Add(this.rightToLeftChkBox);
			this.Controls.Add(this.nestedGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "virtualNestedGridForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Virtual Nested Grids";
			((System.ComponentModel.ISupportInitialize)(this.nestedGrid)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application. An optional argument names the Demo form to run.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// With an argument, "Demo." plus that name must be a type with a public parameterless
			// constructor that derives from Form; Type.GetType is told to throw when the name is
			// not found. For example, "virtualNestedGridForm" runs this form.
			Application.Run(args.Length > 0 ? (Form)Activator.CreateInstance(Type.GetType("Demo." + args[0], true)) : new virtualNestedGridForm());
		}

		/// <summary>
		/// Builds one level's columns; column 0 becomes the hierarchy column with check boxes
		/// unless noNesting is set.
		/// </summary>
		private void InitColumns(JalveVex.Windows.Forms.Grids.Columns columns, string[] colTitles, bool noNesting) 
		{
			columns.Options |= ColumnsOptions.OwnerDraw;
			for (int k=0; k<colTitles.Length; k++) 
			{
				string title = colTitles[k];
				// Only the first column can carry the expander, so each nesting level's tree lines
				// and check boxes sit in its leftmost column.
				Column col = ((k == 0) && !noNesting) ? new HierachyColumn(title) : new Column(title);
				if (col is HierachyColumn) 
				{
					HierachyColumn colNS = col as HierachyColumn;
					colNS.ShowCheckBoxes = true;
				}
				col.FitMode = ColumnFitMode.Smart;
				columns.Items.Add(col);
			}
		}		

		private void FillNestedGridsGrid()
		{
			// BeginInit and EndInit stay paired through the finally block even when setup throws
			// partway.
			nestedGrid.BeginInit();
			try
			{
				nestedGrid.BackColor = System.Drawing.SystemColors.Window;
				nestedGrid.Style = GridStyle.DataGridView;
				nestedGrid.Options |= GridOptions.Alternating;
				nestedGrid.Rows.Options |= RowsOptions.AnimatedScrolling | RowsOptions.MultiSortingByShift | RowsOptions.MultiselectByCtrl;
				nestedGrid.Rows.RowSizing = RowSizing.EqualRows;

				nestedGrid.Columns.Items.Clear();
				nestedGrid.Rows.Items.Clear();

				nestedGrid.Rows.VirtualMode = true;
				nestedGrid.VirtualMode_GetCount += new GetCountHandler(nestedGrid_VirtualMode_GetCount);
				nestedGrid.VirtualMode_HasChildren += new GetContainsHandler(nestedGrid_VirtualMode_HasChildren);
				nestedGrid.VirtualMode_GetNodeCellValue += new GetCellValueHandler(nestedGrid_VirtualMode_GetNodeCellValue);
				nestedGrid.VirtualMode_InitNewNode += new InitNewNodeHandler(nestedGrid_VirtualMode_InitNewNode);

				nestedGrid.ColumnSortOrderChanging += new ColumnSortOrderChangingHandler(nestedGrid_ColumnSortOrderChanging);

				JalveVex.Windows.Forms.Grids.Columns cols = nestedGrid.Columns;
				InitColumns(cols, data.GetColumns(0), false);
				
				// Each level's NestedColumns holds the column set for the grid nested one level
				// deeper: categories, then products, then sale details.
				cols = cols.NestedColumns;
				InitColumns(cols, data.GetColumns(1), false);

				cols = cols.NestedColumns;
				// The sale-detail level passes noNesting as true, so its rows get no hierarchy
				// column.
				InitColumns(cols, data.GetColumns(2), true);
			}
			finally 
			{
				nestedGrid.EndInit();
			}
		}

		private void rightToLeftChkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			this.nestedGrid.RightToLeft = (rightToLeftChkBox.Checked ? RightToLeft.Yes : RightToLeft.No);
			NestedGridNode node = nestedGrid.Rows.Items[0] as NestedGridNode;
		}

		/// <summary>
		/// Adds the node's depth within its own grid to its holder's overall depth plus one,
		/// following holders outward. For a category row at depth 0 the result is 0; for a product
		/// row at depth 0 whose holder is a category it is 0+0+1 = 1; for a sale row it is 2. A
		/// null node yields -1.
		/// </summary>
		private int GetOverallDepth(NodeBase node)
		{
			if (node != null) 
			{
				int d = node.Depth;
				INestedRoot root = node.Owner as INestedRoot;
				if (root != null)
				{
					NodeBase holder = root.Holder as NodeBase;
					d += GetOverallDepth(holder)+1;
				}
				return d;
			}
			return -1;
		}

		private bool NodeHasChildren(NodeBase root, NodeBase node)
		{
			// At depth 2 the next request is level 3, which GetData answers with null, so
			// sale-detail rows never show an expander.
			int depth = GetOverallDepth(node);
			// Only Beverages, Condiments and Confections have a product table, so only those three
			// category rows show an expander. Every product row has sale details, because level 2
			// ignores the index.
			object[] vals = data.GetData(node.Index, depth+1);
			return vals != null;
		}

		private bool nestedGrid_VirtualMode_HasChildren(object sender, NodeBase node)
		{
			return NodeHasChildren(sender as NodeBase, node);
		}

		/// <summary>
		/// Returns how many rows the sender's grid holds; a null sender has depth -1 and gets the 8
		/// category rows.
		/// </summary>
		private int nestedGrid_VirtualMode_GetCount(NodeBase sender)
		{
			int depth = GetOverallDepth(sender);
			if (depth == -1)
			{
				return data.GetData().Length;
			}

			INestedRoot nestedRoot = sender as INestedRoot;
			// For a nested root, the row that owns it supplies the index; for example, holder
			// "Condiments" at index 1 selects productsData1, giving 4.
			NodeBase holder = (nestedRoot != null) ? nestedRoot.Holder as NodeBase : sender;
			
			string[][] rows = data.GetData(holder.Index, depth+1);
			return (rows != null) ? rows.Length : 0;
		}

		private object nestedGrid_VirtualMode_GetNodeCellValue(object sender, NodeBase node, int index) 
		{
			// Depth 0 reads the category table directly; deeper nodes use their holder row's index
			// to pick the table for that depth.
			int depth = GetOverallDepth(node);
			if (depth == 0) 
			{
				string[] rootData = data.GetData()[node.Index];
				return rootData[index];
			}
			else if (depth > 0) 
			{
				INestedRoot nestedRoot = node.Owner as INestedRoot;
				NodeBase holder = nestedRoot.Holder as NodeBase;
				string[][] rows = data.GetData(holder.Index, depth);
				if (rows != null) 
				{
					// For example, a product node at index 2 under "Confections" with index 0
					// reads productsData2[2][0], "Outback Lager".
					return rows[node.Index][index];
				}
			}
			return null;
		}

		/// <summary>
		/// The static list is shared by every node in every grid. Every product's nested grid shows
		/// the same sale rows, so checking order "10285" under one product marks it under all of
		/// them.
		/// </summary>
		public class CheckedVirtualNestedGridNode : VirtualNestedGridNode
		{
			static System.Collections.ArrayList checkedNodes = new System.Collections.ArrayList();
			private bool initialState = true;

			public CheckedVirtualNestedGridNode(NodeBase parent) : base(parent)
			{
			}

			public override bool Checked
			{
				get
				{
					// Only the first read loads this node's state from the shared list; after that
					// the node's own state is returned.
					if (initialState)
					{
						SetState(NodeState.Checked, checkedNodes.Contains(GetCellValue(0)));
						initialState = false;
					}
					return base.Checked;
				}
				set 
				{
					base.Checked = value;
					if (base.Checked)
						checkedNodes.Add(GetCellValue(0));
					else
						checkedNodes.Remove(GetCellValue(0));
				}
			}
			/// <summary>
			/// Removes this row's key from the list, so a node created later for the same value
			/// starts unchecked.
			/// </summary>
			public override void Dispose()
			{
				checkedNodes.Remove(GetCellValue(0));
				base.Dispose();
			}
		}

		private NodeBase nestedGrid_VirtualMode_InitNewNode(object sender, NodeBase parent, int index) 
		{
			// Every virtual node, at any level, is created as the checked node type.
			return new CheckedVirtualNestedGridNode(parent);
		}

		private void expandAllBtn_Click(object sender, System.EventArgs e)
		{
			nestedGrid.Rows.ExpandAll();
		}

		private void collapseAllBtn_Click(object sender, System.EventArgs e)
		{
			nestedGrid.Rows.CollapseAll();
		}

		/// <summary>
		/// Orders string[] rows by one column. The column's position in its owner's items gives the
		/// array index; for example, a descending sort on "Supplier" gives colIndex 1 and sortFlag
		/// -1.
		/// </summary>
		internal class CellsComparer : IComparer
		{
			JalveVex.Windows.Forms.Grids.Column sortCol;
			int colIndex = -1;
			int sortFlag = 1;

			internal CellsComparer(JalveVex.Windows.Forms.Grids.Column sortCol, SortOrder sortOrder)
			{
				colIndex = sortCol.Owner.Items.IndexOf(sortCol);
				sortFlag = (sortOrder == SortOrder.Ascending) ? 1 : -1;
				this.sortCol = sortCol;
			}

			public int Compare(object x, object y)
			{
				string xs = (x as string[])[colIndex];
				string ys = (y as string[])[colIndex];
				// Multiplying by -1 reverses the string comparison for descending order.
				return xs.CompareTo(ys) * sortFlag;
			}
		}

		private void nestedGrid_ColumnSortOrderChanging(object sender, JalveVex.Windows.Forms.Grids.Column column, SortOrder value, ref bool sorted)
		{
			FlyGrid grid = sender as FlyGrid;
			object[] rootData = null;
			// The collection that owns the clicked column decides the table: the top level sorts
			// categories, the first nested level sorts the active grid's product table, and any
			// other level sorts the sale-detail table.
			if (column.Owner == grid.Columns)
			{
				// The index is ignored at level 0.
				rootData = data.GetData(0, 0);
			}
			else if (column.Owner == grid.Columns.NestedColumns)
			{
				// The product table of the category whose nested grid was clicked is sorted.
				INestedRoot nestedRoot = grid.ActivePort.Rows.RootNode as INestedRoot;
				rootData = data.GetData((nestedRoot.Holder as NodeBase).Index, 1);
			}
			else
			{
				INestedRoot nestedRoot = grid.ActivePort.Rows.RootNode as INestedRoot;
				NodeBase holder = nestedRoot.Holder as NodeBase;
				// Sale details are one shared array, so sorting it reorders the rows under every
				// product.
				rootData = data.GetData(holder.Index, 2);
			}
			// A category without products yields null, and sorted is then left unchanged.
			if (rootData != null) 
			{
				Array.Sort(rootData, new CellsComparer(column, value));
				sorted = true;
			}
		}

		/// <summary>
		/// Level 0 holds the categories, level 1 holds one product table for each of three
		/// categories, and level 2 holds a single sale-detail table.
		/// </summary>
		internal class Data
		{
			string[] productCategories = {"CategoryName", "Description"};
			string[] products = {"Product Name", "Supplier", "Quantity Per Unit"};
			string[] saleDetails = {"Order ID", "Unit Price", "Quantity", "Discount" };
			
			string[][] productCategoriesData = 
				{	new string[] {"Beverages", "Soft drinks, coffees, teas, beers, and ales"},
					new string[] {"Condiments", "Sweet and savory sauces, relishes, spreads, and seasonings"},
					new string[] {"Confections", "Desserts, candies, and sweet breads"},
					new string[] {"Dairy Products", "Cheeses"},
					new string[] {"Grains/Cereals", "Breads, crackers, pasta, and cereal"},
					new string[] {"Meat/Poultry", "Prepared meats"},
					new string[] {"Produce", "Dried fruit and bean curd"},
					new string[] {"Seafood", "Seaweed and fish"}};
			string[][] productsData0 = 
				{	new string[] { "Chai", "Exotic Liquids", "10 boxes x 20 bags"},
					new string[] { "Chang", "Exotic Liquids", "24 - 12 oz bottles"},
					new string[] { "Guaraná Fantástica", "Refrescos Americanas LTDA", "12 - 355 ml cans"}
				};
			string[][] productsData1 =
				{	new string[] { "Sasquatch Ale", "Bigfoot Breweries", "24 - 12 oz bottles" },
					new string[] { "Steeleye Stout", "Bigfoot Breweries", "24 - 12 oz bottles" },
					new string[] { "Côte de Blaye", "Aux joyeux ecclésiastiques", "12 - 75 cl bottles" },
					new string[] { "Chartreuse verte", "Aux joyeux ecclésiastiques", "750 cc per bottle"}
				};
			string[][] productsData2 =
				{	new string[] { "Ipoh Coffee", "Leka Trading", "16 - 500 g tins" },
					new string[] { "Laughing Lumberjack Lager", "Bigfoot Breweries", "24 - 12 oz bottles" },
					new string[] { "Outback Lager", "Pavlova, Ltd.", "24 - 355 ml bottles" },
					new string[] { "Rhönbräu Klosterbier", "Plutzer Lebensmittelgroßmärkte AG", "24 - 0.5 l bottles" },
					new string[] { "Lakkalikööri", "Karkki Oy", "500 ml"}
				};
			string[][] saleDetailsData = 
				{	new string[] {"10285", "$14.40", "45", "20.00%"},
					new string[] {"10294", "$14.40", "18", "0.00%"},
					new string[] {"10317", "$14.40", "20", "0.00%"},
					new string[] {"10348", "$14.40", "15", "15.00%"},
					new string[] {"10354", "$14.40", "12", "0.00%"},
					new string[] {"10370", "$14.40", "15", "15.00%"},
					new string[] {"10406", "$14.40", "10", "0.00%"},
					new string[] {"10413", "$14.40", "24", "0.00%"},
					new string[] {"10477", "$14.40", "15", "0.00%"},
					new string[] {"10522", "$18.00", "40", "20.00%"},
					new string[] {"10526", "$18.00", "8", "15.00%"}
				};

			/// <summary>
			/// Returns null for any level beyond 2.
			/// </summary>
			internal string[] GetColumns(int level)
			{
				switch(level) 
				{
					case 0: return productCategories;
					case 1: return products;
					case 2: return saleDetails;
					default: return null;
				}
			}

			internal string[][] GetData()
			{
				return productCategoriesData;
			}

			/// <summary>
			/// Levels 0 and 2 ignore index, while level 1 uses it to index productCategoriesData.
			/// For example, index 3 ("Dairy Products") gives null. Any other level also returns
			/// null.
			/// </summary>
			internal string[][] GetData(int index, int level)
			{
				switch(level)
				{
					case 0: return this.productCategoriesData;
					case 1: 
					{
						// The product table goes with the category row, wherever sorting has
						// moved that row.
						switch (productCategoriesData[index][0]) 
						{
							case "Beverages": return this.productsData0;
							case "Condiments": return this.productsData1;
							case "Confections": return this.productsData2;
						}
						return null;
					}
					case 2: return this.saleDetailsData;
				}
				return null;
			}
		}
	}
}
