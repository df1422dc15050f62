/*
 * Demo form that fills two FlyGrid tree grids with generated nodes and lets the user drag nodes
 * onto the grids, a text box or a button. Grid drops re-parent the dragged nodes under the node
 * beneath the pointer, or at the grid's root when the pointer is over empty space. Text box drops
 * write the node captions as indented lines. Both grids share one set of drag handlers, which tell
 * the grids apart by sender. The handlers also share the dropTarget field, which keeps the node
 * under the pointer highlighted while a drag is in progress.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using JalveVex.Collections;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;

namespace Demo
{
	public class dragDropFrm : System.Windows.Forms.Form
	{
		private JalveVex.Windows.Forms.FlyGrid treeviewGrid;
		private System.Windows.Forms.TextBox textBox1;
		private JalveVex.Windows.Forms.Grids.TreeViewColumn treeViewColumn1;
		private JalveVex.Windows.Forms.Grids.TreeViewColumn treeViewColumn2;
		private System.Windows.Forms.ImageList images;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label headerLbl;
		private JalveVex.Windows.Forms.FlyGrid anotherGrid;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Created on the first AddNodes call, seeded with that grid's image count, and then reused
		/// for both grids so every node draws its own image index.
		/// </summary>
		private Random random = null ;

		public dragDropFrm()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because FillGrid adds columns and rows to the grids
			// that method creates.
			FillGrid(treeviewGrid,anotherGrid);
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(dragDropFrm));
			this.treeviewGrid = new JalveVex.Windows.Forms.FlyGrid();
			this.treeViewColumn1 = new JalveVex.Windows.Forms.Grids.TreeViewColumn();
			this.images = new System.Windows.Forms.ImageList(this.components);
			this.treeViewColumn2 = new JalveVex.Windows.Forms.Grids.TreeViewColumn();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.headerLbl = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.button1 = new System.Windows.Forms.Button();
			this.anotherGrid = new JalveVex.Windows.Forms.FlyGrid();
			((System.ComponentModel.ISupportInitialize)(this.treeviewGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.anotherGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// treeviewGrid
			// 
			this.treeviewGrid.AllowDrop = true;
			this.treeviewGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.treeviewGrid.BackColor = System.Drawing.SystemColors.Info;
			this.treeviewGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.treeviewGrid.Columns.Items.AddRange(new JalveVex.Windows.Forms.Grids.Column[] {
																								   this.treeViewColumn1});
			this.treeviewGrid.Columns.Options = JalveVex.Windows.Forms.Grids.ColumnsOptions.Normal;
			this.treeviewGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.treeviewGrid.Images = this.images;
			this.treeviewGrid.Location = new System.Drawing.Point(8, 48);
			this.treeviewGrid.Name = "treeviewGrid";
			this.treeviewGrid.Opacity = 1;
			this.treeviewGrid.Options = JalveVex.Windows.Forms.Grids.GridOptions.EnableRowSelection | JalveVex.Windows.Forms.Grids.GridOptions.KeepRowSelected | JalveVex.Windows.Forms.Grids.GridOptions.FullRowSelect | JalveVex.Windows.Forms.Grids.GridOptions.ColumnsCanBeSized;
			this.treeviewGrid.Rows.DefaultRowHeight = 20;
			this.treeviewGrid.Rows.Options = JalveVex.Windows.Forms.Data.RowsOptions.MouseDownSelect | JalveVex.Windows.Forms.Data.RowsOptions.KeepInView | JalveVex.Windows.Forms.Data.RowsOptions.AllowDrag;
			this.treeviewGrid.Size = new System.Drawing.Size(328, 392);
			this.treeviewGrid.Style = JalveVex.Windows.Forms.Grids.GridStyle.Outlook2000;
			this.treeviewGrid.TabIndex = 19;
			// 
			// treeViewColumn1
			// 
			this.treeViewColumn1.Caption = "Column0";
			this.treeViewColumn1.CheckBoxesReadOnly = false;
			this.treeViewColumn1.FieldName = "TreeView";
			this.treeViewColumn1.HotTrack = true;
			this.treeViewColumn1.ReadOnly = true;
			this.treeViewColumn1.ShowCheckBoxes = false;
			this.treeViewColumn1.ShowImages = true;
			this.treeViewColumn1.ShowLines = true;
			this.treeViewColumn1.ShowOutline = true;
			this.treeViewColumn1.ShowRootLines = true;
			this.treeViewColumn1.Width = 228;
			// 
			// images
			// 
			this.images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.images.ImageSize = new System.Drawing.Size(16, 16);
			this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
			this.images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// treeViewColumn2
			// 
			this.treeViewColumn2.Caption = "Column0";
			this.treeViewColumn2.CheckBoxesReadOnly = false;
			this.treeViewColumn2.FieldName = "TreeView";
			this.treeViewColumn2.HotTrack = true;
			this.treeViewColumn2.ReadOnly = true;
			this.treeViewColumn2.ShowCheckBoxes = false;
			this.treeViewColumn2.ShowImages = true;
			this.treeViewColumn2.ShowLines = true;
			this.treeViewColumn2.ShowOutline = true;
			this.treeViewColumn2.ShowRootLines = true;
			this.treeViewColumn2.Width = 228;
			// 
			// textBox1
			// 
			this.textBox1.AllowDrop = true;
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.textBox1.Location = new System.Drawing.Point(704, 72);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBox1.Size = new System.Drawing.Size(416, 112);
			this.textBox1.TabIndex = 20;
			this.textBox1.Text = "";
			this.textBox1.DragOver += new System.Windows.Forms.DragEventHandler(this.textBox1_DragOver);
			this.textBox1.DragDrop += new System.Windows.Forms.DragEventHandler(this.textBox1_DragDrop);
			this.textBox1.DragEnter += new System.Windows.Forms.DragEventHandler(this.textBox1_DragEnter);
			// 
			// headerLbl
			// 
			this.headerLbl.BackColor = System.Drawing.SystemColors.ControlDark;
			this.headerLbl.Dock = System.Windows.Forms.DockStyle.Top;
			this.headerLbl.Font = new System.Drawing.Font("Verdana", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.headerLbl.ForeColor = System.Drawing.SystemColors.Info;
			this.headerLbl.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.headerLbl.Location = new System.Drawing.Point(0, 0);
			this.headerLbl.Name = "headerLbl";
			this.headerLbl.Size = new System.Drawing.Size(1128, 40);
			this.headerLbl.TabIndex = 21;
			this.headerLbl.Text = "Just select some nodes in the Flygrid and drag to another FlyGrid, Textbox or But" +
				"ton to see how to handle data on dropping onto Textbox.";
			// 
			// label2
			// 
			this.label2.AllowDrop = true;
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label2.Location = new System.Drawing.Point(712, 192);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(216, 16);
			this.label2.TabIndex = 23;
			this.label2.Text = "Button:";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.label3.Location = new System.Drawing.Point(704, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(264, 16);
			this.label3.TabIndex = 24;
			this.label3.Text = "TextBox:";
			// 
			// checkBox1
			// 
			this.checkBox1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.checkBox1.Location = new System.Drawing.Point(1000, 48);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(120, 16);
			this.checkBox1.TabIndex = 25;
			this.checkBox1.Text = "Insert SubNodes";
			// 
			// button1
			// 
			this.button1.AllowDrop = true;
			this.button1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.button1.Location = new System.Drawing.Point(704, 216);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(416, 224);
			this.button1.TabIndex = 26;
			this.button1.DragDrop += new System.Windows.Forms.DragEventHandler(this.button1_DragDrop);
			this.button1.DragOver += new System.Windows.Forms.DragEventHandler(this.button1_DragOver);
			// 
			// anotherGrid
			// 
			this.anotherGrid.AllowDrop = true;
			this.anotherGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.anotherGrid.BackColor = System.Drawing.SystemColors.Info;
			this.anotherGrid.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.anotherGrid.Columns.Items.AddRange(new JalveVex.Windows.Forms.Grids.Column[] {
																								  this.treeViewColumn2});
			this.anotherGrid.Columns.Options = JalveVex.Windows.Forms.Grids.ColumnsOptions.Normal;
			this.anotherGrid.ForeColor = System.Drawing.SystemColors.WindowText;
			this.anotherGrid.Images = this.images;
			this.anotherGrid.Location = new System.Drawing.Point(344, 48);
			this.anotherGrid.Name = "anotherGrid";
			this.anotherGrid.Opacity = 1;
			this.anotherGrid.Options = JalveVex.Windows.Forms.Grids.GridOptions.EnableRowSelection | JalveVex.Windows.Forms.Grids.GridOptions.KeepRowSelected | JalveVex.Windows.Forms.Grids.GridOptions.FullRowSelect | JalveVex.Windows.Forms.Grids.GridOptions.ColumnsCanBeSized;
			this.anotherGrid.Rows.DefaultRowHeight = 20;
			this.anotherGrid.Rows.Options = JalveVex.Windows.Forms.Data.RowsOptions.MouseDownSelect | JalveVex.Windows.Forms.Data.RowsOptions.KeepInView | JalveVex.Windows.Forms.Data.RowsOptions.AllowDrag;
			this.anotherGrid.Size = new System.Drawing.Size(344, 392);
			this.anotherGrid.Style = JalveVex.Windows.Forms.Grids.GridStyle.Outlook2000;
			this.anotherGrid.TabIndex = 27;
			// 
			// dragDropFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(1128, 452);
			this.Controls.Add(this.anotherGrid);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.headerLbl);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.treeviewGrid);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "dragDropFrm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			((System.ComponentModel.ISupportInitialize)(this.treeviewGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.anotherGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		
		/// <summary>
		/// Appends ten TreeViewNodes in one AddRange call. Only the first cell is filled, with
		/// prefix + "Node" + i (for example "SubNode3"). The image index is random in [0, image
		/// count).
		/// </summary>
		private void AddNodes(FlyGrid grid,string prefix,NodeCollection nodes)
		{

			if(random == null ) random = new Random(grid.Images.Images.Count);
			Node[] newNodes = new Node[10];
			int imgIndex = 0;
			for(int i=0;i<newNodes.Length;i++)
			{
				imgIndex = random.Next(grid.Images.Images.Count);
				object[] cells = new object[grid.Columns.VisibleColumns.Length];
				cells[0] = prefix+"Node"+i.ToString();
				newNodes[i] = new TreeViewNode(cells,imgIndex);
				
			}
			nodes.AddRange(newNodes);
		}

		/// <summary>
		/// The first grid gets 10 roots, each with 10 children, each with 10 grandchildren, for
		/// 1110 nodes in all. The second grid gets 10 roots only. Each BeginInit is paired with
		/// EndInit in a finally block, so the grid leaves init mode even if filling throws.
		/// </summary>
		private void FillGrid(FlyGrid grid,FlyGrid secondGrid)
		{
			grid.BeginInit();
			try
			{
			
				Column col = new Column("Add");
				col.FitMode = ColumnFitMode.Fill;
				grid.Columns.Items.Add(col);
				// The |= keeps the options set by the designer and adds to them.
				grid.Columns.Options |= ColumnsOptions.MoveColumns|ColumnsOptions.ShowSizeMarks;

				//Nodes
			
				AddNodes(grid,"",grid.Rows.Items);
				// Iterates the roots just added, so each root receives its own ten children.
				foreach(Node node in grid.Rows.Items)
				{
					AddNodes(grid,"Sub",node.Items);
					foreach(Node subnode in node.Items)
					{
						AddNodes(grid,"Subsub",subnode.Items);
					}
					
				}
			}
			finally
			{
				grid.EndInit();
			}

			// The same handlers are attached to both grids, so nodes can also be moved from one
			// grid to the other.
			grid.DragDrop +=new DragEventHandler(grid_DragDrop);
			grid.DragEnter +=new DragEventHandler(grid_DragEnter);
			grid.DragOver+=new DragEventHandler(grid_DragOver);
			grid.DragLeave +=new EventHandler(grid_DragLeave);

			secondGrid.BeginInit();
			try
			{
			
				Column col = new Column("Add");
				col.FitMode = ColumnFitMode.Fill;
				secondGrid.Columns.Items.Add(col);
				secondGrid.Columns.Options |= ColumnsOptions.MoveColumns|ColumnsOptions.ShowSizeMarks;
				AddNodes(secondGrid,"",secondGrid.Rows.Items);
				
			}
			finally
			{
				secondGrid.EndInit();
			}
			secondGrid.DragDrop +=new DragEventHandler(grid_DragDrop);
			secondGrid.DragEnter +=new DragEventHandler(grid_DragEnter);
			secondGrid.DragOver+=new DragEventHandler(grid_DragOver);
			secondGrid.DragLeave +=new EventHandler(grid_DragLeave);
		}


		/// <summary>
		/// Offers Copy only for node payloads, either a NodeBase array or a single NodeBase.
		/// DragEnter and button1_DragOver reuse this test.
		/// </summary>
		private void textBox1_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( e.Data.GetDataPresent(typeof(NodeBase[])) || e.Data.GetDataPresent(typeof(NodeBase)))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
				e.Effect = DragDropEffects.None;
		}

		private void textBox1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			textBox1_DragOver(sender,e);
		}

		/// <summary>
		/// Writes one line per node, indented Depth*2+1 spaces; a node at depth 2 gets 5 spaces.
		/// When insertSubNodes is set, descendants follow in depth-first order. A non-string cell
		/// yields null, which concatenates as empty text.
		/// </summary>
		private void InsertNodeText(Node node,bool insertSubNodes)
		{
			string cellValue = node.GetCellValue(0) as string ;
			textBox1.Text += new string(' ',node.Depth*2+1)+cellValue+"\r\n";
			if(insertSubNodes && node.HasChildren)
			{
				foreach(Node subNode in node.Items)
				{
					InsertNodeText(subNode,insertSubNodes);
				}
			}
		}
		/// <summary>
		/// The array form is checked first; a single node is used only when no array is present.
		/// </summary>
		private void textBox1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
			bool insertSubNodes = checkBox1.Checked ;
			
			if(e.Data.GetDataPresent(typeof(NodeBase[])))
			{
				NodeBase[] objs = e.Data.GetData(typeof(NodeBase[])) as NodeBase[];
				foreach(Node node in objs)
				{
										
					InsertNodeText(node,insertSubNodes);
				}
			}
			else if(e.Data.GetDataPresent(typeof(NodeBase)))
			{
				Node node = e.Data.GetData(typeof(NodeBase)) as Node;
				InsertNodeText(node,insertSubNodes);
			}
		}


		private void button1_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			textBox1_DragOver(sender,e);
		}

		/// <summary>
		/// Sets the button image only when the payload holds a Bitmap; any other data leaves the
		/// button unchanged.
		/// </summary>
		private void button1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect = DragDropEffects.Copy;
			if(e.Data.GetDataPresent(typeof(Bitmap)))
			{
				Bitmap bmp = e.Data.GetData(typeof(Bitmap)) as Bitmap;
				button1.ImageAlign = ContentAlignment.MiddleCenter;
				button1.Image = bmp ;
			}
		}



		/// <summary>
		/// Drag events report screen coordinates, so the point is converted to client space before
		/// hit testing. A hit on a cell, tree lines or the head returns that row's node; any other
		/// hit returns null, meaning the grid root.
		/// </summary>
		private NodeBase GetTargetNode(FlyGrid grid,int x, int y)
		{
			Point pt = grid.PointToClient(new Point(x,y));
			HitTestInfo hit = grid.GetHitTestInfoAt(pt.X,pt.Y);
			if((hit.HitTest & (JalveVex.Windows.Forms.Grids.HitTest.Cell|JalveVex.Windows.Forms.Grids.HitTest.Lines|JalveVex.Windows.Forms.Grids.HitTest.Head))!=0)
			{
				return hit.port.Rows.GetNodeFromRow(hit.Row);
			}
			else
				return null;
		}
		/// <summary>
		/// Because &amp;&amp; binds tighter than ||, a single node is accepted when the target is
		/// null, or when the target neither reports the dragged node through HasAsParent nor is
		/// that node. An array is rejected as soon as any element fails that test. A null grid or
		/// an unknown payload returns false.
		/// </summary>
		private bool DragAccepted(IDataObject data,FlyGrid grid, int x,int y)
		{
			if(grid!=null)
			{
				NodeBase target = GetTargetNode(grid,x,y);
				NodeBase draggedNode ;
				if( data.GetDataPresent(typeof(NodeBase)))
				{
					draggedNode = data.GetData(typeof(NodeBase)) as NodeBase ;
					if(target == null || !target.HasAsParent(draggedNode) && draggedNode!=target)
					{
						return true;
					}
				}
				else if(data.GetDataPresent(typeof(NodeBase[])))
				{
					NodeBase[] draggedNodes = data.GetData(typeof(NodeBase[])) as NodeBase[];
					foreach(NodeBase dragged in draggedNodes)
							if(target !=null && (target.HasAsParent(dragged) || target == dragged) )
							{
								return false;
							}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Holds the node currently highlighted by drag feedback. The setter deselects the old node
		/// before selecting the new one, and does nothing when the value is unchanged.
		/// </summary>
		NodeBase dropTarget = null ;
		internal NodeBase DropTarget
		{
			set
			{
				if(value!=dropTarget)
				{
					if(dropTarget!=null)
					{
						dropTarget.Selected = false;
					}
					dropTarget = value ;
					if(dropTarget!=null)
						dropTarget.Selected = true;
				}
			}
		}

		/// <summary>
		/// Accepted drags highlight the target and allow all effects. Rejected drags clear the
		/// highlight and show None.
		/// </summary>
		private void grid_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.AllowedEffect !=DragDropEffects.None)
			{
				FlyGrid grid = sender as FlyGrid;
				if(grid!=null)
				{
					if(DragAccepted(e.Data,grid,e.X,e.Y))
					{
						NodeBase target = GetTargetNode(grid,e.X,e.Y);
						Point pt = grid.PointToClient(new Point(e.X,e.Y));
						// Hovering over the tree lines expands a collapsed target so its children
						// become reachable drop points. Lines is one of the hit kinds for which
						// GetTargetNode returns a row's node.
						if((grid.GetHitTestInfoAt(pt.X,pt.Y).HitTest & HitTest.Lines) !=0)
						{
							if(!target.Expanded)
								target.Expanded = true;
						}
						
						DropTarget = target ;
						e.Effect = DragDropEffects.All;
					}
					else
					{
						DropTarget = null;
						e.Effect = DragDropEffects.None;
					}
				}
			}
		}

		/// <summary>
		/// Acts only when Move is allowed. Each node is detached from its parent first, then added
		/// under the target, or at the root when the target is null. Nodes that the target reports
		/// through HasAsParent are skipped.
		/// </summary>
		private void grid_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if(e.AllowedEffect !=DragDropEffects.None)
			{
				FlyGrid grid = sender as FlyGrid;
				if(grid!=null)
				{
					if((e.AllowedEffect & DragDropEffects.Move)!=0)
					{
						NodeBase target = GetTargetNode(grid,e.X,e.Y);
						NodeBase obj,objparent;
						if( e.Data.GetDataPresent(typeof(NodeBase)))
						{
							obj = e.Data.GetData(typeof(NodeBase)) as NodeBase ;
							if(target == null)
							{
								objparent = obj.Parent;
								if(objparent !=null)
									objparent.Items.Remove(obj);
								grid.Rows.Items.Add(obj);
							}
							else 
								if(!target.HasAsParent(obj))
							{
								objparent = obj.Parent;
								if(objparent !=null)
									objparent.Items.Remove(obj);
								target.Items.Add(obj);
							}
						}
						else if(e.Data.GetDataPresent(typeof(NodeBase[])))
						{
							NodeBase[] objs = e.Data.GetData(typeof(NodeBase[])) as NodeBase[];
							foreach(NodeBase objs1 in objs)
							{
								obj = objs1;
								if(target == null)
								{
									objparent = obj.Parent;
									if(objparent !=null)
										objparent.Items.Remove(obj);
									grid.Rows.Items.Add(obj);
								}
								else 
									if(!target.HasAsParent(obj))
								{
									objparent = obj.Parent;
									if(objparent !=null)
										objparent.Items.Remove(obj);
									target.Items.Add(obj);
								}
				
							}
							// Selects the moved node only when exactly one node was dropped.
							if(objs.Length==1)
							{
								grid.Selected = objs[0];
							}
						}
						// Clears the highlight so the drop target does not stay selected after the
						// move.
						DropTarget = null;
					}
				}
			}
		}
		/// <summary>
		/// Resets any highlight left over from an earlier drag.
		/// </summary>
		private void grid_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			DropTarget = null;
		}
		/// <summary>
		/// Removes the highlight once the pointer leaves the grid.
		/// </summary>
		private void grid_DragLeave(object sender, System.EventArgs e)
		{
			DropTarget = null;
		}
		
	}
}
