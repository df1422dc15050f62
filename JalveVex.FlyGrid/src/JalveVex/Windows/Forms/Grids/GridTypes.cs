using System;
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids
{
	/// <summary>Raised before the grid sorts by a column; a handler that sorts the data itself sets sorted.</summary>
	public delegate void ColumnSortOrderChangingHandler(object sender, Column column, SortOrder value, ref bool sorted);

	/// <summary>Options of the grid.</summary>
	[Flags]
	public enum GridOptions : long
	{
		ShowColumnHeaders = 1L << 0, KeyboardCellNavigation = 1L << 1, FullRowSelect = 1L << 2,
		Editable = 1L << 3, EditingEnabled = Editable, EditOnKeystroke = 1L << 4, AlwaysEditMode = 1L << 5,
		HierachyButtons = 1L << 6, MultiSelect = 1L << 7,
		ShowFrameBetweenCells = 1L << 8, ShowFrameBetweenRows = 1L << 9, ShowFrameBetweenCols = 1L << 10,
		ColumnsCanBeSized = 1L << 11, SortOnClick = 1L << 12, NewRowAddingEnabled = 1L << 13,
		EnableRowSelection = 1L << 14,
		ShowVerticalHeaders = 1L << 15, ShowedMessages = 1L << 16, KeepRowSelected = 1L << 17,
		FullRowMarker = 1L << 18, ShowBandHeaders = 1L << 19, CornerContextMenu = 1L << 20,
		CornerButton = 1L << 21, CornerRowCount = 1L << 22, RowsMoving = 1L << 23,
		FlipBackgroundPicture = 1L << 24, RowCountInBandHeader = 1L << 25, RowCountInBandLine = 1L << 26,
		RowDataRollOver = 1L << 27, RowHeaderSensitivity = 1L << 28, ColumnHeaderSensitivity = 1L << 29,
		RowDataClicking = 1L << 30, HierachyAutomaticIndentWidth = 1L << 31, MultiSelectiveHierachy = 1L << 32,
		HierachyDynamicIndent = 1L << 33, AutoOpen = 1L << 34, DragDropSource = 1L << 35,
		DragDropTarget = 1L << 36, AutoDragScroll = 1L << 37, AutoHeaderHeight = 1L << 38,
		MultiColumnSortable = 1L << 39, EnableFilter = 1L << 40, Alternating = 1L << 41, Rows = 1L << 42,
		GridLines = ShowFrameBetweenCells | ShowFrameBetweenRows | ShowFrameBetweenCols,
		Default = ShowColumnHeaders | KeyboardCellNavigation | FullRowSelect | HierachyButtons | GridLines
				  | ColumnsCanBeSized | SortOnClick | EnableRowSelection
	}

	/// <summary>Options of one column set (one nesting level).</summary>
	[Flags]
	public enum ColumnsOptions
	{
		None = 0,
		ShowCaptions = 1, Sizable = 2, MoveColumns = 4, OwnerDraw = 8, ShowSizeMarks = 16,
		AllowColResizingByDbl = 32, CanSort = 64, AutosizeAllColumns = 128,
		Normal = ShowCaptions | Sizable | CanSort
	}

	/// <summary>How a column's width follows its content or the grid.</summary>
	public enum ColumnFitMode
	{
		/// <summary>The width as set.</summary>
		Fixed = 0,
		/// <summary>The width fits the caption and the cell texts.</summary>
		AllText = 1, Fit = AllText,
		/// <summary>The width fits the column's content (CalcFitToTextMode).</summary>
		Fill = 2, FillWidth = Fill,
		/// <summary>The width as set is the minimum; the user can only widen it.</summary>
		Smart = 3,
		/// <summary>The column shares the width the others leave; with AutosizeAllColumns the level's columns are spread over the width.</summary>
		Diffusion = 4
	}

	/// <summary>Plain looks of the grid.</summary>
	public enum GridStyle { JalveVex = 0, Outlook2000 = 1, MultiColumn = 2, Property = 3, DataGridView = 4 }

	/// <summary>How a cell's editor starts and which editor a column uses.</summary>
	public enum EditorStyle { Default = 0, OnClick, DropDownMini, UpDownNotAligned }

	/// <summary>The summary a column shows.</summary>
	[Flags]
	public enum SummaryKind { None = 0 }

	/// <summary>What a column change repaints.</summary>
	public enum InvalidationMode { InvalidateCells }

	/// <summary>The part of the grid under a point.</summary>
	[Flags]
	public enum HitTest { None = 0, Cell = 1, Lines = 2, Head = 4, Header = 8 }

	/// <summary>The result of FlyGrid.GetHitTestInfoAt.</summary>
	public class HitTestInfo
	{
		public HitTest HitTest;
		public FlyGridViewPort port;
		/// <summary>The port-local row.</summary>
		public int Row = -1;
		/// <summary>The index into port.Columns.VisibleColumns.</summary>
		public int Col = -1;
	}

	/// <summary>The state of one cell or row being painted.</summary>
	public class CellDrawInfo
	{
		public FlyGridViewPort grid;
		public Graphics g;
		public Rectangle cellRect, rowRect, clipRect;
		public Brush currentBrush;
		public bool cellSelected;
		public int row, col;
		public Column currentColumn;
		public NodeBase node;
		public Color customForeColor = Color.Empty, customBackColor = Color.Empty;
		internal bool focused, preview, rightToLeft;
		internal int leftCol, rightCol;
		internal Point location;
		internal Rectangle clientRect;

		public bool Focused { get { return focused; } }
		public bool Preview { get { return preview; } }
		public int LeftCol { get { return leftCol; } }
		public int RightCol { get { return rightCol; } }
		/// <summary>The port's origin, for FlyGridViewPort.GetRectangle.</summary>
		public Point Location { get { return location; } }
		/// <summary>The port's bounds in client coordinates, for FlyGridViewPort.GetRectangle.</summary>
		public Rectangle ClientRect { get { return clientRect; } }
		public bool RightToLeft { get { return rightToLeft; } }
	}

	/// <summary>A node that paints its whole row itself.</summary>
	public interface ICustomDrawNode
	{
		void PaintNode(CellDrawInfo dci);
	}

	/// <summary>A column whose cells decide the height of their rows.</summary>
	public interface IAutoHeightColumn
	{
		int GetCellHeight(Rows rows, NodeBase node);
	}

	/// <summary>Alignment helpers for columns.</summary>
	public static class DrawManager
	{
		/// <summary>The horizontal part of an alignment.</summary>
		public static StringAlignment TranslateAlignment(ContentAlignment align)
		{
			if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
				return StringAlignment.Center;
			if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
				return StringAlignment.Far;
			return StringAlignment.Near;
		}

		/// <summary>The vertical part of an alignment.</summary>
		public static StringAlignment TranslateLineAlignment(ContentAlignment align)
		{
			if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
				return StringAlignment.Center;
			if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
				return StringAlignment.Far;
			return StringAlignment.Near;
		}
	}
}

namespace JalveVex.Windows.Forms.Styles
{
	/// <summary>A node that sets its colours around its painting.</summary>
	public interface IStyledNode
	{
		void OnBeginPaint(JalveVex.Windows.Forms.Grids.CellDrawInfo info);
		void OnEndPaint(JalveVex.Windows.Forms.Grids.CellDrawInfo info);
	}
}
