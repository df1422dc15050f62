/*
 * A form where clicking Bind fills a grid with one column per property of RowData and binds it to
 * ten RowData objects. bindBtn_Click reads and sorts the property descriptors and builds an
 * editable column for each. It puts the Name column first as a read-only, styled, fixed column,
 * then swaps the grid's columns and data source inside a BeginInit/EndInit pair. GetDataCollection
 * supplies the row objects. Each click clears the old columns first, so repeated clicks rebuild
 * the grid rather than add to it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using JalveVex.Windows.Forms.Grids;

namespace Demo
{
	/// <summary>
	/// Binding grid to list of objects and editing their properties.
	/// </summary>
	public class bindToObjsPropsFrm : System.Windows.Forms.Form
	{
		private JalveVex.Windows.Forms.FlyGrid vertGrid;
		private System.Windows.Forms.Button bindBtn;
		/// <summary>
		/// Stays null unless designer components are added, which is why Dispose checks it before
		/// disposing.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public bindToObjsPropsFrm()
		{			
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Form designer
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(bindToObjsPropsFrm));
			this.vertGrid = new JalveVex.Windows.Forms.FlyGrid();
			this.bindBtn = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.vertGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// vertGrid
			// 
			this.vertGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.vertGrid.Columns.Options = (JalveVex.Windows.Forms.Grids.ColumnsOptions) (((((1 | 2) 
				| 4) 
				| 16) 
				| 32) 
				| 64);
			this.vertGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.vertGrid.Location = new System.Drawing.Point(8, 8);
			this.vertGrid.Name = "vertGrid";
			this.vertGrid.Opacity = 1;
			this.vertGrid.Rows.DefaultRowHeight = 18;
			this.vertGrid.Size = new System.Drawing.Size(528, 248);
			this.vertGrid.TabIndex = 3;
			// 
			// bindBtn
			// 
			this.bindBtn.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.bindBtn.Location = new System.Drawing.Point(552, 8);
			this.bindBtn.Name = "bindBtn";
			this.bindBtn.Size = new System.Drawing.Size(72, 32);
			this.bindBtn.TabIndex = 4;
			this.bindBtn.Text = "Bind";
			this.bindBtn.Click += new System.EventHandler(this.bindBtn_Click);
			// 
			// bindToObjsPropsFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(632, 268);
			this.Controls.Add(this.bindBtn);
			this.Controls.Add(this.vertGrid);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "bindToObjsPropsFrm";
			this.Text = "Bind to list of objects and edit their properties in FlyGrid";
			((System.ComponentModel.ISupportInitialize)(this.vertGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Binding to collection
		/// <summary>
		/// Load list of objects and give it to grid
		/// </summary>
		/// <returns></returns>
		private object[] GetDataCollection()
		{
			// Ten objects named "RowData0" to "RowData9", returned through the object[] return
			// type so the grid receives a plain list of objects.
			RowData[] objs= new RowData[10];
			for (int i=0;i<objs.Length;i++)
			{
				objs[i]= new RowData("RowData"+i.ToString());
			}

			return objs;
		}					
		/// <summary>
		/// A little class with some properties
		/// </summary>
		public class RowData
		{
			private string name="DefaultName";
			private System.Drawing.Color bkColor = Color.White;
			private System.Drawing.Color foreColor = Color.Black;
			private ContentAlignment textAlignment = ContentAlignment.MiddleCenter;
			private AnchorStyles anchor= AnchorStyles.None;

			public RowData(string name)
			{
				this.name=name;
			}

			/// <summary>
			/// The attribute matches the field initializer, but the only constructor overwrites
			/// name, so objects from GetDataCollection never keep "DefaultName".
			/// </summary>
			[DefaultValue("DefaultName")]
			public string Name
			{
				get {return name;}
				set {name=value;}
			}
			public  Color BackColor
			{
				get {return bkColor;}
				set {bkColor=value;}
			}
			public Color ForeColor
			{
				get {return foreColor;}
				set {foreColor=value;}
			}
			[DefaultValue(ContentAlignment.MiddleCenter)]
			public ContentAlignment TextAlignment
			{
				get {return textAlignment;}
				set {textAlignment=value;}
			}
			public AnchorStyles Anchor
			{
				get {return anchor;}
				set {anchor=value;}
			}
		}

		/// <summary>
		/// Binding grid to list of RowData objects
		/// </summary>		
		private void bindBtn_Click(object sender, System.EventArgs e)
		{
			//Get properties and sort them
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(RowData));
			// Sort() with no arguments orders descriptors by name, so the non-Name columns come
			// out as Anchor, BackColor, ForeColor, TextAlignment.
			props = props.Sort();
			//Create grid columns from properties
			ArrayList columns=new ArrayList();
			Column nameCol=null;

			PropertyEditColumn newCol;
			foreach (PropertyDescriptor pd in props)
			{
				// Each column is keyed by the property name; only the Name column is kept aside,
				// and every other column goes to the list in sorted order.
				newCol = new PropertyEditColumn(pd.Name);
				//Create first fixed column to show names
				if (pd.Name=="Name")
				{
					//to use fit property
					nameCol = newCol;
					// The Name column is shaded, fills the width and is read-only, so object names
					// act as row captions that cannot be edited.
					nameCol.CellBackColor=System.Drawing.Color.FromArgb(246,246,244);
					nameCol.CellForeColor= System.Drawing.SystemColors.Desktop;
					nameCol.FitMode = JalveVex.Windows.Forms.Grids.ColumnFitMode.FillWidth;
					nameCol.ReadOnly= true;
				}
				else 
					columns.Add(newCol);
			}
			//put first column
			columns.Insert(0,nameCol);
			//create columns
			vertGrid.BeginInit();
			try
			{
				// Clearing before AddRange replaces the columns from a previous click instead of
				// appending duplicates.
				vertGrid.Columns.Items.Clear();
				// The typed ToArray gives the Column[] that AddRange takes; nameCol sits at index
				// 0 from the earlier Insert.
				Column[] colsToAdd= columns.ToArray(typeof(Column)) as Column[] ;
				vertGrid.Columns.Items.AddRange(colsToAdd);
				//bind grid to data					
				vertGrid.Rows.DataSource= GetDataCollection();
				//rows headers used to show messages
				vertGrid.Options |= GridOptions.ShowedMessages;
				//make first column fixed
				vertGrid.Columns.LeftFixedColumns=1;
			}
			finally
			{
				// Runs in finally so the grid leaves initialization mode even if binding or column
				// setup throws.
				vertGrid.EndInit();
			}
		}
		#endregion

	}
}
