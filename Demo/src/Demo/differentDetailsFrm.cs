/*
 * Builds a small in-memory DataSet of customers, orders and shipment details, binds the customers
 * to a FlyGrid, and shows one related child table as nested rows under each customer. The DataSet
 * is built lazily by the Data property the first time it is read. On Load, InitFlyGrid sets the
 * grid options, builds the top-level and nested columns through InitColumns, and binds the rows to
 * "Customers", all between BeginInit and EndInit. The two radio buttons choose which relation
 * feeds the nested level; each change rebuilds only the nested columns, points NestedDataMember at
 * the chosen relation and expands every row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms;

namespace Demo
{
	public class differentDetailsFrm : System.Windows.Forms.Form
	{
		private JalveVex.Windows.Forms.FlyGrid dataGrid;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton shipDetailsBtn;
		private System.Windows.Forms.RadioButton ordersBtn;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Cached DataSet; stays null until Data is first read, then holds the one instance used by
		/// every later call.
		/// </summary>
		DataSet ds = null;

		public differentDetailsFrm()
		{
			InitializeComponent();
		}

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

		private void InitializeComponent()
		{
			this.dataGrid = new JalveVex.Windows.Forms.FlyGrid();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.shipDetailsBtn = new System.Windows.Forms.RadioButton();
			this.ordersBtn = new System.Windows.Forms.RadioButton();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGrid
			//
			this.dataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.dataGrid.BackColor = System.Drawing.SystemColors.Info;
			this.dataGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.dataGrid.Location = new System.Drawing.Point(8, 8);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Opacity = 1;
			this.dataGrid.Options = (JalveVex.Windows.Forms.Grids.GridOptions)24391;
			this.dataGrid.Rows.DefaultRowHeight = 21;
			this.dataGrid.Rows.Options = (JalveVex.Windows.Forms.Data.RowsOptions)30;
			this.dataGrid.Size = new System.Drawing.Size(504, 248);
			this.dataGrid.TabIndex = 19;
			// 
			// groupBox1
			//
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.shipDetailsBtn);
			this.groupBox1.Controls.Add(this.ordersBtn);
			this.groupBox1.Location = new System.Drawing.Point(16, 272);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(488, 48);
			this.groupBox1.TabIndex = 21;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Choose relation";
			// 
			// shipDetailsBtn
			//
			this.shipDetailsBtn.Location = new System.Drawing.Point(160, 24);
			this.shipDetailsBtn.Name = "shipDetailsBtn";
			this.shipDetailsBtn.Size = new System.Drawing.Size(200, 16);
			this.shipDetailsBtn.TabIndex = 22;
			this.shipDetailsBtn.Text = "Shipment Details";
			this.shipDetailsBtn.CheckedChanged += new System.EventHandler(this.shipDetailsBtn_CheckedChanged);
			// 
			// ordersBtn
			//
			this.ordersBtn.Checked = true;
			this.ordersBtn.Location = new System.Drawing.Point(16, 24);
			this.ordersBtn.Name = "ordersBtn";
			this.ordersBtn.Size = new System.Drawing.Size(104, 16);
			this.ordersBtn.TabIndex = 21;
			this.ordersBtn.TabStop = true;
			this.ordersBtn.Text = "Orders";
			this.ordersBtn.CheckedChanged += new System.EventHandler(this.ordersBtn_CheckedChanged);
			// 
			// differentDetailsFrm
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(520, 328);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.dataGrid);
			this.Name = "differentDetailsFrm";
			this.Text = "Form1";
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#region DataSet Creation

		/// <summary>
		/// Each element of values is an object array whose entries match the four columns by
		/// position; LoadDataRow with true accepts the changes, so the rows load as unchanged.
		/// </summary>
		private void AddCustomersTable(DataSet ds)
		{
			object[] values = 
				{
					new object[] {"ALFKI",	"Alfreds Futterkiste",	"Maria Anders",	"030-0076545"},
					new object[] {"ANATR",	"Ana Trujillo Emparedados y helados",	"Ana Trujillo",	"(5) 555-3745"}
				};

			// Add the Customers table.
			DataTable temp;
			// Tables.Add with a name already present in the DataSet throws, so this runs once per
			// DataSet, which GetDataSet guarantees by creating a new one.
			temp = ds.Tables.Add("Customers");
			DataColumn idCol	= new DataColumn("CustomerID",typeof(string));
			// CustomerID is the parent side of both relations, so a duplicate ID in values would
			// break the Unique constraint while loading.
			idCol.Unique		= true;
			DataColumn nameCol	= new DataColumn("CompanyName",typeof(string));
			DataColumn contactCol	= new DataColumn("ContactName",typeof(string));
			DataColumn phoneCol	= new DataColumn("Phone",typeof(string));
			temp.Columns.AddRange(new DataColumn[]{idCol,nameCol,contactCol,phoneCol});
			for (int i=0; i<values.Length; i++)
			{
				object[] row = values[i] as object[];
				temp.LoadDataRow(row, true);
			}
		}

		private void AddOrdersTable(DataSet ds)
		{
			// Positions are OrderID, CustomerID, Employee, Freight; each CustomerID here matches a
			// Customers row, so every order has a parent.
			object[] values = 
				{
					new object[] {10248,	"ALFKI", "Davolio, Nancy",		32.38},
					new object[] {10249,	"ALFKI",	"Suyama, Michael",	11.61},

					new object[] {10250,	"ANATR",	"Leverling, Janet",			65.83},
					new object[] {10251,	"ANATR",	"Peacock, Margaret",		41.34},
					new object[] {10252,	"ALFKI",		"Buchanan, Steven",	51.30},
					new object[] {10253,	"ANATR",		"Dodsworth, Anne",	58.17},
				};
			// Add the Orders table.
			DataTable temp;
			temp = ds.Tables.Add("Orders");

			DataColumn idCol	= new DataColumn("OrderID",typeof(int));
			DataColumn cidCol	= new DataColumn("CustomerID",typeof(string));
			DataColumn nameCol	= new DataColumn("Employee",typeof(string));
			// Freight literals are doubles and are converted into this decimal column when loaded;
			// decimal later selects the currency format in InitColumnsFor.
			DataColumn freightCol	= new DataColumn("Freight",typeof(decimal));
			temp.Columns.AddRange(new DataColumn[]{idCol,cidCol,nameCol,freightCol});
			for (int i=0; i<values.Length; i++)
			{
				object[] row = values[i] as object[];
				temp.LoadDataRow(row, true);
			}
		}
		private void AddShipmentTable(DataSet ds)
		{
			// Positions are TrackID, TrackDate, CustomerID, Shipper Company, ShipCity.
			object[] values = 
				{
					new object[] {148,	new DateTime(2006,8,4), "ALFKI", "Speedy Express", "Reims"},
					new object[] {149,	new DateTime(2006,8,5),	"ALFKI",	"United Package", "Lyon"},

					new object[] {150,	new DateTime(2006,8,11), "ANATR",			"Speedy Express", "Bern"},
					new object[] {151,	new DateTime(2006,8,15), "ANATR",		"Federal Shipping", "Rio de Janeiro"},
					new object[] {152,	new DateTime(2006,8,21), "ALFKI",		"Federal Shipping", "Albuquerque"},
					new object[] {153,	new DateTime(2006,8,22), "ANATR",		"United Package", "Seattle"},
					new object[] {154,	new DateTime(2006,8,24), "ALFKI",		"Federal Shipping", "Mexico D.F."},
					new object[] {155,	new DateTime(2006,8,26), "ANATR",		"Speedy Express", "London"},
				};
			// Add the ShipmentDetails table.
			DataTable temp;
			temp = ds.Tables.Add("ShipmentDetails");
			DataColumn idCol	= new DataColumn("TrackID",typeof(int));
			DataColumn dateCol	= new DataColumn("TrackDate",typeof(DateTime));
			DataColumn cidCol	= new DataColumn("CustomerID",typeof(string));
			DataColumn nameCol	= new DataColumn("Shipper Company",typeof(string));
			DataColumn cityCol	= new DataColumn("ShipCity",typeof(string));
			temp.Columns.AddRange(new DataColumn[]{idCol,dateCol,cidCol,nameCol,cityCol});
			for (int i=0; i<values.Length; i++)
			{
				object[] row = values[i] as object[];
				temp.LoadDataRow(row, true);
			}
		}

		private void AddCustomersToShipmentRelation(DataSet ds)
		{
			// The relation names are later looked up as plain strings in InitColumns and
			// ReconnectNestedcolumns, so they must stay identical.
			DataRelation shipmentRelation = new DataRelation(
				"CustomersShipment",
				ds.Tables["Customers"].Columns["CustomerID"],
				ds.Tables["ShipmentDetails"].Columns["CustomerID"]);
			ds.Relations.Add(shipmentRelation);
		}
		private void AddCustomersToOrdersRelation(DataSet ds)
		{
			DataRelation ordersRelation = new DataRelation(
				"CustomersOrders", 
				ds.Tables["Customers"].Columns["CustomerID"],
				ds.Tables["Orders"].Columns["CustomerID"]);
			ds.Relations.Add(ordersRelation);
		}

		// Creates the Customers, Orders and ShipmentDetails DataTable objects and adds them to the DataSet.
		private DataSet GetDataSet()
		{
			// Tables are added before relations because the relation builders fetch tables by name
			// and would get null otherwise.
			DataSet ds = new DataSet("Data");
			AddCustomersTable(ds);
			AddOrdersTable(ds);
			AddShipmentTable(ds);
			AddCustomersToShipmentRelation(ds);
			AddCustomersToOrdersRelation(ds);
			return ds;
		}

		#endregion

		private void Form1_Load(object sender, System.EventArgs e)
		{
			InitFlyGrid();
		}

		// shortcut to data
		internal DataSet Data {
			get {
				if (ds==null) ds = GetDataSet();
				return ds;
			}
		}

		#region Grid Init

		/// <summary>
		/// Rebuilds cols from dataTable. When dataTable is the parent of child_relationName, that
		/// relation's first parent column becomes a HierachyColumn. When it is the child of
		/// parent_relationName, the first child column is skipped because it repeats the parent's
		/// key. For example, Orders under CustomersOrders shows OrderID, Employee and Freight,
		/// without CustomerID.
		/// </summary>
		private void InitColumnsFor(Columns cols, DataTable dataTable, string child_relationName, string parent_relationName)
		{
			DataRelation child_relation = child_relationName!=null ? dataTable.ChildRelations[child_relationName] : null;
			DataColumn child_column = child_relation != null ? child_relation.ParentColumns[0] : null;

			DataRelation parent_relation = parent_relationName!=null ? dataTable.ParentRelations[parent_relationName] : null;
			DataColumn parent_column = parent_relation != null ? parent_relation.ChildColumns[0] : null;

			// Clearing first makes repeated calls replace the columns instead of appending
			// duplicates.
			cols.Items.Clear();
			for (int j=0; j<dataTable.Columns.Count; j++)
			{
				if (dataTable.Columns[j]==parent_column) continue;
				string colName=dataTable.Columns[j].ColumnName;
				Type dataType=dataTable.Columns[j].DataType;
				Column col;
				if (dataTable.Columns[j]==child_column)
					col = new HierachyColumn(colName);
				else if (dataType==typeof(int))
				{
					// Ints use the general "G" format; the decimal branch below differs only in
					// using the currency "C" format.
					col = new NumberColumn(colName);
					((NumberColumn)col).FormatString="G";
					((NumberColumn)col).NumberType=System.Type.GetTypeCode(dataType);
					col.TextAlign=ContentAlignment.MiddleRight;
				}
				else if (dataType==typeof(decimal))
				{
					col = new NumberColumn(colName);
					((NumberColumn)col).FormatString="C";
					((NumberColumn)col).NumberType=System.Type.GetTypeCode(dataType);
					col.TextAlign=ContentAlignment.MiddleRight;
				}
				else if (dataType==typeof(DateTime))
					col = new DateTimeColumn(colName);
				else
					col = new Column(colName);
				col.FitMode = ColumnFitMode.Fit;
				cols.Items.Add(col);
			}
		}

		private void InitColumns(FlyGrid flyGrid)
		{
			// ordersBtn starts checked, so the first load nests the orders.
			string relation = ordersBtn.Checked ? "CustomersOrders" : "CustomersShipment";
			DataTable dataTable = Data.Tables["Customers"];
			Columns cols = flyGrid.Columns;
			InitColumnsFor(cols, dataTable, relation, null);
			// NestedColumns describe the child level shown under each customer row.
			cols = cols.NestedColumns;
			dataTable = ordersBtn.Checked ? Data.Tables["Orders"] : Data.Tables["ShipmentDetails"];
			InitColumnsFor(cols, dataTable, null, relation);

			//It's important to set nested datamember after all columns are added
			cols.NestedDataMember = relation;
		}

		/// <summary>
		/// Repeats the nested half of InitColumns outside BeginInit/EndInit. Top-level columns are
		/// kept, since CustomerID is the parent column of both relations.
		/// </summary>
		private void ReconnectNestedcolumns(Columns cols)
		{
			string relationName = ordersBtn.Checked ? "CustomersOrders" : "CustomersShipment";
			DataTable dataTable = ordersBtn.Checked ? Data.Tables["Orders"] : Data.Tables["ShipmentDetails"];
			InitColumnsFor(cols, dataTable, null, relationName);
			// As in InitColumns, the nested data member is set after the columns are rebuilt.
			cols.NestedDataMember = relationName;
			// Expanding all rows makes the child rows of the newly chosen relation visible right
			// away.
			cols.GetOwner().Rows.ExpandAll();
		}

		private void InitFlyGrid()
		{
			// _always_ do BeginInit/EndInit, with columns init in between
			dataGrid.BeginInit();
			try
			{
				// Headers are switched on, row editing is switched off, and the listed
				// navigation-bar buttons are removed.
				dataGrid.Options |= GridOptions.ShowColumnHeaders;
				
				dataGrid.Rows.Options &= ~RowsOptions.CanEditRows;
				
				dataGrid.NavigationBarButtons &= ~(
					JalveVex.Windows.Forms.NavBarButton.Left2NavEnabled | 
					JalveVex.Windows.Forms.NavBarButton.LeftLevelNavEnabled | 
					JalveVex.Windows.Forms.NavBarButton.LeftDownLevelNavEnabled |
					JalveVex.Windows.Forms.NavBarButton.PrevLevelNavEnabled |
					JalveVex.Windows.Forms.NavBarButton.NextLevelNavEnabled |
					JalveVex.Windows.Forms.NavBarButton.LeftNavEnabled);

				InitColumns(dataGrid);

				// Binding happens after the columns exist and before EndInit, so the grid applies
				// both together.
				dataGrid.Rows.SetDataBinding(Data, "Customers");
			}
			finally
			{
				dataGrid.EndInit();
			}
		}

		#endregion

		/// <summary>
		/// Both radio buttons sit in one group box, so a switch raises CheckedChanged on each; each
		/// call reads ordersBtn.Checked at that moment.
		/// </summary>
		private void shipDetailsBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			ReconnectNestedcolumns(dataGrid.Columns.NestedColumns);
		}

		private void ordersBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			ReconnectNestedcolumns(dataGrid.Columns.NestedColumns);
		}
	}
}
