/*
 * A demo window that fills a FlyGrid with a three-level tree of rows and lets the user change the
 * grid's back color, background image and opacity. The fill button calls FillGrid, which rebuilds
 * the columns and then adds nodes recursively between BeginInit and EndInit. The image button
 * builds a file-dialog filter, looks upward from the executable's folder for a "Graphics"
 * directory to open in, and swaps in a copy of the chosen image. The track bar's 0–100 value is
 * scaled to a 0.0–1.0 opacity.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;
using JalveVex.Collections;

namespace Demo
{
	/// <summary>
	/// Summary description for alphaBlendFrm.
	/// </summary>
	public class alphaBlendFrm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TrackBar alphaBlendTrackBar;
		private System.Windows.Forms.Button setBackColorBtn;
		private System.Windows.Forms.Button setBackgroundImgBtn;
		private JalveVex.Windows.Forms.FlyGrid alphaBlendGrid;
		private System.Windows.Forms.Button fillGridBtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		public alphaBlendFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.alphaBlendTrackBar = new System.Windows.Forms.TrackBar();
			this.setBackColorBtn = new System.Windows.Forms.Button();
			this.setBackgroundImgBtn = new System.Windows.Forms.Button();
			this.fillGridBtn = new System.Windows.Forms.Button();
			this.alphaBlendGrid = new JalveVex.Windows.Forms.FlyGrid();
			((System.ComponentModel.ISupportInitialize)(this.alphaBlendTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.alphaBlendGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// alphaBlendTrackBar
			// 
			this.alphaBlendTrackBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.alphaBlendTrackBar.Location = new System.Drawing.Point(448, 304);
			this.alphaBlendTrackBar.Maximum = 100;
			this.alphaBlendTrackBar.Name = "alphaBlendTrackBar";
			this.alphaBlendTrackBar.Size = new System.Drawing.Size(360, 53);
			this.alphaBlendTrackBar.TabIndex = 21;
			this.alphaBlendTrackBar.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.alphaBlendTrackBar.Value = 100;
			this.alphaBlendTrackBar.Scroll += new System.EventHandler(this.alphaBlendTrackBar_Scroll);
			// 
			// setBackColorBtn
			// 
			this.setBackColorBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.setBackColorBtn.BackColor = System.Drawing.SystemColors.Info;
			this.setBackColorBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.setBackColorBtn.Location = new System.Drawing.Point(312, 304);
			this.setBackColorBtn.Name = "setBackColorBtn";
			this.setBackColorBtn.Size = new System.Drawing.Size(120, 32);
			this.setBackColorBtn.TabIndex = 20;
			this.setBackColorBtn.Text = "Set Back&Color";
			this.setBackColorBtn.Click += new System.EventHandler(this.setBackColorBtn_Click);
			// 
			// setBackgroundImgBtn
			// 
			this.setBackgroundImgBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.setBackgroundImgBtn.BackColor = System.Drawing.SystemColors.Info;
			this.setBackgroundImgBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.setBackgroundImgBtn.Location = new System.Drawing.Point(128, 304);
			this.setBackgroundImgBtn.Name = "setBackgroundImgBtn";
			this.setBackgroundImgBtn.Size = new System.Drawing.Size(176, 32);
			this.setBackgroundImgBtn.TabIndex = 19;
			this.setBackgroundImgBtn.Text = "Set &BackdroundImage";
			this.setBackgroundImgBtn.Click += new System.EventHandler(this.setBackgroundImgBtn_Click);
			// 
			// fillGridBtn
			// 
			this.fillGridBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.fillGridBtn.BackColor = System.Drawing.SystemColors.Info;
			this.fillGridBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.fillGridBtn.Location = new System.Drawing.Point(16, 304);
			this.fillGridBtn.Name = "fillGridBtn";
			this.fillGridBtn.Size = new System.Drawing.Size(104, 32);
			this.fillGridBtn.TabIndex = 18;
			this.fillGridBtn.Text = "&Fill Grid";
			this.fillGridBtn.Click += new System.EventHandler(this.fillGridBtn_Click);
			// 
			// alphaBlendGrid
			// 
			this.alphaBlendGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.alphaBlendGrid.BackColor = System.Drawing.SystemColors.Info;
			this.alphaBlendGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.alphaBlendGrid.Location = new System.Drawing.Point(8, 8);
			this.alphaBlendGrid.Name = "alphaBlendGrid";
			this.alphaBlendGrid.Opacity = 1;
			this.alphaBlendGrid.Options = ((JalveVex.Windows.Forms.Grids.GridOptions)(((((((((((JalveVex.Windows.Forms.Grids.GridOptions.FullRowMarker | JalveVex.Windows.Forms.Grids.GridOptions.ShowBandHeaders) 
				| JalveVex.Windows.Forms.Grids.GridOptions.CornerContextMenu) 
				| JalveVex.Windows.Forms.Grids.GridOptions.FullRowSelect) 
				| JalveVex.Windows.Forms.Grids.GridOptions.MultiSelect) 
				| JalveVex.Windows.Forms.Grids.GridOptions.CornerButton) 
				| JalveVex.Windows.Forms.Grids.GridOptions.RowsMoving) 
				| JalveVex.Windows.Forms.Grids.GridOptions.FlipBackgroundPicture) 
				| JalveVex.Windows.Forms.Grids.GridOptions.RowCountInBandHeader) 
				| JalveVex.Windows.Forms.Grids.GridOptions.RowCountInBandLine) 
				| JalveVex.Windows.Forms.Grids.GridOptions.CornerRowCount)));
			this.alphaBlendGrid.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.alphaBlendGrid.Rows.Options = ((JalveVex.Windows.Forms.Data.RowsOptions)(((JalveVex.Windows.Forms.Data.RowsOptions.NodeLines | JalveVex.Windows.Forms.Data.RowsOptions.FullHorizontalLines) 
				| JalveVex.Windows.Forms.Data.RowsOptions.FullVerticalLines)));
			this.alphaBlendGrid.Size = new System.Drawing.Size(800, 280);
			this.alphaBlendGrid.TabIndex = 17;
			// 
			// alphaBlendFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(830, 372);
			this.Controls.Add(this.alphaBlendTrackBar);
			this.Controls.Add(this.setBackColorBtn);
			this.Controls.Add(this.setBackgroundImgBtn);
			this.Controls.Add(this.fillGridBtn);
			this.Controls.Add(this.alphaBlendGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "alphaBlendFrm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Alpha Blending and Background Images Demo";
			((System.ComponentModel.ISupportInitialize)(this.alphaBlendTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.alphaBlendGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		private void FillGrid(FlyGrid grid)
		{
			//by calling BeginInit all previous tasks are done and
			//grid configuration setting changes are forbiden
			grid.BeginInit();
			// Rows and columns are cleared first, so each press rebuilds the grid from empty.
			grid.Rows.Items.Clear();
			grid.Columns.Items.Clear();
			grid.Style = GridStyle.JalveVex;
			//////prepare columns
			for(int i=0;i<18;i++)
			{
				// Of the 18 columns, the first is a HierachyColumn and the rest are plain Column
				// objects.
				if(i==0)
				{
					HierachyColumn col=new HierachyColumn("Column"+i.ToString());
					grid.Columns.Items.Add(col);
				}
				else
				{
					grid.Columns.Items.Add(new Column("Column"+i.ToString()));
				}
			}
			//the EndInit method must be called after all jobs complete
			try
			{
				// This adds 400 top nodes with 2 children each, and 2 grandchildren under each
				// child: 400 + 800 + 1600 = 2800 nodes. The returned count is not used here.
				AddNodes(grid.Rows.Items,400,2,3,grid.Columns.Items.Count);
			}
			finally
			{
				grid.EndInit();
			}
		}

		/// <summary>
		/// Creates nodesCnt nodes and, while levels is above 1, recurses into each node's Items
		/// with nodesInLevelsCnt children. It returns the number of nodes created at this level and
		/// below.
		/// </summary>
		private int AddNodes(NodeCollection nodes,int nodesCnt,int nodesInLevelsCnt,int levels,int cells) 
		{
			Node[] nds=new Node[nodesCnt];

			string[] cell=new string[cells];
			for(int i=0;i<cell.Length;i++)
				cell[i]="cell "+i;

			int N=0;
			for (int i=0;i<nodesCnt;i++)
			{
				// Each node gets its own clone of the "cell 0".."cell n-1" texts, so no two nodes
				// share one array.
				Node node=new Node((string[])cell.Clone());
				if(levels-1>0)
					N+=AddNodes(node.Items,nodesInLevelsCnt,nodesInLevelsCnt,levels-1,cells);
				nds[i]=node;
			}
			nodes.AddRange(nds);
			N+=nds.Length;

			return N;
		}


		#region Handlers

		private void fillGridBtn_Click(object sender, System.EventArgs e)
		{
			FillGrid(alphaBlendGrid);
		}

		/// <param name="startPath">the current directory where the executable file is located.</param>
		internal string FindPath(DirectoryInfo startPath)
		{
			// Checks the parent of startPath, not startPath itself, for a "Graphics" subfolder and
			// climbs one level per call. It returns null at the root. For example, from C:\a\bin
			// it tries C:\Graphics, then returns null.
			if(startPath==null || startPath.Parent==null)
				return null;
			DirectoryInfo pr=startPath.Parent;
			string path=Path.Combine(pr.FullName,"Graphics");
			if(!Directory.Exists(path))
			{
				return FindPath(pr);
			}
			else
				return path;
		}

		private void setBackgroundImgBtn_Click(object sender, System.EventArgs e)
		{
			string[] filters=new string[]{"bmp","gif","jpg","jpeg","png","ico","emf","wmf"};

			// Joins the extensions with ";", giving "*.bmp;*.gif;...;*.wmf".
			string allFilters=string.Empty;
			bool addSeparator=false;
			foreach(string filter in filters)
			{
				if(addSeparator)
				{
					allFilters+=";";
				}
				allFilters+="*."+filter;
				addSeparator=true;
			}

			// In the dialog filter, "|" separates each description from its pattern.
			allFilters="All graphics formats ("+allFilters+")|"+allFilters+"|All files(*.*)|*.*";

			//find the graphics folder
			string path=Path.GetDirectoryName(Application.ExecutablePath);
			DirectoryInfo dir=new DirectoryInfo(path);
			string dirPath=FindPath(dir);

			using(OpenFileDialog fd=new OpenFileDialog())
			{
				fd.Filter=allFilters;
				// Falls back to the executable's folder when no Graphics folder was found.
				fd.InitialDirectory=dirPath!=null?dirPath:path;
				if(fd.ShowDialog()==DialogResult.OK)
				{
					try
					{
						// A copy of the image is shown, so the file is not kept locked, and the
						// image shown before is released.
						Image old=alphaBlendGrid.BackgroundImage;
						using(Image img=Image.FromFile(fd.FileName))
							alphaBlendGrid.BackgroundImage=new Bitmap(img);
						if(old!=null) old.Dispose();
					}
					catch(Exception x)
					{
						// If loading fails, the previous background image stays in place and is
						// not disposed.
						MessageBox.Show(x.Message, "Exception Occured:");
					}
				}	
			}
		}

		private void setBackColorBtn_Click(object sender, System.EventArgs e)
		{
			using(ColorDialog color=new ColorDialog())
			{
				color.Color=alphaBlendGrid.BackColor;
				if(color.ShowDialog()==DialogResult.OK)
				{
					alphaBlendGrid.BackColor=color.Color;
				}
			}
		}

		private void alphaBlendTrackBar_Scroll(object sender, System.EventArgs e)
		{
			// Dividing as a double keeps fractions. For example, 35 gives 0.35, whereas integer
			// division would give 0 for any value below 100.
			double alphaFloat=alphaBlendTrackBar.Value;
			alphaBlendGrid.Opacity=alphaFloat/100;
		}
		#endregion
	}
}
