/*
 * Shows a file as a hex dump in a virtual-mode FlyGrid, sixteen bytes per row, and keeps byte
 * edits in memory only, since the file is opened for reading. The form creates one StreamFetcher
 * per loaded file. Its constructor opens the file, and Connect hooks the grid's count, get and set
 * events and builds the columns. The grid then asks GetCount for the row count and
 * GetNodeCellValue for each cell; that method reads the row into a one-row cache and overlays
 * edited bytes from a hashtable keyed by file position. Disposing the fetcher unhooks the events,
 * drops the columns and edits, and closes the file.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Drawing;

namespace Demo
{
	public class HexEditor : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button loadFileBtn;
		private JalveVex.Windows.Forms.FlyGrid hexEdit;
		private System.Windows.Forms.Button copySelectionBtn;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox useStylistChkbox;
		private System.Windows.Forms.CheckBox stripedRowsChkBox;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// Feeds the grid's virtual-mode callbacks from an open FileStream, so rows are read on
		/// demand rather than loading the whole file.
		/// </summary>
		internal class StreamFetcher:IDisposable
		{
			private FileStream fs=null;
			private BinaryReader br=null;
			private FlyGrid grid=null;
			/// <summary>
			/// Set only while Dispose runs, so GetCount reports zero rows if the grid queries
			/// during teardown.
			/// </summary>
			private bool disposing=false;

			/// <summary>
			/// File offset of the row held in cache; -1 means nothing is cached and forces the next
			/// read.
			/// </summary>
			private int cachedOffset=-1;
			private byte[] cache=null;
			/// <summary>
			/// Edited bytes as file position to byte. It stays null until the first edit, and is
			/// created through the Changes property.
			/// </summary>
			private Hashtable changes=null;

			internal StreamFetcher(string fileName, FlyGrid grid)
			{
				fs=new FileStream(fileName, FileMode.Open, FileAccess.Read);
				br=new BinaryReader(fs);
				this.grid=grid;
				Connect(grid);
			}

			public void Dispose()
			{
				disposing=true;
				try
				{
					Disconnect(grid);
					if ( changes!=null ) changes.Clear();
					if ( fs!=null )
					{
						fs.Close();
						fs=null;
					}
				}
				finally
				{
					disposing=false;
				}
			}

			#region Grid initializing
			private int GetColWidth(FlyGrid grid, int charsCount)
			{
				// Measures a run of 'W' characters in the grid font and adds 4 pixels of padding.
				// This sizes a column to fit that many characters.
				using(Graphics g=grid.CreateGraphics())
					return (int)g.MeasureString(new string('W', charsCount), grid.Font).Width + 4;
			}
			
			private void PrepareGrid(FlyGrid grid)
			{
				grid.Options&=~(GridOptions.DragDropSource|GridOptions.DragDropTarget|GridOptions.AutoDragScroll|
					GridOptions.AutoHeaderHeight|GridOptions.AlwaysEditMode);
				grid.Options|=GridOptions.ShowVerticalHeaders|GridOptions.Editable;
				grid.Rows.Options&=~RowsOptions.ShowSelectionBorders;
				// Builds 19 columns whose positions match the index switch in GetNodeCellValue:
				// offset (0), bytes 0-7 (1-8), separator (9), bytes 8-F (10-17) and contents text
				// (18).
				grid.Columns.Options=ColumnsOptions.CanSort;

				JalveVex.Windows.Forms.Grids.Column col=new JalveVex.Windows.Forms.Grids.Column("Offset");
				col.ReadOnly=true;
				col.TextAlign=ContentAlignment.MiddleRight;
				col.Width=GetColWidth(grid, 9); // "9FFFFFFF:".Length;
				grid.Columns.Items.Add(col);

				int hexColWidth=GetColWidth(grid, 2); // "FF".Length;
				for(int i=0; i<8; i++)
				{
					col=new JalveVex.Windows.Forms.Grids.Column(i.ToString("X"));
					col.Width=hexColWidth;
					grid.Columns.Items.Add(col);
				}

				grid.Columns.Items.Add(new SeparatorColumn("s1"));

				for(int i=8; i<16; i++)
				{
					col=new JalveVex.Windows.Forms.Grids.Column(i.ToString("X"));
					col.Width=hexColWidth;
					grid.Columns.Items.Add(col);
				}

				JalveVex.Windows.Forms.Grids.Column textCol=new JalveVex.Windows.Forms.Grids.Column("Contents");
				textCol.ReadOnly=true;
				textCol.TextAlign=ContentAlignment.BottomLeft;
				textCol.Width=GetColWidth(grid, 16);
				grid.Columns.Items.Add(textCol);

				// Pins the offset column on the left and the contents column on the right, so they
				// stay visible when scrolling horizontally.
				grid.Columns.LeftFixedColumns=1;
				grid.Columns.RightFixedColumns=1;
				grid.Rows.VirtualMode=true;
			}

			#endregion
			#region Overriden handlers

			// Most interesting bit -  returns count of rows 16 bytes each
			internal int GetCount(NodeBase sender)
			{
				// Rounds up so a short final row still gets a line. For example, a 33-byte file
				// gives 33/16 = 2 plus one for the 1-byte remainder, so 3 rows.
				if ( fs!=null && !disposing )
				{
					int count=(int)(fs.Length/16);
					if ( (fs.Length%16) > 0 ) count++;
					return count;
				}
				else return 0;
			}

			/// <summary>
			/// Caches a single row. Repeated cell requests for the same row reuse it, and any
			/// change of row re-seeks and rereads.
			/// </summary>
			private void CheckCache(int offset)
			{
				if ( offset!=cachedOffset )
				{
					br.BaseStream.Position=offset;
					// ReadBytes returns fewer than 16 bytes at end of file, so cache.Length can be
					// shorter on the last row.
					cache=br.ReadBytes(16);
					if ( changes!=null )
					{
						for(int i=0; i<cache.Length; i++)
						{
							int pos=offset+i;
							if ( Changes.Contains(pos) )
								cache[i]=(byte)Changes[pos];

						}
					}
					cachedOffset=offset;
				}

			}

			private static string ByteArrayToPrintableString(byte[] array)
			{
				char[] chars=Encoding.ASCII.GetChars(array);
				for(int i=0; i<chars.Length; i++)
					if ( !Char.IsLetterOrDigit(chars[i]) ) chars[i]='.';
				return new string(chars);
			}

			internal object GetNodeCellValue(object sender, NodeBase node, int index)
			{
				// Row N starts at file offset N*16. For example, row 3 maps to offset 0x30.
				int offset=node.Index*16;
				CheckCache(offset);
				switch(index)
				{
					case 0:
						return String.Format("{0:X8}:",offset);
					case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8:
						// Column index 1 maps to byte 0 of the row. Past the end of a short last
						// row the cell is blank: in a 4-byte row, index 5 gives 4, which is not
						// less than 4.
						if ( index-1<cache.Length ) return cache[index-1].ToString("X2");
						else return string.Empty;
					case 9:
						return " ";
					case 10: case 11: case 12: case 13: case 14: case 15: case 16: case 17:
						// Skips the separator column, so index 10 maps to byte 8 and index 17 to
						// byte 15.
						if ( index-2<cache.Length ) return cache[index-2].ToString("X2");
						else return string.Empty;
					case 18: 
						return ByteArrayToPrintableString(cache);
					default: return string.Empty;
				}
			}

			internal Hashtable Changes
			{
				get
				{
					if ( changes==null ) changes=new Hashtable();
					return changes;
				}
			}

			/// <summary>
			/// Turns a column index back into a file position using the same mapping as
			/// GetNodeCellValue. Index 12 on row 2 gives 32 + 10 = 42.
			/// </summary>
			internal void SetNodeCellValue(object sender, NodeBase node, int index, object value)
			{
				int offset=node.Index*16;
				switch(index)
				{
					case 1: case 2: case 3: case 4: case 5: case 6: case 7: case 8:
						offset+=index-1;
						break;
					case 10: case 11: case 12: case 13: case 14: case 15: case 16: case 17:
						offset+=index-2;
						break;
				}
				try
				{
					// Input must parse as a hex byte (00 to FF). On a parse failure, the message
					// box reports it and no change is recorded.
					byte val=Byte.Parse((string)value, System.Globalization.NumberStyles.HexNumber);
					Changes[offset]=val;
					// Clears the cache so the next read reloads the row with the new edit
					// overlaid.
					cachedOffset=-1;
				}
				catch(Exception x)
				{
					MessageBox.Show(x.Message, "Exception Occured:");
				}
			}

			#endregion
			#region Events management
			internal void Connect(FlyGrid grid)
			{
				// Handlers are attached before the columns are built, so the grid can query them
				// as soon as virtual mode is turned on.
				grid.VirtualMode_GetCount+=new GetCountHandler(GetCount);
				grid.VirtualMode_GetNodeCellValue+=new GetCellValueHandler(GetNodeCellValue);
				grid.VirtualMode_SetNodeCellValue+=new SetCellValueHandler(SetNodeCellValue);
				PrepareGrid(grid);
			}

			internal void Disconnect(FlyGrid grid)
			{
				// Removal works with new delegate instances because delegates compare equal when
				// they share target and method.
				grid.VirtualMode_GetCount-=new GetCountHandler(GetCount);
				grid.VirtualMode_GetNodeCellValue-=new GetCellValueHandler(GetNodeCellValue);
				grid.VirtualMode_SetNodeCellValue-=new SetCellValueHandler(SetNodeCellValue);
				// Clearing the columns lets the next fetcher's PrepareGrid build a fresh layout
				// without duplicates.
				grid.Columns.Items.Clear();
			}

			#endregion

			public class ColumnWithBorders:Column
			{
				[Flags]
				public enum ColumnBorders
				{
					None=0x00,
					Left=0x01,
					Right=0x02
				}
				public ColumnBorders borders=ColumnBorders.None;
				int borderWidth=1;
				Color borderColor=Color.Black;

				public ColumnWithBorders(string fieldName) : base(fieldName, fieldName) {}
				[System.ComponentModel.DefaultValue(ColumnBorders.None)]
				public ColumnBorders Borders
				{
					get { return borders; }
					set {
						if ( borders!=value )
						{
							borders=value;
							OnChanged(InvalidationMode.InvalidateCells, false);
						}
					}
				}
				[System.ComponentModel.DefaultValue(1)]
				public int BorderWidth
				{
					get { return borderWidth; }
					set {
						if ( borderWidth!=value )
						{
							borderWidth=value;
							OnChanged(InvalidationMode.InvalidateCells, false);
						}
					}
				}
				public Color BorderColor
				{
					get { return borderColor; }
					set {
						if ( borderColor!=value )
						{
							borderColor=value;
							OnChanged(InvalidationMode.InvalidateCells, false);
						}
					}
				}
				public bool ShouldSerializeBorderColor()
				{
					return borderColor!=Color.Black;
				}

				private Rectangle ApplyBorders(Rectangle r)
				{
					// Cell content is inset only when the width exceeds 1, so a 1-pixel border is
					// drawn over the content's edge.
					if ( Borders!=ColumnBorders.None && BorderWidth>1 )
					{
						if ( (Borders & ColumnBorders.Left)!=0 )
						{
							r.X+=BorderWidth;
							r.Width-=BorderWidth;
						}
						if ( (Borders & ColumnBorders.Right)!=0 )
						{
							r.Width-=BorderWidth;
						}
					}
					return r;
				}

				public override Rectangle GetEditableCellRect(Point location, FlyGridViewPort context, FlyGridViewPort grid, NodeBase node)
				{
					Rectangle r=base.GetEditableCellRect(location, context, grid, node);
					return ApplyBorders(r);
				}
		
				public override void PaintCellValue(CellDrawInfo dci)
				{
					Rectangle before=dci.cellRect;
					dci.cellRect=ApplyBorders(dci.cellRect);

					base.PaintCellValue(dci);

					if ( Borders!=ColumnBorders.None )
					{
						using(Pen p=new Pen(BorderColor, BorderWidth) )
						{
							// Uses integer division, so a width of 3 gives an offset of 1. Lines
							// are drawn against the original cell rectangle, which is kept in
							// before.
							float halfWidth=BorderWidth>1?BorderWidth/2:0;
							if ( (Borders & ColumnBorders.Left)!=0 )
							{
								PointF pt1=new PointF(before.Left+halfWidth, dci.cellRect.Y);
								PointF pt2=new PointF(before.Left+halfWidth, dci.cellRect.Bottom);
								dci.g.DrawLine(p, pt1, pt2);
							}
							if ( (Borders & ColumnBorders.Right)!=0 )
							{
								PointF pt1=new PointF(before.Right-halfWidth, dci.cellRect.Y);
								PointF pt2=new PointF(before.Right-halfWidth, dci.cellRect.Bottom);
								dci.g.DrawLine(p, pt1, pt2);
							}
						}
					}
				}
			}
			public class SeparatorColumn:Column
			{
				/// <summary>
				/// Has a fixed width of 16, is read-only and cannot be sized or selected; each
				/// setter ignores its value.
				/// </summary>
				public SeparatorColumn(string fieldName):base(" ", fieldName) {}
				[System.ComponentModel.DefaultValue(true)]
				public override bool ReadOnly
				{
					get { return true; }
					set  {}
				}
				public override int Width
				{
					get { return 16; }
					set {}
				}
				[System.ComponentModel.DefaultValue(false)]
				public override bool AllowSizing
				{
					get { return false; }
					set {}
				}
				[System.ComponentModel.DefaultValue(false)]
				public override bool AllowSelect
				{
					get { return false; }
					set {}
				}
				public override void PaintCellValue(CellDrawInfo dci)
				{
					using(Pen p=new Pen(dci.grid.FlyGrid.LineColor))
					{
						// Draws one vertical line through the cell's centre and no value. For a
						// cell at X=100 with width 16, the line is at x=108.
						int x=dci.cellRect.X + dci.cellRect.Width/2;
						Point pt1=new Point(x, dci.cellRect.Y);
						Point pt2=new Point(x, dci.cellRect.Bottom);
						dci.g.DrawLine(p, pt1, pt2);
					}
				}
			}
		}

		private StreamFetcher fetcher=null;

		public HexEditor()
		{
			InitializeComponent();
			// Subscribed after InitializeComponent, because hexEdit is created there.
			hexEdit.SelectionChanged +=new EventHandler(hexEdit_SelectionChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.hexEdit = new JalveVex.Windows.Forms.FlyGrid();
			this.loadFileBtn = new System.Windows.Forms.Button();
			this.copySelectionBtn = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.useStylistChkbox = new System.Windows.Forms.CheckBox();
			this.stripedRowsChkBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.hexEdit)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// hexEdit
			// 
			this.hexEdit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.hexEdit.BackColor = System.Drawing.SystemColors.Info;
			this.hexEdit.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.hexEdit.ForeColor = System.Drawing.SystemColors.WindowText;
			this.hexEdit.Location = new System.Drawing.Point(8, 8);
			this.hexEdit.Name = "hexEdit";
			this.hexEdit.Opacity = 1;
			this.hexEdit.Rows.DefaultRowHeight = 23;
			this.hexEdit.Size = new System.Drawing.Size(712, 288);
			this.hexEdit.TabIndex = 19;
			// 
			// loadFileBtn
			// 
			this.loadFileBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.loadFileBtn.Location = new System.Drawing.Point(8, 312);
			this.loadFileBtn.Name = "loadFileBtn";
			this.loadFileBtn.Size = new System.Drawing.Size(128, 32);
			this.loadFileBtn.TabIndex = 20;
			this.loadFileBtn.Text = "&Load File";
			this.loadFileBtn.Click += new System.EventHandler(this.loadFileBtn_Click);
			// 
			// copySelectionBtn
			// 
			this.copySelectionBtn.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.copySelectionBtn.Enabled = false;
			this.copySelectionBtn.Location = new System.Drawing.Point(144, 312);
			this.copySelectionBtn.Name = "copySelectionBtn";
			this.copySelectionBtn.Size = new System.Drawing.Size(128, 32);
			this.copySelectionBtn.TabIndex = 21;
			this.copySelectionBtn.Text = "&Copy Selection";
			this.copySelectionBtn.Click += new System.EventHandler(this.copySelectionBtn_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.groupBox1.Controls.Add(this.stripedRowsChkBox);
			this.groupBox1.Controls.Add(this.useStylistChkbox);
			this.groupBox1.Location = new System.Drawing.Point(288, 304);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(432, 48);
			this.groupBox1.TabIndex = 23;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Stylist";
			// 
			// useStylistChkbox
			// 
			this.useStylistChkbox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.useStylistChkbox.Location = new System.Drawing.Point(16, 24);
			this.useStylistChkbox.Name = "useStylistChkbox";
			this.useStylistChkbox.Size = new System.Drawing.Size(104, 16);
			this.useStylistChkbox.TabIndex = 23;
			this.useStylistChkbox.Text = "Use Stylist";
			this.useStylistChkbox.CheckedChanged += new System.EventHandler(this.useStylistChkbox_CheckedChanged);
			// 
			// stripedRowsChkBox
			// 
			this.stripedRowsChkBox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.stripedRowsChkBox.Enabled = false;
			this.stripedRowsChkBox.Location = new System.Drawing.Point(128, 24);
			this.stripedRowsChkBox.Name = "stripedRowsChkBox";
			this.stripedRowsChkBox.Size = new System.Drawing.Size(104, 16);
			this.stripedRowsChkBox.TabIndex = 24;
			this.stripedRowsChkBox.Text = "Striped Rows";
			this.stripedRowsChkBox.CheckedChanged += new System.EventHandler(this.stripedRowsChkBox_CheckedChanged);
			// 
			// HexEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(728, 356);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.copySelectionBtn);
			this.Controls.Add(this.loadFileBtn);
			this.Controls.Add(this.hexEdit);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "HexEditor";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "HexEditor";
			this.Closed += new System.EventHandler(this.HexEditor_Closed);
			((System.ComponentModel.ISupportInitialize)(this.hexEdit)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void loadFileBtn_Click(object sender, EventArgs e)
		{
			OpenFileDialog ofd=new OpenFileDialog();
			ofd.Filter="Executables (*.exe;*.dll)|*.exe;*.dll|All files (*.*)|*.*";
			// FilterIndex is 1-based, so 2 preselects "All files".
			ofd.FilterIndex=2;
			if ( ofd.ShowDialog(this)==DialogResult.OK )
			{
				// Releases the previous file and its grid hooks before a new fetcher rebuilds the
				// columns.
				if ( fetcher!=null ) fetcher.Dispose();
				fetcher=new HexEditor.StreamFetcher(ofd.FileName, hexEdit);
			}		
		}

		private void HexEditor_Closed(object sender, EventArgs e)
		{
			// Closes the open file when the form closes.
			if ( fetcher!=null ) fetcher.Dispose();
		}

		private void hexEdit_SelectionChanged(object sender, EventArgs e)
		{
			// Enables Copy Selection only while the grid has a selection.
			copySelectionBtn.Enabled=hexEdit.Rows.HasSelection;
		}

		private void copySelectionBtn_Click(object sender, EventArgs e)
		{
			NodeBase[] nodes=hexEdit.Rows.SelectedNodes;
			ArrayList cols=new ArrayList();
			// Keeps only selected visible columns, in their visible order.
			foreach(Column c in hexEdit.Columns.VisibleColumns )
				if ( c.Selected ) cols.Add(c);
			Column[] cl=(Column[])cols.ToArray(typeof(Column));

			string s=string.Empty;
			// Produces tab-separated cells and CRLF-separated rows, taking values through each
			// column's GetValue.
			for(int i=0; i<nodes.Length; i++)
			{
				if ( i!=0 ) s+="\r\n";
				NodeBase node=nodes[i];
				for(int c=0; c<cl.Length; c++)
				{
					if ( c!=0 ) s+="\t";
					Column col=cl[c];
					s+=col.GetValue(node).ToString();
				}
			}
			Clipboard.SetDataObject(s);
		}
		private void UpdateStylist()
		{
			// Passes the inverse of the Striped Rows box to GradientStylist. The Striped Rows box
			// is usable only while a stylist is applied.
			hexEdit.Stylist=useStylistChkbox.Checked?new GradientStylist(!stripedRowsChkBox.Checked):null;
			stripedRowsChkBox.Enabled=useStylistChkbox.Checked;
		}

		private void useStylistChkbox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateStylist();
		}

		private void stripedRowsChkBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateStylist();	
		}
	}
}
