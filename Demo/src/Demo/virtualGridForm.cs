/*
 * Shows a FlyGrid in virtual mode, where the grid asks the form for the row count and for each
 * cell's text through event handlers. Fill Grid hooks those handlers once, rebuilds the columns
 * from the column spinner and refreshes the rows. The row spinner and the node-kind radio buttons
 * reset the grid so it asks for its data again. InitNewNode picks a node class from the checked
 * radio button: styled nodes adjust colours around the grid's own painting, and custom-draw nodes
 * paint whole rows themselves. Export to CSV writes the visible columns and rows through a
 * TextWriter and reports progress through IProgress, which wraps the form's progress bar.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Styles;

namespace Demo
{
    public class virtualGridForm : Form
	{
		private FlyGrid virtualGrid;
        private GroupBox fillGridGroup;
		private Label colCountLbl;
		private Label rowCountLbl;
		private NumericUpDown rowCountUpDown;
		private NumericUpDown colCountUpDown;
		private Button fillGridBtn;
		private CheckBox rtlChkBox;
		private RadioButton virtualNodesOption;
		private RadioButton styledNodesOption;
		private RadioButton customDrawNodesOption;
		private Button exporttoCSV;
		private ProgressBar progressBar;
        private Button button1;
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// Keeps ExportToCsv independent of any control: Max is set once before the rows are
        /// written, and Value rises by one per row.
        /// </summary>
        public interface IProgress
        {
            int Max { get; set; }
            int Value { get; set; }
        }

        public virtualGridForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
            this.virtualGrid = new JalveVex.Windows.Forms.FlyGrid();
            this.fillGridGroup = new System.Windows.Forms.GroupBox();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.exporttoCSV = new System.Windows.Forms.Button();
            this.customDrawNodesOption = new System.Windows.Forms.RadioButton();
            this.styledNodesOption = new System.Windows.Forms.RadioButton();
            this.virtualNodesOption = new System.Windows.Forms.RadioButton();
            this.rtlChkBox = new System.Windows.Forms.CheckBox();
            this.fillGridBtn = new System.Windows.Forms.Button();
            this.colCountUpDown = new System.Windows.Forms.NumericUpDown();
            this.rowCountUpDown = new System.Windows.Forms.NumericUpDown();
            this.rowCountLbl = new System.Windows.Forms.Label();
            this.colCountLbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.virtualGrid)).BeginInit();
            this.fillGridGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colCountUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rowCountUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // virtualGrid
            // 
            this.virtualGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.virtualGrid.BackColor = System.Drawing.SystemColors.Info;
            this.virtualGrid.ForeColor = System.Drawing.SystemColors.WindowText;
            this.virtualGrid.Location = new System.Drawing.Point(8, 8);
            this.virtualGrid.Name = "virtualGrid";
            this.virtualGrid.Opacity = 1D;
            this.virtualGrid.Size = new System.Drawing.Size(1024, 328);
            this.virtualGrid.TabIndex = 18;
            // 
            // fillGridGroup
            // 
            this.fillGridGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)) ;
            this.fillGridGroup.Controls.Add(this.progressBar);
            this.fillGridGroup.Controls.Add(this.exporttoCSV);
            this.fillGridGroup.Controls.Add(this.customDrawNodesOption);
            this.fillGridGroup.Controls.Add(this.styledNodesOption);
            this.fillGridGroup.Controls.Add(this.virtualNodesOption);
            this.fillGridGroup.Controls.Add(this.rtlChkBox);
            this.fillGridGroup.Controls.Add(this.fillGridBtn);
            this.fillGridGroup.Controls.Add(this.colCountUpDown);
            this.fillGridGroup.Controls.Add(this.rowCountUpDown);
            this.fillGridGroup.Controls.Add(this.rowCountLbl);
            this.fillGridGroup.Controls.Add(this.colCountLbl);
            this.fillGridGroup.Location = new System.Drawing.Point(8, 344);
            this.fillGridGroup.Name = "fillGridGroup";
            this.fillGridGroup.Size = new System.Drawing.Size(1026, 88);
            this.fillGridGroup.TabIndex = 21;
            this.fillGridGroup.TabStop = false;
            this.fillGridGroup.Text = "Fill Virtual Grid";
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(752, 56);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(264, 16);
            this.progressBar.TabIndex = 32;
            // 
            // exporttoCSV
            // 
            this.exporttoCSV.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.exporttoCSV.Enabled = false;
            this.exporttoCSV.Location = new System.Drawing.Point(888, 16);
            this.exporttoCSV.Name = "exporttoCSV";
            this.exporttoCSV.Size = new System.Drawing.Size(128, 32);
            this.exporttoCSV.TabIndex = 31;
            this.exporttoCSV.Text = "Export to &CSV";
            this.exporttoCSV.Click += new System.EventHandler(this.exporttoCSV_Click);
            // 
            // customDrawNodesOption
            // 
            this.customDrawNodesOption.Location = new System.Drawing.Point(496, 64);
            this.customDrawNodesOption.Name = "customDrawNodesOption";
            this.customDrawNodesOption.Size = new System.Drawing.Size(168, 16);
            this.customDrawNodesOption.TabIndex = 30;
            this.customDrawNodesOption.Text = "CustomDraw Nodes";
            this.customDrawNodesOption.CheckedChanged += new System.EventHandler(this.virtualNodesOption_CheckedChanged);
            // 
            // styledNodesOption
            // 
            this.styledNodesOption.Location = new System.Drawing.Point(496, 40);
            this.styledNodesOption.Name = "styledNodesOption";
            this.styledNodesOption.Size = new System.Drawing.Size(168, 16);
            this.styledNodesOption.TabIndex = 29;
            this.styledNodesOption.Text = "Styled Nodes";
            this.styledNodesOption.CheckedChanged += new System.EventHandler(this.virtualNodesOption_CheckedChanged);
            // 
            // virtualNodesOption
            // 
            this.virtualNodesOption.Checked = true;
            this.virtualNodesOption.Location = new System.Drawing.Point(496, 16);
            this.virtualNodesOption.Name = "virtualNodesOption";
            this.virtualNodesOption.Size = new System.Drawing.Size(168, 16);
            this.virtualNodesOption.TabIndex = 28;
            this.virtualNodesOption.TabStop = true;
            this.virtualNodesOption.Text = "Virtual Nodes";
            this.virtualNodesOption.CheckedChanged += new System.EventHandler(this.virtualNodesOption_CheckedChanged);
            // 
            // rtlChkBox
            // 
            this.rtlChkBox.Location = new System.Drawing.Point(360, 24);
            this.rtlChkBox.Name = "rtlChkBox";
            this.rtlChkBox.Size = new System.Drawing.Size(104, 16);
            this.rtlChkBox.TabIndex = 27;
            this.rtlChkBox.Text = "RightToLeft";
            this.rtlChkBox.CheckedChanged += new System.EventHandler(this.rtlChkBox_CheckedChanged);
            // 
            // fillGridBtn
            // 
            this.fillGridBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fillGridBtn.Location = new System.Drawing.Point(752, 16);
            this.fillGridBtn.Name = "fillGridBtn";
            this.fillGridBtn.Size = new System.Drawing.Size(128, 32);
            this.fillGridBtn.TabIndex = 25;
            this.fillGridBtn.Text = "Fill &Grid";
            this.fillGridBtn.Click += new System.EventHandler(this.fillGridBtn_Click);
            // 
            // colCountUpDown
            // 
            this.colCountUpDown.Location = new System.Drawing.Point(16, 40);
            this.colCountUpDown.Maximum = new decimal(new int[] {
                                                                    2000,
                                                                    0,
                                                                    0,
                                                                    0});
            this.colCountUpDown.Minimum = new decimal(new int[] {
                                                                    1,
                                                                    0,
                                                                    0,
                                                                    0});
            this.colCountUpDown.Name = "colCountUpDown";
            this.colCountUpDown.Size = new System.Drawing.Size(152, 22);
            this.colCountUpDown.TabIndex = 24;
            this.colCountUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colCountUpDown.ThousandsSeparator = true;
            this.colCountUpDown.Value = new decimal(new int[] {
                                                                  500,
                                                                  0,
                                                                  0,
                                                                  0});
            // 
            // rowCountUpDown
            // 
            this.rowCountUpDown.Location = new System.Drawing.Point(200, 40);
            this.rowCountUpDown.Maximum = new decimal(new int[] {
                                                                    100000,
                                                                    0,
                                                                    0,
                                                                    0});
            this.rowCountUpDown.Minimum = new decimal(new int[] {
                                                                    1,
                                                                    0,
                                                                    0,
                                                                    0});
            this.rowCountUpDown.Name = "rowCountUpDown";
            this.rowCountUpDown.Size = new System.Drawing.Size(152, 22);
            this.rowCountUpDown.TabIndex = 23;
            this.rowCountUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.rowCountUpDown.ThousandsSeparator = true;
            this.rowCountUpDown.Value = new decimal(new int[] {
                                                                  1000,
                                                                  0,
                                                                  0,
                                                                  0});
            this.rowCountUpDown.ValueChanged += new System.EventHandler(this.rowCountUpDown_ValueChanged);
            // 
            // rowCountLbl
            // 
            this.rowCountLbl.Location = new System.Drawing.Point(192, 16);
            this.rowCountLbl.Name = "rowCountLbl";
            this.rowCountLbl.Size = new System.Drawing.Size(80, 16);
            this.rowCountLbl.TabIndex = 22;
            this.rowCountLbl.Text = "Rows Count:";
            // 
            // colCountLbl
            // 
            this.colCountLbl.Location = new System.Drawing.Point(8, 16);
            this.colCountLbl.Name = "colCountLbl";
            this.colCountLbl.Size = new System.Drawing.Size(104, 16);
            this.colCountLbl.TabIndex = 21;
            this.colCountLbl.Text = "Columns Count:";
            // 
            // virtualGridForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(1048, 436);
            this.Controls.Add(this.fillGridGroup);
            this.Controls.Add(this.virtualGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "virtualGridForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.virtualGrid)).EndInit();
            this.fillGridGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.colCountUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rowCountUpDown)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// The handlers are attached only while Rows.VirtualMode is still false, so repeated clicks
		/// never subscribe twice. EndInit sits in finally so the grid does not stay in its init
		/// state if adding a column throws.
		/// </summary>
		private void fillGridBtn_Click(object sender, EventArgs e)
		{
			if(!virtualGrid.Rows.VirtualMode)
			{
				virtualGrid.VirtualMode_GetCount += new JalveVex.Windows.Forms.Data.GetCountHandler(VM_GetCount);
				virtualGrid.VirtualMode_GetNodeCellValue += new JalveVex.Windows.Forms.Data.GetCellValueHandler(VM_GetNodeCellValue);
				virtualGrid.VirtualMode_SetNodeCellValue += new JalveVex.Windows.Forms.Data.SetCellValueHandler(VM_SetNodeCellValue);
				virtualGrid.VirtualMode_InitNewNode += new JalveVex.Windows.Forms.Data.InitNewNodeHandler(virtualGrid_VirtualMode_InitNewNode);
				virtualGrid.Rows.VirtualMode = true;
			}
			virtualGrid.BeginInit();
			try
			{
                virtualGrid.Columns.Items.Clear();
				// With the default spinner value of 500, this creates Col0 through Col499.
				for(int col = 0; col < colCountUpDown.Value; col++)
					virtualGrid.Columns.Items.Add(new Column("Col" + col.ToString()));
			}
			finally
			{
				virtualGrid.EndInit();
			}
			virtualGrid.Rows.RefreshNodes();
			exporttoCSV.Enabled = true;
		}

		/// <summary>
		/// Reads the spinner on every call, so a new row count only needs the reset done in
		/// rowCountUpDown_ValueChanged.
		/// </summary>
		int VM_GetCount(NodeBase sender)
		{
			return (int)rowCountUpDown.Value;
		}

		/// <summary>
		/// Maps the field index to its column; for example, node 3 in column Col7 yields
		/// "Cell[3],[Col7]".
		/// </summary>
		object VM_GetNodeCellValue(object sender, NodeBase node, int index)
		{
			Column col = virtualGrid.Columns.FieldMapColumnFromIndex(index);
			return string.Format("Cell[{0}],[{1}]", node.Index, col.Caption);
		}

		private void VM_SetNodeCellValue(object sender, NodeBase node, int index, object value)
		{
		}

		/// <summary>
		/// Reset drops the existing nodes so the grid queries VM_GetCount again.
		/// </summary>
		private void rowCountUpDown_ValueChanged(object sender, EventArgs e)
		{
			virtualGrid.Rows.Reset();
			virtualGrid.Invalidate();
		}

		/// <summary>
		/// The checked option is read when each node is created, so a switch reaches existing rows
		/// only after virtualNodesOption_CheckedChanged resets them.
		/// </summary>
		NodeBase virtualGrid_VirtualMode_InitNewNode(object sender, NodeBase parent, int index)
		{
			if(this.styledNodesOption.Checked)
				return new StyledVirtualNode(parent);
			if(this.customDrawNodesOption.Checked)
				return new CustomDrawVirtualNode(parent);
			return null;
		}

		private void rtlChkBox_CheckedChanged(object sender, EventArgs e)
		{
			virtualGrid.RightToLeft = this.rtlChkBox.Checked ? RightToLeft.Yes : RightToLeft.No;
		}

		/// <summary>
		/// All three radio buttons share this handler, and it runs for both the button being
		/// cleared and the one being checked. Clearing RootNode makes the grid build fresh nodes
		/// through InitNewNode.
		/// </summary>
		private void virtualNodesOption_CheckedChanged(object sender, EventArgs e)
		{
			virtualGrid.Rows.Reset();
			virtualGrid.Rows.RootNode = null;
			virtualGrid.Invalidate();
		}

		internal class CustomDrawVirtualNode : VirtualNode, ICustomDrawNode
		{
            public CustomDrawVirtualNode(NodeBase parent) : base(parent)
            {}

			//cache this brush:
			static Brush nonSelectedBackgroundBrushEven = null;
            /// <summary>
            /// Row 4 gets the gold brush and row 5 the system Window brush. The gold brush is
            /// created once on first use and shared by every instance.
            /// </summary>
            internal static Brush NonSelectedBackgroundBrush(int row)
            {
                if (row % 2 == 0)
                {
                    if (nonSelectedBackgroundBrushEven == null)
                        nonSelectedBackgroundBrushEven = new SolidBrush(Color.Gold);
                    return nonSelectedBackgroundBrushEven;
                }
                return System.Drawing.SystemBrushes.Window;
            }
 
            public void PaintNode(CellDrawInfo dci)
			{
				Column[] visColumns = dci.grid.Columns.VisibleColumns;
				FlyGrid grd = dci.grid.FlyGrid;

				// Walks the visible columns from RightCol down to LeftCol.
				for(int col = dci.RightCol; col >= dci.LeftCol; col--)
				{
					dci.currentColumn = visColumns[col];
					dci.col = col;
					
					// A cell is drawn as selected only outside preview, and only when its column
					// is selected or FullRowSelect is on.
					dci.cellSelected = dci.node.Selected && !dci.Preview 
						&& (dci.currentColumn.Selected || (grd.Options & (GridOptions.FullRowSelect)) != 0);
					dci.currentBrush = dci.cellSelected ?
						(dci.Focused ? SystemBrushes.Highlight : SystemBrushes.Control) 
						: NonSelectedBackgroundBrush(dci.row);
					dci.customForeColor = dci.cellSelected ? SystemColors.Window : Color.Empty;
						
					dci.cellRect = dci.grid.GetRectangle(dci.Location, dci.ClientRect, col, dci.row);
					// An empty rectangle means the cell is off screen.
					if(dci.cellRect.IsEmpty)
						continue;
					
					// Under right-to-left layout with grid lines, shifts the cell right by one
					// line width.
					if(dci.RightToLeft && (grd.Options & GridOptions.GridLines) != 0)
						dci.cellRect.Offset(grd.LineWidth, 0);											
					dci.cellRect.Height = dci.rowRect.Height;

					// Fills and paints only cells that touch the clip area.
					if(dci.clipRect.IntersectsWith(dci.cellRect))
					{
						dci.g.FillRectangle(dci.currentBrush, dci.cellRect);
						dci.currentColumn.PaintCell(dci);
					}
				}
			}
        }

		internal class StyledVirtualNode : VirtualNode, IStyledNode
		{
			public StyledVirtualNode(NodeBase parent) : base(parent)
			{
			}

			/// <summary>
			/// Even unselected rows get gray text on light cyan, even selected rows get
			/// Info-coloured text, and odd rows keep the defaults.
			/// </summary>
			public void OnBeginPaint(CellDrawInfo info)
			{
                if (info.row % 2 == 0)
                {
                    if (info.cellSelected)
                    {
                        info.customForeColor = SystemColors.Info;
                    }
                    else
                    {
                        info.customForeColor = Color.Gray;
                        info.customBackColor = Color.LightCyan;
                    }
                }
			}

            public void OnEndPaint(CellDrawInfo info)
			{
				// The back colour is set only together with the fore colour, so checking the fore
				// colour is enough to clear both before the next cell.
				if(info.customForeColor != Color.Empty)
				{
					info.customForeColor = Color.Empty;
					info.customBackColor = Color.Empty;
				}
			}
		}

        /// <summary>
        /// Writes a header line of captions, then one line per row. A value that contains a comma,
        /// such as a,b, is written as "a,b" in quotes. The separator check against lastColumn
        /// leaves no trailing comma. With no visible columns, the lookup of Length-1 throws.
        /// </summary>
        void ExportToCsv(FlyGrid flyGrid, System.IO.TextWriter sw, IProgress progress)
		{
			Column[] visColumns = flyGrid.Columns.VisibleColumns;
			Column lastColumn = visColumns[visColumns.Length-1];
			progress.Max = flyGrid.Rows.Items.Count;
			string buff = string.Empty;
            foreach (Column col in visColumns)
			{
				string text = col.Caption;
				if(text.IndexOf(',') != -1)
					text = "\"" + text + "\"";
				buff += text;
				if(col != lastColumn)
					buff += ',';
			}
			sw.WriteLine(buff);
            foreach (NodeBase node in flyGrid.Rows.Items)
			{
				buff = string.Empty;
				foreach(Column col in visColumns)
				{
					string text = col.GetTextValue(node);
					if(text.IndexOf(',') != -1)
						text = "\"" + text + "\"";
					buff += text;
					if(col != lastColumn)
						buff += ',';
				}
				sw.WriteLine(buff);
				progress.Value++;
			}
		}

		/// <summary>
		/// Passes Max and Value straight to the ProgressBar, so a Value above Maximum raises that
		/// control's range exception.
		/// </summary>
		public class ProgressWrapper : IProgress
		{
			ProgressBar pbar;
			public ProgressWrapper(ProgressBar pbar)
			{
				this.pbar = pbar;
			}

			#region IProgress Members

			public int Max
			{
				get
				{
					return this.pbar.Maximum;
				}
				set
				{
					this.pbar.Maximum = value;
				}
			}

			public int Value
			{
				get
				{
					return this.pbar.Value;
				}
				set
				{
					this.pbar.Value = value;
				}
			}

			#endregion
		}

		private void exporttoCSV_Click(object sender, System.EventArgs e)
		{
			SaveFileDialog fileSelector = new SaveFileDialog();
			fileSelector.Title = "Export to CSV";
			fileSelector.Filter = "Comma separated files (*.csv)|*.csv|All files (*.*)|*.*";
			fileSelector.FilterIndex = 1;
			fileSelector.OverwritePrompt = true;
			//Get main form and pass it as owner for dialogue...
			Form owner = Control.FromHandle(Process.GetCurrentProcess().MainWindowHandle) as Form;
			// The export button is disabled while writing and re-enabled in finally.
			if(fileSelector.ShowDialog(owner) == DialogResult.OK)
			{
				this.exporttoCSV.Enabled = false;
				using(System.IO.Stream stream = System.IO.File.Create(fileSelector.FileName))
				{
					try
					{
						// Lets the form repaint after the dialog closes, before the long write
						// loop starts.
						Application.DoEvents();
						IProgress progress = new ProgressWrapper(this.progressBar);
						System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
						ExportToCsv(this.virtualGrid, writer, progress);
						// The writer is never disposed, so Flush is what pushes the buffered text
						// to the stream before it closes.
						writer.Flush();
						progress.Value = 0;
					}
					finally
					{
						stream.Close();
						this.exporttoCSV.Enabled = true;
					}
				}
			}
		}


    }
}
