using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>
	/// A column: its caption, the data field it shows, its width and look. The grid paints its
	/// cells through PaintCell and PaintCellValue, and reads its settings through the virtual
	/// getters, so a subclass can force them.
	/// </summary>
	[ToolboxItem(false), DesignTimeVisible(false), DefaultProperty("Caption")]
	public class Column : Component
	{
		internal Columns owner;
		private string caption = string.Empty;
		private string fieldName;
		private int width = 75;
		internal int displayWidth;
		internal int minWidth;
		private bool readOnly, allowFiltering;
		private bool allowSizing = true, allowSelect = true, allowMove = true;
		private EditorStyle editorStyle;
		private ColumnFitMode fitMode;
		private SummaryKind summaries;
		private ContentAlignment textAlign = ContentAlignment.MiddleLeft;
		private ContentAlignment captionAlign = ContentAlignment.MiddleLeft;
		private Color cellBackColor = Color.Empty, cellForeColor = Color.Empty;
		private Font font;
		private StringTrimming trimming = StringTrimming.EllipsisCharacter;
		private SortOrder sortOrder;
		internal bool selected;
		/// <summary>Whether an opened nested port has fitted the column to its rows.</summary>
		internal bool portFitted;
		private readonly StringFormat stringFormat = new StringFormat();
		private readonly FilterCollection filters = new FilterCollection();

		public Column()
		{
			filters.column = this;
		}

		/// <summary>A column whose caption and field are both name.</summary>
		public Column(string name) : this(name, name)
		{
		}

		public Column(string name, string fieldName) : this()
		{
			caption = name ?? string.Empty;
			this.fieldName = fieldName;
		}

		#region Properties
		public virtual string Caption
		{
			get { return caption; }
			set { caption = value ?? string.Empty; OnChanged(InvalidationMode.InvalidateCells, true); }
		}

		/// <summary>The data field or property the column shows.</summary>
		public virtual string FieldName
		{
			get { return fieldName; }
			set { fieldName = value; OnChanged(InvalidationMode.InvalidateCells, true); }
		}

		[DefaultValue(75)]
		public virtual int Width
		{
			get { return width; }
			set
			{
				width = Math.Max(Math.Max(value, 4), FitMode == ColumnFitMode.Smart ? minWidth : 0);
				displayWidth = 0;
				OnChanged(InvalidationMode.InvalidateCells, true);
			}
		}

		[DefaultValue(false)]
		public virtual bool ReadOnly
		{
			get { return readOnly; }
			set { readOnly = value; }
		}

		[DefaultValue(true)]
		public virtual bool AllowSizing
		{
			get { return allowSizing; }
			set { allowSizing = value; }
		}

		[DefaultValue(true)]
		public virtual bool AllowSelect
		{
			get { return allowSelect; }
			set { allowSelect = value; }
		}

		[DefaultValue(true)]
		public virtual bool AllowMove
		{
			get { return allowMove; }
			set { allowMove = value; }
		}

		/// <summary>Shows the filter mark in the header when the grid's EnableFilter is on.</summary>
		[DefaultValue(false)]
		public virtual bool AllowFiltering
		{
			get { return allowFiltering; }
			set
			{
				allowFiltering = value;
				if (!value)
					filters.Clear();
				OnChanged(InvalidationMode.InvalidateCells, true);
			}
		}

		/// <summary>The active filter values of the column.</summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("JalveVex.Windows.Forms.Design.FilterCollectionEditor, JalveVex.FlyGrid.Design", typeof(UITypeEditor))]
		public FilterCollection Filters
		{
			get { return filters; }
		}

		public virtual EditorStyle EditorStyle
		{
			get { return editorStyle; }
			set { editorStyle = value; }
		}

		public virtual ColumnFitMode FitMode
		{
			get { return fitMode; }
			set
			{
				fitMode = value;
				// Smart keeps the current width as the minimum.
				minWidth = value == ColumnFitMode.Smart ? width : 0;
				displayWidth = 0;
				OnChanged(InvalidationMode.InvalidateCells, true);
			}
		}

		public virtual SummaryKind Summaries
		{
			get { return summaries; }
			set { summaries = value; }
		}

		public ContentAlignment TextAlign
		{
			get { return textAlign; }
			set { textAlign = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		public ContentAlignment CaptionAlign
		{
			get { return captionAlign; }
			set { captionAlign = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		public Color CellBackColor
		{
			get { return cellBackColor; }
			set { cellBackColor = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		public Color CellForeColor
		{
			get { return cellForeColor; }
			set { cellForeColor = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		/// <summary>The cell font; null uses the grid's.</summary>
		[DefaultValue(null)]
		public Font Font
		{
			get { return font; }
			set { font = value; OnChanged(InvalidationMode.InvalidateCells, true); }
		}

		public StringTrimming Trimming
		{
			get { return trimming; }
			set { trimming = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		/// <summary>The sort direction; setting it does not sort (see Rows.Sort).</summary>
		[DefaultValue(SortOrder.None)]
		public SortOrder SortOrder
		{
			get { return sortOrder; }
			set { sortOrder = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		/// <summary>True when cells of this column are selected.</summary>
		[Browsable(false)]
		public bool Selected
		{
			get { return selected; }
		}

		[Browsable(false)]
		public Columns Owner
		{
			get { return owner; }
		}

		/// <summary>The column's cached, reused format.</summary>
		protected StringFormat StringFormat
		{
			get { return stringFormat; }
		}

		/// <summary>True keeps the column out of the field map.</summary>
		protected virtual bool DoNotMapColumn
		{
			get { return false; }
		}

		internal bool DoNotMapColumnInternal
		{
			get { return DoNotMapColumn; }
		}

		internal bool ShouldPaintTextInternal
		{
			get { return ShouldPaintText(); }
		}
		#endregion

		#region Values
		/// <summary>The cell's raw value.</summary>
		public virtual object GetValue(NodeBase node)
		{
			if (node == null || owner == null)
				return null;
			int index = owner.FieldIndexOf(this);
			return index >= 0 ? node.GetCellValue(index) : null;
		}

		/// <summary>The formatted cell text; never null.</summary>
		public string GetTextValue(NodeBase node)
		{
			return FormatValue(GetValue(node)) ?? string.Empty;
		}

		internal string GetTextValueOf(object value)
		{
			return FormatValue(value) ?? string.Empty;
		}

		internal virtual string FormatValue(object value)
		{
			return value == null || value == DBNull.Value ? string.Empty : Convert.ToString(value);
		}

		/// <summary>Stores an edited value into the node (or the virtual handler).</summary>
		internal virtual void SetValue(NodeBase node, object value)
		{
			int index = owner != null ? owner.FieldIndexOf(this) : -1;
			if (index >= 0)
				node.SetCellValue(index, value);
		}

		/// <summary>The grid of the column, or null.</summary>
		public FlyGrid GetGrid()
		{
			return owner != null ? owner.GetOwner() : null;
		}

		/// <summary>The text indent inside a cell.</summary>
		protected int GetValueStringIndent(FlyGrid grid)
		{
			return 3;
		}
		#endregion

		#region Layout
		/// <summary>The width for the fit-to-text modes: the widest of caption and cell texts.</summary>
		protected virtual int CalcFitToTextMode()
		{
			FlyGrid grid = GetGrid();
			if (grid == null)
				return Width;
			int indent = GetValueStringIndent(grid) * 2 + 2;
			using (Graphics g = grid.CreateGraphics())
			{
				int w = (int)Math.Ceiling(g.MeasureString(Caption, grid.Font).Width) + indent + 12;
				Font f = Font ?? grid.Font;
				foreach (NodeBase node in grid.FitSample(owner))
					w = Math.Max(w, (int)Math.Ceiling(g.MeasureString(GetTextValue(node), f).Width) + indent + ContentIndent(node));
				return w;
			}
		}

		internal int CalcFitToTextModeInternal()
		{
			return CalcFitToTextMode();
		}

		/// <summary>The room taken before the text (tree lines, buttons, images).</summary>
		internal virtual int ContentIndent(NodeBase node)
		{
			return 0;
		}

		protected virtual bool ShouldPaintText()
		{
			return true;
		}

		/// <summary>Repaints or lays out the grid after a change of the column.</summary>
		protected void OnChanged(InvalidationMode mode, bool layoutChanged)
		{
			if (owner == null)
				return;
			if (layoutChanged)
				owner.Changed();
			else if (GetGrid() != null)
				GetGrid().Invalidate();
		}

		/// <summary>Edits the caption in place at the port's nesting level; Enter commits, Esc cancels.</summary>
		public void EditCaption(FlyGridViewPort port)
		{
			port.FlyGrid.EditCaption(port, this);
		}

		/// <summary>The rectangle of the in-place editor for node's cell in the port grid.</summary>
		public virtual Rectangle GetEditableCellRect(Point location, FlyGridViewPort context, FlyGridViewPort grid, NodeBase node)
		{
			Rectangle r = grid.GetCellRectangle(this, node);
			if (r.IsEmpty)
				return r;
			int indent = ContentIndent(node);
			return grid.Mirror(new Rectangle(r.X + indent, r.Y, r.Width - indent, r.Height), r);
		}
		#endregion

		#region Painting
		/// <summary>Paints one cell: its own background when it has one, then the value.</summary>
		public virtual void PaintCell(CellDrawInfo dci)
		{
			Color back = dci.customBackColor;
			if (back.IsEmpty && !dci.cellSelected)
				back = CellBackColor;
			if (!back.IsEmpty)
				using (Brush b = new SolidBrush(back))
					dci.g.FillRectangle(b, dci.cellRect);
			PaintCellValue(dci);
		}

		/// <summary>Paints the value into dci.cellRect.</summary>
		public virtual void PaintCellValue(CellDrawInfo dci)
		{
			if (!ShouldPaintText())
				return;
			PaintText(dci, dci.cellRect, GetTextValue(dci.node));
		}

		internal void PaintText(CellDrawInfo dci, Rectangle r, string text)
		{
			PaintText(dci, r, text, Font ?? dci.grid.FlyGrid.Font);
		}

		internal void PaintText(CellDrawInfo dci, Rectangle r, string text, Font font)
		{
			if (string.IsNullOrEmpty(text) || r.Width <= 0)
				return;
			FlyGrid grid = dci.grid.FlyGrid;
			// The indent shrinks when it alone would keep the text from fitting.
			int room = r.Width - (int)Math.Ceiling(dci.g.MeasureString(text, font).Width);
			r.Inflate(-Math.Max(0, Math.Min(GetValueStringIndent(grid), room / 2)), 0);
			StringFormat sf = StringFormat;
			sf.Alignment = DrawManager.TranslateAlignment(TextAlign);
			sf.LineAlignment = DrawManager.TranslateLineAlignment(TextAlign);
			sf.Trimming = Trimming;
			sf.FormatFlags = this is IAutoHeightColumn ? 0 : StringFormatFlags.NoWrap;
			if (dci.RightToLeft)
				sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			using (Brush b = new SolidBrush(TextColor(dci)))
				dci.g.DrawString(text, font, b, r, sf);
		}

		internal Color TextColor(CellDrawInfo dci)
		{
			if (!dci.customForeColor.IsEmpty)
				return dci.customForeColor;
			if (dci.cellSelected && (dci.Focused || dci.grid.FlyGrid.Stylist == null && (dci.grid.FlyGrid.Rows.Options & RowsOptions.PaintLeave) == 0))
				return dci.grid.FlyGrid.SelectedForeColor;
			return CellForeColor.IsEmpty ? dci.grid.FlyGrid.ForeColor : CellForeColor;
		}
		#endregion
	}

	/// <summary>The column that draws the tree: lines, expand buttons, check boxes and images.</summary>
	public class HierachyColumn : Column
	{
		public const int ButtonSize = 16;
		private bool showLines = true, showCheckBoxes, showImages;

		public HierachyColumn()
		{
			Width = 150;
		}

		public HierachyColumn(string name) : base(name)
		{
			Width = 150;
		}

		[DefaultValue(true)]
		public virtual bool ShowLines
		{
			get { return showLines; }
			set { showLines = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		[DefaultValue(false)]
		public virtual bool ShowCheckBoxes
		{
			get { return showCheckBoxes; }
			set { showCheckBoxes = value; OnChanged(InvalidationMode.InvalidateCells, true); }
		}

		[DefaultValue(false)]
		public virtual bool ShowImages
		{
			get { return showImages; }
			set { showImages = value; OnChanged(InvalidationMode.InvalidateCells, true); }
		}

		internal virtual bool HasButtonSlot
		{
			get { return true; }
		}

		internal virtual bool ShowButtons
		{
			get { return true; }
		}

		internal virtual bool CheckReadOnly
		{
			get { return false; }
		}

		internal virtual bool HotTracking
		{
			get { return false; }
		}

		/// <summary>The tree level of a node in this column: its depth, less one without root lines.</summary>
		internal int Level(NodeBase node)
		{
			return Math.Max(0, node.Depth) - (ShowRootLinesInternal ? 0 : 1);
		}

		internal virtual bool ShowRootLinesInternal
		{
			get { return true; }
		}

		/// <summary>The logical left of the expand button slot of a node within the cell.</summary>
		internal int ButtonLeft(NodeBase node)
		{
			return Math.Max(0, Level(node)) * ButtonSize;
		}

		internal int CheckLeft(NodeBase node)
		{
			return ButtonLeft(node) + (HasButtonSlot && Level(node) >= 0 ? ButtonSize : 0);
		}

		internal int ImageLeft(NodeBase node)
		{
			return CheckLeft(node) + (ShowCheckBoxes ? ButtonSize : 0);
		}

		internal override int ContentIndent(NodeBase node)
		{
			int w = ImageLeft(node);
			if (ShowImages)
			{
				FlyGrid grid = GetGrid();
				if (grid != null && grid.Images != null)
					w += grid.Images.ImageSize.Width + 2;
			}
			return w;
		}

		internal virtual int ImageIndexOf(NodeBase node)
		{
			return -1;
		}

		public override void PaintCellValue(CellDrawInfo dci)
		{
			NodeBase node = dci.node;
			FlyGridViewPort port = dci.grid;
			Rectangle cell = dci.cellRect;
			if (ShowLines)
				PaintLines(dci);
			if (ShowButtons && Level(node) >= 0 && node.HasChildren)
				port.FlyGrid.DrawOutlineButton(dci.g, port.Mirror(new Rectangle(cell.X + ButtonLeft(node), cell.Y, ButtonSize, cell.Height), cell), node.Expanded);
			if (ShowCheckBoxes)
				port.FlyGrid.DrawCheckBox(dci.g, port.Mirror(new Rectangle(cell.X + CheckLeft(node), cell.Y, ButtonSize, cell.Height), cell), node.Checked, CheckReadOnly);
			FlyGrid grid = port.FlyGrid;
			if (ShowImages && grid.Images != null)
			{
				int i = ImageIndexOf(node);
				Size sz = grid.Images.ImageSize;
				if (i >= 0 && i < grid.Images.Images.Count)
				{
					Rectangle ir = port.Mirror(new Rectangle(cell.X + ImageLeft(node), cell.Y + (cell.Height - sz.Height) / 2, sz.Width, sz.Height), cell);
					dci.g.DrawImage(grid.Images.Images[i], ir);
				}
			}
			if (!ShouldPaintTextInternal)
				return;
			int indent = ContentIndent(node);
			Rectangle text = port.Mirror(new Rectangle(cell.X + indent, cell.Y, cell.Width - indent, cell.Height), cell);
			string value = node is ISeparatorNode ? node.Value as string : GetTextValue(node);
			if (HotTracking && node == grid.HotNode)
				using (Font hot = new Font(Font ?? grid.Font, FontStyle.Underline))
					PaintText(dci, text, value, hot);
			else
				PaintText(dci, text, value);
		}

		private void PaintLines(CellDrawInfo dci)
		{
			NodeBase node = dci.node;
			FlyGridViewPort port = dci.grid;
			Rectangle cell = dci.cellRect;
			using (Pen pen = new Pen(port.FlyGrid.LineColor))
			{
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				int midY = cell.Y + cell.Height / 2;
				int level = Level(node);
				int x = cell.X + level * ButtonSize + ButtonSize / 2;
				bool last = node.Parent == null || node.Index == node.Parent.Items.Count - 1;
				bool first = node.Depth == 0 && node.Index == 0;
				if (level >= 0)
				{
					DrawLine(dci, pen, x, first ? midY : cell.Y, x, last ? midY : cell.Bottom);
					DrawLine(dci, pen, x, midY, x + ButtonSize / 2, midY);
				}
				NodeBase p = node.Parent;
				for (int d = level - 1; d >= 0 && p != null && p.Parent != null; d--, p = p.Parent)
				{
					if (p.Index < p.Parent.Items.Count - 1)
					{
						int px = cell.X + d * ButtonSize + ButtonSize / 2;
						DrawLine(dci, pen, px, cell.Y, px, cell.Bottom);
					}
				}
			}
		}

		private static void DrawLine(CellDrawInfo dci, Pen pen, int x1, int y1, int x2, int y2)
		{
			if (dci.RightToLeft)
			{
				Rectangle c = dci.cellRect;
				x1 = c.Right - (x1 - c.X);
				x2 = c.Right - (x2 - c.X);
			}
			dci.g.DrawLine(pen, x1, y1, x2, y2);
		}
	}

	/// <summary>A tree column in the style of a tree view: images, hot tracking, outline and root lines.</summary>
	public class TreeViewColumn : HierachyColumn
	{
		private bool checkBoxesReadOnly, hotTrack, showOutline = true, showRootLines = true;

		public TreeViewColumn()
		{
		}

		public TreeViewColumn(string name) : base(name)
		{
		}

		[DefaultValue(false)]
		public bool CheckBoxesReadOnly
		{
			get { return checkBoxesReadOnly; }
			set { checkBoxesReadOnly = value; }
		}

		/// <summary>Underlines the node under the mouse.</summary>
		[DefaultValue(false)]
		public bool HotTrack
		{
			get { return hotTrack; }
			set { hotTrack = value; }
		}

		/// <summary>Shows the +/- buttons.</summary>
		[DefaultValue(true)]
		public bool ShowOutline
		{
			get { return showOutline; }
			set { showOutline = value; OnChanged(InvalidationMode.InvalidateCells, true); }
		}

		/// <summary>Shows lines and buttons for the top-level nodes.</summary>
		[DefaultValue(true)]
		public bool ShowRootLines
		{
			get { return showRootLines; }
			set { showRootLines = value; OnChanged(InvalidationMode.InvalidateCells, true); }
		}

		internal override bool HasButtonSlot
		{
			get { return showOutline || ShowLines; }
		}

		internal override bool ShowButtons
		{
			get { return showOutline; }
		}

		internal override bool CheckReadOnly
		{
			get { return checkBoxesReadOnly; }
		}

		internal override bool HotTracking
		{
			get { return hotTrack; }
		}

		internal override int ImageIndexOf(NodeBase node)
		{
			TreeViewNode tn = node as TreeViewNode;
			if (tn == null)
				return -1;
			return node.Selected && tn.SelectedImageIndex >= 0 ? tn.SelectedImageIndex : tn.ImageIndex;
		}

		internal override bool ShowRootLinesInternal
		{
			get { return showRootLines; }
		}
	}

	/// <summary>A numeric column formatted with FormatString.</summary>
	public class NumberColumn : Column
	{
		private string formatString;
		private TypeCode numberType = TypeCode.Int32;
		private object maxValue, minValue;

		public NumberColumn()
		{
			TextAlign = ContentAlignment.MiddleRight;
		}

		public NumberColumn(string name) : base(name)
		{
			TextAlign = ContentAlignment.MiddleRight;
		}

		public NumberColumn(string name, string fieldName) : base(name, fieldName)
		{
			TextAlign = ContentAlignment.MiddleRight;
		}

		/// <summary>A .NET numeric format, such as "G" or "C".</summary>
		[DefaultValue(null)]
		[Editor("JalveVex.Windows.Forms.Design.FormatStringEditor, JalveVex.FlyGrid.Design", typeof(UITypeEditor))]
		public string FormatString
		{
			get { return formatString; }
			set { formatString = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		/// <summary>The numeric type edited values are stored in.</summary>
		[DefaultValue(TypeCode.Int32)]
		public TypeCode NumberType
		{
			get { return numberType; }
			set { numberType = value; }
		}

		[DefaultValue(null)]
		public object MaxValue
		{
			get { return maxValue; }
			set { maxValue = value; }
		}

		[DefaultValue(null)]
		public object MinValue
		{
			get { return minValue; }
			set { minValue = value; }
		}

		internal override string FormatValue(object value)
		{
			IFormattable f = value as IFormattable;
			return f != null && !string.IsNullOrEmpty(formatString) ? f.ToString(formatString, null) : base.FormatValue(value);
		}

		/// <summary>Converts an edited value to NumberType within MinValue and MaxValue.</summary>
		internal override void SetValue(NodeBase node, object value)
		{
			object number = Convert.ChangeType(value, numberType);
			IComparable c = (IComparable)number;
			if ((minValue != null && c.CompareTo(Convert.ChangeType(minValue, numberType)) < 0)
				|| (maxValue != null && c.CompareTo(Convert.ChangeType(maxValue, numberType)) > 0))
				throw new ArgumentOutOfRangeException("value", number, "The value is out of the column's range.");
			base.SetValue(node, number);
		}
	}

	/// <summary>A date and time column.</summary>
	public class DateTimeColumn : Column
	{
		private string formatString;

		public DateTimeColumn()
		{
		}

		public DateTimeColumn(string name) : base(name)
		{
		}

		public DateTimeColumn(string name, string fieldName) : base(name, fieldName)
		{
		}

		/// <summary>A .NET date and time format; null shows the short date.</summary>
		[DefaultValue(null)]
		[Editor("JalveVex.Windows.Forms.Design.DateTimeFormatStringEditor, JalveVex.FlyGrid.Design", typeof(UITypeEditor))]
		public string FormatString
		{
			get { return formatString; }
			set { formatString = value; OnChanged(InvalidationMode.InvalidateCells, false); }
		}

		internal override string FormatValue(object value)
		{
			return value is DateTime ? ((DateTime)value).ToString(string.IsNullOrEmpty(formatString) ? "d" : formatString) : base.FormatValue(value);
		}

		internal override void SetValue(NodeBase node, object value)
		{
			base.SetValue(node, value is string ? DateTime.Parse((string)value) : value);
		}
	}

	/// <summary>A column that shows a boolean as a check box.</summary>
	public class BooleanColumn : Column
	{
		public BooleanColumn()
		{
		}

		public BooleanColumn(string name, string fieldName) : base(name, fieldName)
		{
		}

		public override void PaintCellValue(CellDrawInfo dci)
		{
			object v = GetValue(dci.node);
			Rectangle r = dci.cellRect;
			Rectangle box = new Rectangle(r.X + (r.Width - HierachyColumn.ButtonSize) / 2, r.Y, HierachyColumn.ButtonSize, r.Height);
			dci.grid.FlyGrid.DrawCheckBox(dci.g, box, v is bool && (bool)v, ReadOnly);
		}

		internal override void SetValue(NodeBase node, object value)
		{
			base.SetValue(node, value is string ? bool.Parse((string)value) : value);
		}
	}

	/// <summary>A column that shows and edits the property of that name on the bound objects.</summary>
	public class PropertyEditColumn : Column
	{
		public PropertyEditColumn()
		{
		}

		public PropertyEditColumn(string propertyName) : base(propertyName)
		{
		}

		/// <summary>The value as its type's converter writes it.</summary>
		internal override string FormatValue(object value)
		{
			return value == null ? string.Empty : TypeDescriptor.GetConverter(value).ConvertToString(value);
		}
	}
}
