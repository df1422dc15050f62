/*
 * Connects through OLE DB to a database file found by walking up the folders from the
 * application's directory, and loads tables on demand into one shared DataSet. The constructor
 * builds the connection. On first access, each adapter property creates a select command with
 * table and column mappings, fills the shared DataSet and caches the adapter. On any exception it
 * resets the adapter to null and returns null, so a later access retries. The relation methods
 * link tables that must already be loaded, and DetailsColumn and DetailsTable read back a table's
 * first child relation. Dispose closes the connection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;


namespace JalveVex.Data
{
	/// <summary>
	/// Summary description for NWindData.
	/// </summary>
	public class NWindData_ADO:IDisposable
	{
		public NWindData_ADO()
		{
			CreateConnection();
		}

		/// <summary>
		/// File name appended to the Database folder that FindPath locates.
		/// </summary>
		string dbName="nwind.mdb";

		/// <summary>
		/// Checks for a "Database" folder in the parent of startPath, then recurses one level
		/// higher each time it is missing. For an executable in root/app/bin/Debug it tries
		/// root/app/bin/Database, then root/app/Database, and so on. The executable's own folder is
		/// never checked.
		/// </summary>
		internal string FindPath(DirectoryInfo startPath)
		{
			DirectoryInfo parent = startPath.Parent;

			string pathToDataSourses = Path.Combine(parent.FullName,"Database");
			if (!Directory.Exists(pathToDataSourses))
			{
				//go to parent directory
				return FindPath(parent);
			}
			else
				return pathToDataSourses;
		}

		internal string PathToDatabase
		{
			get
			{ 
				DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(Application.ExecutablePath));

				string pathToDatabase=FindPath(info);
                               
				// For the example above this gives root/app/Database/nwind.mdb.
				pathToDatabase +=Path.DirectorySeparatorChar+dbName;
				return pathToDatabase;
			}
		}

		OleDbConnection nwindConnection;		

		internal OleDbConnection Connection
		{
			get
			{
				// The constructor already creates the connection, so this branch only runs if the
				// field is null again.
				if (nwindConnection == null)					
				{
					CreateConnection();					
				}
				return nwindConnection;
			}
		}

		private OleDbConnection CreateConnection()
		{ 
			// The path is resolved once here, so the connection keeps pointing at the file found
			// at construction time.
			string cStr = "Provider=Microsoft.Jet.OLEDB.4.0;Password=\"\";" +
				"User ID=Admin;" +
				"Data Source=";
			cStr +=  PathToDatabase;
			cStr += ";Mode=Share Deny None;Extended Properties=\"\";" +
				"Jet OLEDB:System database=\"\";" +
				"Jet OLEDB:Registry Path=\"\";" +
				"Jet OLEDB:Database Password=\"\";" +
				"Jet OLEDB:Engine Type=5;" +
				"Jet OLEDB:Database Locking Mode=1;" +
				"Jet OLEDB:Global Partial Bulk Ops=2;" +
				"Jet OLEDB:Global Bulk Transactions=1;" +
				"Jet OLEDB:New Database Password=\"\";" +
				"Jet OLEDB:Create System Database=False;" +
				"Jet OLEDB:Encrypt Database=False;" +
				"Jet OLEDB:Don't Copy Locale on Compact=False;" +
				"Jet OLEDB:Compact Without Replica Repair=False;" +
				"Jet OLEDB:SFP=False";

			// The connection is not opened here; DataAdapter.Fill opens a closed connection and
			// closes it again after filling.
			nwindConnection = new OleDbConnection(cStr);
			return nwindConnection;
		}

		DataSet nwindDS = null;
		/// <summary>
		/// One DataSet, created on first access, receives every table filled by the adapter
		/// properties and every relation added below.
		/// </summary>
		internal DataSet NWind
		{
			get
			{
				if (Connection != null)
				{
					if (nwindDS == null)
						nwindDS = new DataSet("NWind");
					return nwindDS;
				}
				return null;
			}
		}
              
		/// <summary>
		/// A null adapter field means its table has not been loaded yet or the last attempt failed.
		/// </summary>
		OleDbDataAdapter employees = null;
		OleDbDataAdapter customers = null;
		OleDbDataAdapter products = null;
		OleDbDataAdapter orders = null;
		OleDbDataAdapter orderDetails = null;
		OleDbDataAdapter categories;

		/// <summary>
		/// Returns column of the master table that is linked to its first child table
		/// </summary>
		/// <param name="master"></param>
		/// <returns></returns>
		public DataColumn DetailsColumn( DataTable master)
		{
			// Only the first child relation and its first parent column are used. For example,
			// after SetCustomersToOrdersRelations, passing the Customers table returns its
			// CustomerID column. A table with no child relations gives null.
			if (master.ChildRelations.Count>0)
			{
				DataRelation rel = master.ChildRelations[0];

				if (rel.ParentColumns!=null && rel.ParentColumns.Length>0)
				{
					return rel.ParentColumns[0];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns child tanlewith rows linked to passed master table
		/// </summary>
		/// <param name="master"></param>
		/// <returns></returns>
		public DataTable DetailsTable( DataTable master)
		{
			// For example, after SetCustomersToOrdersRelations, passing the Customers table
			// returns the Orders table.
			if (master.ChildRelations.Count>0)
			{
				DataRelation rel = master.ChildRelations[0];
				return rel.ChildTable;
			}
			return null;
		}

		/// <summary>
		/// Создает отношения Customers-Orders между таблицами
		/// </summary>
		public MasterDetail SetCustomersToOrdersRelations()
		{
			// Customers and Orders must be read first so both tables exist in NWind; otherwise
			// Tables[...] is null and this line throws.
			MasterDetail cross = new MasterDetail(NWind.Tables["Customers"].Columns["CustomerID"],NWind.Tables["Orders"].Columns["CustomerID"]);

			DataRelation rel = new DataRelation("CustomersOrders",cross.masterColumn,cross.detailsColumn);
			// The DataSet rejects a second relation with the same name, so this runs once per
			// instance. This DataRelation constructor also creates constraints, so Add throws if
			// an order's CustomerID has no matching customer.
			NWind.Relations.Add(rel);
			
			return cross;
		}

		/// <summary>
		/// Создает отношения Orders-OrderDetails между таблицами
		/// </summary>
		public MasterDetail SetOrdersToDetailsRelations()
		{
			// Looks up the table under the name "Orders Details" that the OrderDetails property's
			// Fill creates, so Orders and OrderDetails must both be loaded first.
			MasterDetail cross = new MasterDetail(NWind.Tables["Orders"].Columns["OrderID"],NWind.Tables["Orders Details"].Columns["OrderID"]);				
			
			DataRelation rel = new DataRelation("OrderToOrderDetails",cross.masterColumn,cross.detailsColumn);
			NWind.Relations.Add(rel);
			return cross;
		}

		/// <summary>
		/// Products
		/// </summary>
		public OleDbDataAdapter Products
		{ 
			get 
			{				
				if (products == null)
				{
					products = 
						new OleDbDataAdapter();

					
					// A failure anywhere in command setup or filling lands in the catch, which
					// drops the half-built adapter so the next read of Products starts over.
					try
					{
						products.SelectCommand = new OleDbCommand("SELECT ProductID, ProductName FROM Products",Connection);						
						products.TableMappings.AddRange(new DataTableMapping[]{new DataTableMapping("Products","Products",
																						 new DataColumnMapping[] {new DataColumnMapping("ProductID","ProductID"), 
																													new DataColumnMapping("ProductName","ProductName")
																												})});
						// Creates or fills the "Products" table in the shared DataSet with the two
						// selected columns.
						products.Fill(NWind,"Products");
					}
					catch(Exception)
					{
						products=null;						
						return null;
					}
				}
				return products;
			}
		}

		/// <summary>
		/// Customers
		/// </summary>
		public OleDbDataAdapter Customers
		{ 
			get 
			{  
				if (customers == null)
				{
					customers = 
						new OleDbDataAdapter();

					try
					{
						customers.SelectCommand=new OleDbCommand("SELECT CustomerID, CompanyName, ContactName FROM Customers",Connection);						
						customers.TableMappings.AddRange(new DataTableMapping[]{new DataTableMapping("Customers","Customers",
																						 new DataColumnMapping[] {new DataColumnMapping("CustomerID","CustomerID"), 
																													new DataColumnMapping("CompanyName","CompanyName"),
																													 new DataColumnMapping("ContactName","ContactName")
																												})});
						customers.Fill(NWind,"Customers");

					}
					catch(Exception)
					{
						customers=null;
						return null;
					}
					
				}
				return customers;
			}
		}

		public OleDbDataAdapter Categories
		{ 
			get 
			{ 				
				if (categories == null)
				{
					categories = 
						new OleDbDataAdapter();
                    
					try
					{
						// The Picture column is loaded along with each category name.
						categories.SelectCommand = new OleDbCommand ("SELECT DISTINCTROW CategoryName, Picture FROM Categories" ,
							Connection);						 
						categories.TableMappings.AddRange(new DataTableMapping[]{new DataTableMapping("Categories","Categories", 
																						 new DataColumnMapping[] {new DataColumnMapping("CategoryName","CategoryName"),
																													 new DataColumnMapping("Picture","Picture")
																												})});
						
						categories.Fill(NWind,"Categories");
					}
					catch (Exception)
					{
						categories=null;
						return null;
					}
				}				
				return categories;
			}
		}

		public OleDbDataAdapter OrderDetails
		{ 
			get 
			{ 
				if (orderDetails == null)
				{
					orderDetails= 
						new OleDbDataAdapter();

					try
					{
						orderDetails.SelectCommand=new OleDbCommand("SELECT OrderID, ProductID, UnitPrice, Quantity, Discount FROM [Order Details]", 
							Connection);

						orderDetails.TableMappings.AddRange(new DataTableMapping[]{new DataTableMapping("Order Details","Order Details",
																						new DataColumnMapping[] {new DataColumnMapping("OrderID","OrderID"), 
																													new DataColumnMapping("ProductID","ProductID"),
																													new DataColumnMapping("UnitPrice","UnitPrice"), 
																													new DataColumnMapping("Quantity","Quantity"), 
																													new DataColumnMapping("Discount","Discount"),
																												})});
						// The DataSet table is named "Orders Details", the name
						// SetOrdersToDetailsRelations looks up.
						orderDetails.Fill(NWind,"Orders Details");
					}
					catch(Exception exc)
					{
						orderDetails=null;
						return null;
					}
				}
				return orderDetails;
			}
		}

		public OleDbDataAdapter Orders
		{ 
			get 
			{ 
				if (orders == null)
				{
					orders= 
						new OleDbDataAdapter();

					try
					{
						orders.SelectCommand=new OleDbCommand("SELECT CustomerID, OrderID, EmployeeID, OrderDate, ShipCountry, ShipCity, ShipRegion, ShipAddress FROM Orders", 
							Connection);

						// The mappings rename columns in the DataSet: EmployeeID becomes
						// "Employee", OrderDate becomes "Order Date", and the Ship fields lose
						// their prefix. CustomerID and OrderID keep their names, which both
						// relation methods depend on.
						orders.TableMappings.AddRange(new DataTableMapping[]{new DataTableMapping("Orders","Orders",
																						new DataColumnMapping[] {new DataColumnMapping("CustomerID","CustomerID"), 
																													new DataColumnMapping("OrderID","OrderID"),
																													new DataColumnMapping("EmployeeID","Employee"), 
																													new DataColumnMapping("OrderDate","Order Date"), 
																													new DataColumnMapping("ShipCountry","Country"),
																													new DataColumnMapping("ShipCity","City"), 
																													new DataColumnMapping("ShipRegion","Region"), 
																													new DataColumnMapping("ShipAddress","Address")
																												})});
						orders.Fill(NWind,"Orders");
					}
					catch(Exception exc)
					{
						orders=null;
						return null;
					}
				}
				return orders;
			}
		}

		public OleDbDataAdapter Employees
		{ 
			get 
			{ 
				if (employees == null)
				{
					employees= 
						new OleDbDataAdapter();

					try
					{
						// Name is built in the query as "LastName, FirstName", and rows are
						// ordered by last name, then first name.
						employees.SelectCommand=new OleDbCommand("SELECT DISTINCTROW EmployeeID, [LastName] & \", \" & [FirstName] AS Name FROM Employees ORDER BY LastName, FirstName", 
							Connection);

						employees.TableMappings.AddRange(new DataTableMapping[]{new DataTableMapping("Employees","Employees",
																						 new DataColumnMapping[] {new DataColumnMapping("EmployeeID","EmployeeID"),
																													new DataColumnMapping("Name","Name")
																												})});
						employees.Fill(NWind,"Employees");
					}
					catch(Exception exc)
					{
						employees=null;
						return null;
					}
				}
				return employees;
			}
		}
		
		/// <summary>
		/// Закрытие открытых в данном Data Managere ресурсов
		/// </summary>
		///
		
		#region IDisposable Members

		public void Dispose()
		{
			// Only the connection is closed; the cached adapters and the filled DataSet stay as
			// they are.
			if (nwindConnection!=null)
			{
				nwindConnection.Close();
			}
		}

		#endregion
	}
}
