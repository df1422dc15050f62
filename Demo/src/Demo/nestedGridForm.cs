/*
 * Builds a demo form that shows a three-level nested grid filled from fixed tables: categories,
 * then products under the first category, then sale details under the first product. The
 * constructor runs InitializeComponent and then FillNestedGridsGrid, which adds the nodes and one
 * column set per level between BeginInit and EndInit. The buttons and check boxes move the
 * selected node among its siblings, switch right-to-left layout, and switch the column fit mode on
 * every level. Dragging a row moves its node, and Alt-clicking a header edits that column's
 * caption. Further helpers count nodes, search cell text and walk the grid port by port.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms;
using JalveVex.Collections;


namespace Demo
{
	/// <summary>
	/// Summary description for nestedGridForm.
	/// </summary>
	public class nestedGridForm : System.Windows.Forms.Form
	{
			/// <summary>
			/// Holds the column titles and row values for three levels, numbered 0 to 2. Each row
			/// in a level has as many strings as that level has titles: 2 for categories, 3 for
			/// products and 4 for sale details.
			/// </summary>
			internal class Data
			{
				/// <summary>
				/// Picks the title array by level, 0 for categories, 1 for products and 2 for sale
				/// details. Any other level returns null.
				/// </summary>
				internal string[] GetColumns(int level)
				{
					switch(level)
					{
						case 0:
							return productCategories;
						case 1:
							return products;
						case 2:
							return saleDetails;
					}
					return null;
				}

				/// <summary>
				/// Uses the same level numbers as GetColumns, so the rows for level n line up with
				/// the titles for level n. Any other level returns null.
				/// </summary>
				internal string[][] GetData(int level)
				{
					switch(level)
					{
						case 0:
							return productCategoriesData;
						case 1:
							return productsData;
						case 2:
							return saleDetailsData;
					}
					return null;
				}

				string[] productCategories = new string[]{"CategoryName", "Description"};
				string[] products = new string[]{"Product Name", "Supplier", "Quantity Per Unit"};
				string[] saleDetails = new string[]{"Order ID", "Unit Price", "Quantity", "Discount"};

				/// <summary>
				/// Eight category rows. FillNestedGridsGrid hangs children only under the first
				/// one.
				/// </summary>
				string[][] productCategoriesData = new string[][]
					{
						new string[]{"Beverages", "Soft drinks, coffees, teas, beers, and ales"},
						new string[]{"Condiments", "Sweet and savory sauces, relishes, spreads, and seasonings"},
						new string[]{"Confections", "Desserts, candies, and sweet breads"},
						new string[]{"Dairy Products", "Cheeses"},
						new string[]{"Grains/Cereals", "Breads, crackers, pasta, and cereal"},
						new string[]{"Meat/Poultry", "Prepared meats"},
						new string[]{"Produce", "Dried fruit and bean curd"},
						new string[]{"Seafood", "Seaweed and fish"},
					};

				/// <summary>
				/// FillNestedGridsGrid adds these rows under the first category row only.
				/// </summary>
				string[][] productsData = new string[][]
				{
					new string[]{"Chai", "Exotic Liquids", "10 boxes x 20 bags"},
					new string[]{"Chang", "Exotic Liquids", "24 - 12 oz bottles"},
					new string[]{"Guaraná Fantástica", "Refrescos Americanas LTDA", "12 - 355 ml cans"},
					new string[]{"Sasquatch Ale", "Bigfoot Breweries", "24 - 12 oz bottles"},
					new string[]{"Steeleye Stout", "Bigfoot Breweries", "24 - 12 oz bottles"},
					new string[]{"Côte de Blaye", "Aux joyeux ecclésiastiques", "12 - 75 cl bottles"},
					new string[]{"Chartreuse verte", "Aux joyeux ecclésiastiques", "750 cc per bottle"},
					new string[]{"Ipoh Coffee", "Leka Trading", "16 - 500 g tins"},
					new string[]{"Laughing Lumberjack Lager", "Bigfoot Breweries", "24 - 12 oz bottles"},
					new string[]{"Outback Lager", "Pavlova, Ltd.", "24 - 355 ml bottles"},
					new string[]{"Rhönbräu Klosterbier", "Plutzer Lebensmittelgroßmärkte AG", "24 - 0.5 l bottles"},
					new string[]{"Lakkalikööri", "Karkki Oy", "500 ml"}
				};

				/// <summary>
				/// FillNestedGridsGrid adds these rows under the first product row only.
				/// </summary>
				string[][] saleDetailsData = new string[][]
				{
					new string[]{"10285", "$14.40", "45", "20.00%"},
					new string[]{"10294", "$14.40", "18", "0.00%"},
					new string[]{"10317", "$14.40", "20", "0.00%"},
					new string[]{"10348", "$14.40", "15", "15.00%"},
					new string[]{"10354", "$14.40", "12", "0.00%"},
					new string[]{"10370", "$14.40", "15", "15.00%"},
					new string[]{"10406", "$14.40", "10", "0.00%"},
					new string[]{"10413", "$14.40", "24", "0.00%"},
					new string[]{"10477", "$14.40", "15", "0.00%"},
					new string[]{"10522", "$18.00", "40", "20.00%"},
					new string[]{"10526", "$18.00", "8", "15.00%"},
				};

			}

		private JalveVex.Windows.Forms.FlyGrid nestedGrid;
		private System.Windows.Forms.CheckBox rightToLeftChkBox;
		private System.Windows.Forms.Button moveUpBtn;
		private System.Windows.Forms.Button moveDownBtn;
		private System.Windows.Forms.CheckBox fittoWidthChkBox;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// InitializeComponent must run first, because it creates nestedGrid, which
		/// FillNestedGridsGrid then configures and fills.
		/// </summary>
		public nestedGridForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			FillNestedGridsGrid();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.nestedGrid = new JalveVex.Windows.Forms.FlyGrid();
			this.rightToLeftChkBox = new System.Windows.Forms.CheckBox();
			this.moveUpBtn = new System.Windows.Forms.Button();
			this.moveDownBtn = new System.Windows.Forms.Button();
			this.fittoWidthChkBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.nestedGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// nestedGrid
			// 
			this.nestedGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.nestedGrid.BackColor = System.Drawing.SystemColors.Info;
			this.nestedGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.nestedGrid.Location = new System.Drawing.Point(8, 8);
			this.nestedGrid.Name = "nestedGrid";
			this.nestedGrid.Opacity = 1D;
			this.nestedGrid.Rows.DefaultRowHeight = 20;
			this.nestedGrid.Size = new System.Drawing.Size(768, 304);
			this.nestedGrid.TabIndex = 41;
			this.nestedGrid.NodeFocusChange += new NodeHandler(this.nestedGrid_NodeFocusChange);

			// 
			// rightToLeftChkBox
			// 
			this.rightToLeftChkBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.rightToLeftChkBox.Location = new System.Drawing.Point(16, 320);
			this.rightToLeftChkBox.Name = "rightToLeftChkBox";
			this.rightToLeftChkBox.Size = new System.Drawing.Size(144, 24);
			this.rightToLeftChkBox.TabIndex = 42;
			this.rightToLeftChkBox.Text = "&RightToLeft";
			this.rightToLeftChkBox.CheckedChanged += new System.EventHandler(this.rightToLeftChkBox_CheckedChanged);
			// 
			// moveUpBtn
			// 
			this.moveUpBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.moveUpBtn.BackColor = System.Drawing.SystemColors.Info;
			this.moveUpBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.moveUpBtn.Location = new System.Drawing.Point(528, 320);
			this.moveUpBtn.Name = "moveUpBtn";
			this.moveUpBtn.Size = new System.Drawing.Size(120, 24);
			this.moveUpBtn.TabIndex = 43;
			this.moveUpBtn.Text = "MoveUp";
			this.moveUpBtn.Click += new System.EventHandler(this.moveUpBtn_Click);
			// 
			// moveDownBtn
			// 
			this.moveDownBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.moveDownBtn.BackColor = System.Drawing.SystemColors.Info;
			this.moveDownBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.moveDownBtn.Location = new System.Drawing.Point(656, 320);
			this.moveDownBtn.Name = "moveDownBtn";
			this.moveDownBtn.Size = new System.Drawing.Size(120, 24);
			this.moveDownBtn.TabIndex = 44;
			this.moveDownBtn.Text = "MoveDown";
			this.moveDownBtn.Click += new System.EventHandler(this.moveDownBtn_Click);
			// 
			// fittoWidthChkBox
			// 
			this.fittoWidthChkBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.fittoWidthChkBox.Appearance = System.Windows.Forms.Appearance.Button;
			this.fittoWidthChkBox.BackColor = System.Drawing.SystemColors.Info;
			this.fittoWidthChkBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.fittoWidthChkBox.Location = new System.Drawing.Point(336, 320);
			this.fittoWidthChkBox.Name = "fittoWidthChkBox";
			this.fittoWidthChkBox.Size = new System.Drawing.Size(184, 24);
			this.fittoWidthChkBox.TabIndex = 45;
			this.fittoWidthChkBox.Text = "Fit Columns to Width";
			this.fittoWidthChkBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.fittoWidthChkBox.CheckedChanged += new System.EventHandler(this.fittoWidthChkBox_CheckedChanged);
			// 
			// nestedGridForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(784, 348);
			this.Controls.Add(this.fittoWidthChkBox);
			this.Controls.Add(this.moveDownBtn);
			this.Controls.Add(this.moveUpBtn);
			this.Controls.Add(this.rightToLeftChkBox);
			this.Controls.Add(this.nestedGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "nestedGridForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.nestedGrid)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Adds eight plain nodes with the values "Nested0","0","Last" through
		/// "Nested7","7","Last".
		/// </summary>
		private void AddItemsTo(NodeCollection nodes)
		{
			for(int i = 0; i < 8; i++)
				nodes.Add(new JalveVex.Windows.Forms.Data.Node(new string[]{ "Nested" + i, i.ToString(), "Last"}));
		}

		/// <summary>
		/// Wraps each row in a NestedGridNode whose Value is that row's string array, then adds
		/// them all in one AddRange call. An empty table adds nothing.
		/// </summary>
		private void AddNestedTo(NodeBase node, string[][] data)
		{
			var nestedNodes = new NestedGridNode[data.Length];
			for(int i = 0; i < data.Length; i++)
			{
				nestedNodes[i] = new NestedGridNode();
				nestedNodes[i].Value = data[i];
			}
			node.Items.AddRange(nestedNodes);
		}

		/// <summary>
		/// Only the first column of a level that has children becomes a HierachyColumn, shaded
		/// Lavender. The deepest level passes noNesting as true, so all of its columns are plain.
		/// </summary>
		private void InitColumns(Columns columns, string[] colTitles, bool noNesting)
		{
			//show columns in the order they are added and do not show column header by default
			columns.Options |= ColumnsOptions.ShowCaptions;

			for(int i = 0; i < colTitles.Length; i++)
			{
				string s = colTitles[i];
				Column col =  i == 0  && !noNesting ? new HierachyColumn(s) : new Column(s);
				if(col is HierachyColumn)
					col.CellBackColor = Color.Lavender;
				col.FitMode = ColumnFitMode.Smart; //set MinimumWidth to current width and restrict column resizing to greater than MinimumWidth
				columns.Items.Add(col);
			}
		}

		/// <summary>
		/// The row tree and the column tree are built separately. Level n of the rows is shown with
		/// the columns set up at level n of Columns/NestedColumns.
		/// </summary>
		private void FillNestedGridsGrid()
		{
			nestedGrid.BeginInit();
			try
			{
				//some style settings for grid
				nestedGrid.BackColor = System.Drawing.SystemColors.Window;
				nestedGrid.Style = GridStyle.DataGridView;
				nestedGrid.Options |= GridOptions.MultiColumnSortable;
				nestedGrid.Rows.Options |= RowsOptions.AllowResizing | RowsOptions.PaintLeave | RowsOptions.LeaveGridFocusedCell ;
				nestedGrid.Rows.RowSizing = RowSizing.ResizeAll;

				//clear all items in grids
				nestedGrid.Columns.Items.Clear();
				// Both collections are emptied so that the grid holds only the nodes and columns
				// added below.
				nestedGrid.Rows.Items.Clear();

				//create first level of data in Nested grid
				var data = new Data();
				// The root gets the eight categories. Rows.Items[0] is the first category, and
				// Items[0].Items[0] is its first product.
				AddNestedTo(nestedGrid.Rows.RootNode, data.GetData(0));

				//create second level of data in Nested grid
				AddNestedTo(nestedGrid.Rows.Items[0], data.GetData(1));

				//create third level of data in Nested grid
				AddNestedTo(nestedGrid.Rows.Items[0].Items[0], data.GetData(2));

				/// create columns for Nested grid
				Columns cols = nestedGrid.Columns;
				InitColumns(cols, data.GetColumns(0), false);
				// Each Columns object exposes NestedColumns for the next level down, which gives
				// three column levels to match the three data levels.
				cols = cols.NestedColumns;
				InitColumns(cols, data.GetColumns(1), false);
				cols = cols.NestedColumns;
				InitColumns(cols, data.GetColumns(2), true);


				nestedGrid.ItemDragDrop += new JalveVex.Windows.Forms.FlyGrid.ItemDragDropHandler(nestedGrid_ItemDragDrop);
			}
			finally
			{
				// In the finally block, EndInit runs even if building the grid throws, so the grid
				// does not stay in init mode.
				nestedGrid.EndInit();
			}
			nestedGrid.MouseDown += new MouseEventHandler(this.nestedGrid_MouseDown);
		}

		/// <summary>
		/// Only the RightToLeft property changes here. The variable read on the next line is not
		/// used afterwards.
		/// </summary>
		private void rightToLeftChkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			//change RightToLeft mode and return scrolling state to default value
			nestedGrid.RightToLeft = rightToLeftChkBox.Checked ? System.Windows.Forms.RightToLeft.Yes : RightToLeft.No;
			NestedGridNode item = nestedGrid.Rows.Items[0] as NestedGridNode;
		}

		/// <summary>
		/// Rows are resolved in the port that raised the event, so both row numbers refer to that
		/// port's rows. The source node is removed first and then put back relative to the target's
		/// parent.
		/// </summary>
		private void nestedGrid_ItemDragDrop(object sender, Point pt, int sourceRow, int targetRow)
		{
			FlyGridViewPort port = sender as FlyGridViewPort;
			NodeBase sourceNode = port.Rows.GetNodeFromRow(sourceRow);
			NodeBase targetNode = port.Rows.GetNodeFromRow(targetRow);

			if(targetNode != null && sourceNode != null && targetNode != sourceNode)
			{
				sourceNode.Remove();
				// When dragging upward, the source is inserted at the target's position. When
				// dragging downward, it is also inserted there, unless the target is the port's
				// last row, in which case it is appended to the target's parent.
				if(sourceRow > targetRow)
				{
					targetNode.Parent.Items.Insert(targetNode.Index, sourceNode); //insert
				}
				else
				{
					if(targetRow < port.RowCount - 1)
						targetNode.Parent.Items.Insert(targetNode.Index, sourceNode); //insert
					else
						targetNode.Parent.Items.Add(sourceNode); //add
				}
			}
		}

		/// <summary>
		/// Decrementing Index moves the node one place earlier among its siblings. A node already
		/// at index 0 stays where it is.
		/// </summary>
		private void moveUpBtn_Click(object sender, System.EventArgs e)
		{
			NodeBase node = nestedGrid.Selected;
			if(node != null)
			{
				if(node.Index > 0)
				{
					node.Index --;
					ValidateMoveButtons(node);
				}
			}
		}

		/// <summary>
		/// Enables the buttons from the node's position. For example, index 0 of 3 siblings
		/// disables MoveUp and enables MoveDown, and index 2 disables MoveDown.
		/// </summary>
		private void ValidateMoveButtons(NodeBase node)
		{
			if(node != null)
			{
				moveUpBtn.Enabled = node.Index > 0;
				moveDownBtn.Enabled = node.Parent != null && node.Index < node.Parent.Count - 1;
			}
		}

		/// <summary>
		/// Parent.Count - 1 is the last sibling index, so the last node is not moved.
		/// </summary>
		private void moveDownBtn_Click(object sender, System.EventArgs e)
		{
			NodeBase node = nestedGrid.Selected;
			if(node != null)
			{
				if(node.Index < node.Parent.Count - 1)
				{
					node.Index ++;
					ValidateMoveButtons(node);
				}
			}
		}

		/// <summary>
		/// Sets the mode on every column of this level and then recurses into NestedColumns. The
		/// recursion stops at a level that has no columns or no nested columns.
		/// </summary>
		private void SetFitModeToColumns(Columns cols, ColumnFitMode fitMode)
		{
			if(cols.Items.Count > 0)
			{
				foreach(Column c in cols.Items)
					c.FitMode = fitMode;
				// Diffusion also switches on AutosizeAllColumns for this level. Any other mode
				// clears that option again.
				if(fitMode == ColumnFitMode.Diffusion)
					cols.Options |= ColumnsOptions.AutosizeAllColumns;
				else
					cols.Options &= ~ColumnsOptions.AutosizeAllColumns;
				if(cols.HasNestedColumns())
				{
					SetFitModeToColumns(cols.NestedColumns, fitMode);
				}
			}
		}

		/// <summary>
		/// A checked box applies Diffusion, which also turns on AutosizeAllColumns at each level.
		/// </summary>
		private void fittoWidthChkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// A checked box applies Diffusion to every column level, and an unchecked box applies
			// Fixed.
			SetFitModeToColumns(nestedGrid.Columns, fittoWidthChkBox.Checked ? ColumnFitMode.Diffusion : ColumnFitMode.Fixed);
		}

		/// <summary>
		/// The buttons are refreshed only for the node that gains focus, not for the one losing it.
		/// </summary>
		private void nestedGrid_NodeFocusChange(object sender, NodeBase node)
		{
			if(node.Focused)
			{
				ValidateMoveButtons(node);
			}
		}

		private void nestedGrid_MouseDown(object sender, MouseEventArgs e)
		{
			// The equality test requires Alt alone, so Alt together with Shift or Ctrl does not
			// start a caption edit.
			if(ModifierKeys == Keys.Alt)
			{
				HitTestInfo ht = nestedGrid.GetHitTestInfoAt(e.X, e.Y);
				if(ht.HitTest == HitTest.Header)
				{
					// ht.Col indexes the visible columns of the port that was hit, so the caption
					// edited belongs to that port's level.
					Column col = ht.port.Columns.VisibleColumns[ht.Col];
					col.EditCaption(ht.port); //perform inplace edit for column caption
				}
			}
		}

		/// <summary>
		/// Carries the search text in and the match out. FoundNode stays null and FoundCell stays 0
		/// until Find sets them.
		/// </summary>
		internal class SearchData
		{
			public readonly string SearchText;
			public NodeBase FoundNode;
			public int FoundCell;
			public SearchData(string searchText)
			{
				SearchText = searchText;
			}
		}


		/// <summary>
		/// Joins values with the separator, and a null item adds nothing. For example, {"a", 1,
		/// null} with ", " gives "a, 1, ". A null or empty array gives an empty string.
		/// </summary>
		private static string Concat(object[] vals, string sep)
		{
			string s = string.Empty;
			if(vals != null && vals.Length > 0)
			{
				for(int i = 0; i < vals.Length; i++)
				{
					if(i > 0)
						s += sep;
					s += vals[i];
				}
			}
			return s;
		}

		/// <summary>
		/// Counts the nodes reached from GetFirst by following GetNext until it returns null. The
		/// order and extent of the walk come from INodeNavigation.
		/// </summary>
		private int EnumerateNodesUsingNodeNavigation(NodeBase node)
		{
			int n = 0;
			for(INodeNavigation nav = node.GetFirst(); nav != null; nav = nav.GetNext())
				n++;
			return n;
		}

		/// <summary>
		/// Counts the descendants but not the node itself. With the data from FillNestedGridsGrid,
		/// the root gives 8 + 12 + 11 = 31.
		/// </summary>
		private int EnumerateNodes(NodeBase node)
		{
			int n = 0;
			if(node.HasChildren)
			{
				if(node.Items != null)
					foreach(NodeBase child in node.Items)
					{
						n++;
						n += EnumerateNodes(child);
					}
			}
			return n;
		}

		/// <summary>
		/// Searches depth-first, checking each node's cells before its children, and stops at the
		/// first match. The match is exact and case-sensitive on ToString(). A string[] Value
		/// passes the object[] cast through array covariance.
		/// </summary>
		private bool Find(NodeCollection nodes, SearchData data)
		{
			if(nodes != null)
			{
				foreach(NodeBase n in nodes)
				{
					object[] vals = n.Value as object[];
					if(vals != null)
					{
						for(int i = 0; i < vals.Length; i++)
						{
							object val = vals[i];
							if(val != null && val.ToString().Equals(data.SearchText))
							{
								data.FoundNode = n;
								data.FoundCell = i;
								return true;
							}
						}
					}
					if(n.HasChildren)
					{
						if(Find(n.Items, data))
							return true;
					}
				}
			}
			return  false;
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			int n = EnumerateNodes(nestedGrid.Rows.RootNode);
			int n1 = EnumerateNodesUsingNodeNavigation(nestedGrid.Rows.RootNode);
			// "10348" is the Order ID in the fourth sale-detail row under the first product, so a
			// match selects that node with FoundCell 0.
			SearchData data = new SearchData("10348" );
			if(Find(nestedGrid.Rows.Items, data))
			{
				nestedGrid.Selected = data.FoundNode;
			};
			MessageBox.Show(string.Format("Currently {0} nodes in the {1}", n, nestedGrid.Name));
			MessageBox.Show(string.Format("Currently_1 {0} nodes in the {1}", n1, nestedGrid.Name));
		}

		#region example of grid scanning
		//Example2. to scan Grid
		private void ScanNodes(FlyGrid flyGrid)
		{
			// The walk starts at the grid's active root port with indent 0.
			ScanNodesFromPort(flyGrid.ActiveRootPort, 0);
		}

		/// <summary>
		/// For a NestedGridNode, Expanded is set to true before NestedInternal is read, so that its
		/// nested port is populated. Plain nodes are walked through their Items with the parent
		/// port's columns.
		/// </summary>
		private void ScanNodesFromPort(FlyGridViewPort port, int indent)
		{
			foreach(NodeBase node in port.Rows.Items)
			{
				EnumerateCells(node, port.Columns, indent);
				if(node.HasChildren)
				{
					//for active nodes: first ready active ports
					NestedGridNode activeNode = node as NestedGridNode;
					if(activeNode != null)
					{
						activeNode.Expanded = true; //this will read nested port 
						ScanNodesFromPort(activeNode.NestedInternal, indent + 1);
					}
					else
						ScanNodesFromItems(node.Items, port.Columns, indent + 1);
				}
			}
		}

		/// <summary>
		/// Does the same as ScanNodesFromPort, but for a bare node collection that reuses the
		/// columns handed down.
		/// </summary>
		private void ScanNodesFromItems(NodeCollection nodes, Columns columns, int indent)
		{
			foreach(NodeBase node in nodes)
			{
				EnumerateCells(node, columns, indent);
				if(node.HasChildren)
				{
					NestedGridNode activeNode = node as NestedGridNode;
					if(activeNode != null)
					{
						activeNode.Expanded = true; //this will read nested port 
						ScanNodesFromPort(activeNode.NestedInternal, indent + 1);
					}
					else
						ScanNodesFromItems(node.Items, columns, indent + 1);
				}
			}
		}

		private void EnumerateCells(NodeBase node, Columns cols, int indent)
		{
			foreach(Column col in cols.VisibleColumns)
			{
			}
		}

		/// <summary>
		/// Returns two spaces per level, so indent 3 gives six spaces.
		/// </summary>
		private string GetIndentString(int indent)
		{
			return new string(' ', 2*indent);
		}
		#endregion
	}
}
