/*
 * A demo form fills a FlyGrid with a three-level tree of generated rows, then lets the user sort,
 * group, ungroup, filter and restyle it. The constructor builds the controls, sets the hint label
 * and calls FillGrid, which rebuilds the columns and adds nodes recursively through AddNodes and
 * GetValue. The Sort and Group buttons open a sortDlg listing the column captions, then map its up
 * to three chosen key indexes back to columns before calling Rows.Sort or Rows.Group. The two
 * checkboxes switch a GradientStylist and per-column filtering.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JalveVex;
using JalveVex.Collections;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Drawing;

namespace Demo
{
	public class sortGroupFrm : Form
	{
		private FlyGrid sortGroupGrid;
		private System.Windows.Forms.Button groupBtn;
		private System.Windows.Forms.Button sortBtn;
		private System.Windows.Forms.Button ungroupBtn;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox useStylistChkBox;
		private System.Windows.Forms.CheckBox filterChkBox;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Created on the first GetValue call and shared by every later call.
		/// </summary>
		private System.Random random = null;
		
		public sortGroupFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			label1.Text=" You can sort data on a few columns. Hold Shift key and click some column to add to sort. \r\nTo exclude column from sort hold Ctrl key and click sorted column.";
			FillGrid(sortGroupGrid);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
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
			this.sortGroupGrid = new FlyGrid();
			this.groupBtn = new System.Windows.Forms.Button();
			this.sortBtn = new System.Windows.Forms.Button();
			this.ungroupBtn = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.useStylistChkBox = new System.Windows.Forms.CheckBox();
			this.filterChkBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.sortGroupGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// sortGroupGrid
			// 
			this.sortGroupGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sortGroupGrid.BackColor = System.Drawing.SystemColors.Info;
			this.sortGroupGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.sortGroupGrid.Location = new System.Drawing.Point(8, 56);
			this.sortGroupGrid.Name = "sortGroupGrid";
			this.sortGroupGrid.Opacity = 1D;
			this.sortGroupGrid.Options = ((JalveVex.Windows.Forms.Grids.GridOptions)(JalveVex.Windows.Forms.Grids.GridOptions.Rows | ((JalveVex.Windows.Forms.Grids.GridOptions)((((((JalveVex.Windows.Forms.Grids.GridOptions.ShowFrameBetweenCells | JalveVex.Windows.Forms.Grids.GridOptions.ShowFrameBetweenRows) 
				| JalveVex.Windows.Forms.Grids.GridOptions.ShowFrameBetweenCols) 
				| JalveVex.Windows.Forms.Grids.GridOptions.SortOnClick) 
				| JalveVex.Windows.Forms.Grids.GridOptions.EnableFilter))))));
			this.sortGroupGrid.Rows.Options = ((JalveVex.Windows.Forms.Data.RowsOptions)(JalveVex.Windows.Forms.Data.RowsOptions.AllowRowResizing | JalveVex.Windows.Forms.Data.RowsOptions.AllowMultiSelect));
			this.sortGroupGrid.Size = new System.Drawing.Size(802, 304);
			this.sortGroupGrid.TabIndex = 8;
			// 
			// groupBtn
			// 
			this.groupBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBtn.BackColor = System.Drawing.SystemColors.Info;
			this.groupBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.groupBtn.Location = new System.Drawing.Point(136, 368);
			this.groupBtn.Name = "groupBtn";
			this.groupBtn.Size = new System.Drawing.Size(120, 32);
			this.groupBtn.TabIndex = 9;
			this.groupBtn.Text = "&Group";
			this.groupBtn.Click += new System.EventHandler(this.groupBtn_Click);
			// 
			// sortBtn
			// 
			this.sortBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.sortBtn.BackColor = System.Drawing.SystemColors.Info;
			this.sortBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.sortBtn.Location = new System.Drawing.Point(8, 368);
			this.sortBtn.Name = "sortBtn";
			this.sortBtn.Size = new System.Drawing.Size(120, 32);
			this.sortBtn.TabIndex = 10;
			this.sortBtn.Text = "&Sort";
			this.sortBtn.Click += new System.EventHandler(this.sortBtn_Click);
			// 
			// ungroupBtn
			// 
			this.ungroupBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ungroupBtn.BackColor = System.Drawing.SystemColors.Info;
			this.ungroupBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.ungroupBtn.Location = new System.Drawing.Point(264, 368);
			this.ungroupBtn.Name = "ungroupBtn";
			this.ungroupBtn.Size = new System.Drawing.Size(120, 32);
			this.ungroupBtn.TabIndex = 11;
			this.ungroupBtn.Text = "&Ungroup";
			this.ungroupBtn.Click += new System.EventHandler(this.ungroupBtn_Click);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.ForeColor = System.Drawing.SystemColors.Info;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(816, 48);
			this.label1.TabIndex = 12;
			// 
			// useStylistChkBox
			// 
			this.useStylistChkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.useStylistChkBox.Location = new System.Drawing.Point(656, 368);
			this.useStylistChkBox.Name = "useStylistChkBox";
			this.useStylistChkBox.Size = new System.Drawing.Size(152, 16);
			this.useStylistChkBox.TabIndex = 13;
			this.useStylistChkBox.Text = "Use Stylist";
			this.useStylistChkBox.CheckedChanged += new System.EventHandler(this.useStylistChkBox_CheckedChanged);
			// 
			// filterChkBox
			// 
			this.filterChkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.filterChkBox.Appearance = System.Windows.Forms.Appearance.Button;
			this.filterChkBox.BackColor = System.Drawing.SystemColors.Info;
			this.filterChkBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.filterChkBox.Location = new System.Drawing.Point(392, 368);
			this.filterChkBox.Name = "filterChkBox";
			this.filterChkBox.Size = new System.Drawing.Size(120, 32);
			this.filterChkBox.TabIndex = 14;
			this.filterChkBox.Text = "Filtering";
			this.filterChkBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.filterChkBox.CheckedChanged += new System.EventHandler(this.filterChkBox_CheckedChanged);
			// 
			// sortGroupFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(816, 420);
			this.Controls.Add(this.filterChkBox);
			this.Controls.Add(this.useStylistChkBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.ungroupBtn);
			this.Controls.Add(this.sortBtn);
			this.Controls.Add(this.groupBtn);
			this.Controls.Add(this.sortGroupGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "sortGroupFrm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.sortGroupGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// Column 0 gives a label and column 1 a random int in [-row, row), for example -5 to 4 for
		/// row 5. Column 2 gives a double in [0, 1) and column 3 gives text with both indexes. Any
		/// other column falls back to the row number.
		/// </summary>
		private object  GetValue(int row, int col)
		{
			if(random==null ) random = new Random();
			switch(col)
			{
				case 0:	return "row "+row;
				case 1:	return random.Next(-row,row);
				case 2:	return random.NextDouble();
				case 3:	return "cell["+row+"]["+col+"]";
			}

			return row.ToString();
		}
		
		/// <summary>
		/// Child nodes get nodesInLevelsCnt children at every deeper level, and their row index
		/// restarts at 0 under each parent. The return value counts all nodes added. FillGrid's
		/// call (400, 2, 3) gives 400 + 800 + 1600 = 2800.
		/// </summary>
		private  int AddNodes(NodeCollection nodes, int nodesCnt, int nodesInLevelsCnt, int levels, int cells)
		{
			int cnt=0;
			Node[] nodesArr = new Node[nodesCnt];

			for(int i=0; i<nodesCnt;i++)
			{
				object[] Vals = new object[ cells ];
				for(int j=0; j<cells; j++) Vals[j]=GetValue(i, j);
			
				Node node = new Node(Vals);
				if(levels-1>0)
					cnt+=AddNodes(node.Items, nodesInLevelsCnt, nodesInLevelsCnt, levels-1, cells );
				
				nodesArr[i]=node;
			}
			// The whole level is added in one call, after each node's subtree is already attached.
			nodes.AddRange( nodesArr );
			cnt+=nodesArr.Length;

    		return cnt;  
		}

		private void FillGrid(JalveVex.Windows.Forms.FlyGrid grid)
		{
			// EndInit runs in the finally below, so the grid leaves init state even if building
			// the nodes throws.
			grid.BeginInit();

			grid.Options = GridOptions.EnableFilter | GridOptions.ShowFrameBetweenCells | GridOptions.ShowFrameBetweenRows | GridOptions.ShowFrameBetweenCols | GridOptions.SortOnClick | GridOptions.Rows;
			grid.Columns.Items.Clear();
			grid.Columns.Options|=ColumnsOptions.AllowColResizingByDbl;

			grid.Rows.Items.Clear();
			grid.Style = GridStyle.MultiColumn;
			for(int  i=0; i<4; i++)
			{
				// Only the first column is hierarchical and shows the tree. The others use
				// diffusion fitting.
				if(i ==0)
				{
					HierachyColumn column = new HierachyColumn( "Column"+i);
					grid.Columns.Items.Add( column );
				}
				else 
				{
					Column column = new Column( "Column"+i);
					column.FitMode=ColumnFitMode.Diffusion;  
					grid.Columns.Items.Add( column );
				}
			}

			try
			{
				AddNodes(grid.Rows.Items, 400, 2, 3, grid.Columns.Items.Count);
			}
			finally 
			{
				grid.EndInit();
			}
		}

		private void sortBtn_Click(object sender, System.EventArgs e)
		{
			string[] columns = new string[sortGroupGrid.Columns.Items.Count];
			for(int i=0; i<columns.Length;i++)  columns[i]=sortGroupGrid.Columns.Items[i].Caption;
			sortDlg dlg = new sortDlg(columns, false);
			dlg.Text = "Sort";			
			if(dlg.ShowDialog()==DialogResult.OK ) 
			{
				ArrayList list = new ArrayList();
				// A key of -1 marks an unused slot. The other indexes refer to Columns.Items, in
				// the same order as the caption array.
				if(dlg.Keys[0]!=-1 ) list.Add(sortGroupGrid.Columns.Items[dlg.Keys[0]]);
				if(dlg.Keys[1]!=-1 ) list.Add(sortGroupGrid.Columns.Items[dlg.Keys[1]]);
				if(dlg.Keys[2]!=-1 ) list.Add(sortGroupGrid.Columns.Items[dlg.Keys[2]]);
				//Sorting
				
				
				sortGroupGrid.BeginUpdate();
				
				
				try
				{
					// All visible columns are cleared first, so a column dropped from the sort
					// loses its old direction.
					for(int i=0; i<sortGroupGrid.Columns.VisibleColumns.Length; i++ ) 
					{
						Column column = sortGroupGrid.Columns.VisibleColumns[i];
						column.SortOrder = System.Windows.Forms.SortOrder.None ;
					}
					
					for(int i=0; i<list.Count; i++ ) 
					{
						Column column = list[i] as Column;
						// Sorts is read by position in list, not by key slot, so any skipped slot
						// shifts which direction goes with each column.
						column.SortOrder = dlg.Sorts[i] ;
					}
					
					sortGroupGrid.Rows.Sort( (Column[])list.ToArray(typeof(Column)));					
				}
				finally
				{
					sortGroupGrid.EndUpdate();
				}
			}
		}

		private void groupBtn_Click(object sender, System.EventArgs e)
		{
			string[] columns = new string[sortGroupGrid.Columns.Items.Count];
			for(int i=0; i<columns.Length;i++)  columns[i]=sortGroupGrid.Columns.Items[i].Caption;
			sortDlg dlg = new sortDlg(columns, true);
			dlg.Text = "Group";			
			if(dlg.ShowDialog()==DialogResult.OK ) 
			{
				ArrayList list = new ArrayList();
				// Group resolves the chosen indexes through VisibleColumns, then builds its
				// options from the dialog's two flags.
				if(dlg.Keys[0]!=-1 ) list.Add(sortGroupGrid.Columns.VisibleColumns[dlg.Keys[0]]);
				if(dlg.Keys[1]!=-1 ) list.Add(sortGroupGrid.Columns.VisibleColumns[dlg.Keys[1]]);
				if(dlg.Keys[2]!=-1 ) list.Add(sortGroupGrid.Columns.VisibleColumns[dlg.Keys[2]]);
				JalveVex.Windows.Forms.Data.GroupOptions options=JalveVex.Windows.Forms.Data.GroupOptions.None;
				if(dlg.UseSeparators) options|=JalveVex.Windows.Forms.Data.GroupOptions.AddSeparatorRows;
				if(dlg.UseColNames) options|=JalveVex.Windows.Forms.Data.GroupOptions.CombineColNames;
				sortGroupGrid.Rows.Group((Column[])list.ToArray(typeof(Column)), options);
			}
		}

		private void ungroupBtn_Click(object sender, System.EventArgs e)
		{
			sortGroupGrid.Rows.Ungroup() ;
		}

		private void useStylistChkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking sets Stylist to null.
			sortGroupGrid.Stylist = useStylistChkBox.Checked?new GradientStylist():null;
		}

		private void filterChkBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Filtering is set on every column in Items, hidden ones included.
			foreach(Column column in sortGroupGrid.Columns.Items)
			{
				column.AllowFiltering = filterChkBox.Checked;
			}
		}
	}
}
