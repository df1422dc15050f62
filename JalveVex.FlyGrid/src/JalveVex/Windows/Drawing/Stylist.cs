using System;
using System.Drawing;
using System.Windows.Forms;

namespace JalveVex.Windows.Drawing
{
	/// <summary>The parts of a grid a stylist can paint.</summary>
	public enum Parts
	{
		Control, ControlBackground = Control, Cell, CheckBox, ColumnHeader, SortMark,
		ColumnFilterMark, FilterMark = ColumnFilterMark, DialogButton, DropDownButton, OutlineButton,
		Row, RowHeader, SpinButton, SplitBar, ScrollBarButton, ScrollBarThumb, ScrollBarTrack,
		SummaryBand, SummaryItem
	}

	public enum CellState { Normal = 0 }
	public enum ControlState { Normal = 0 }
	public enum ScrollBarTrackState { Normal = 0 }
	[Flags] public enum CheckBoxState { Normal = 0, Checked = 1, Enabled = 2, Pressed = 4 }
	[Flags] public enum ColumnFilterMarkState { Normal = 0, Pressed = 1, Filtered = 2 }
	public enum ColumnHeaderState { Normal = 0, Pressed = 1, Selected = 2 }
	[Flags] public enum DialogButtonState { Normal = 0, Dots = 1, Disabled = 2, Pressed = 4, Hover = 8 }
	[Flags] public enum DropDownButtonState { Normal = 0, Disabled = 1, Pressed = 2, Hover = 4 }
	public enum OutlineButtonState { Opened = 0, Closed = 1 }
	public enum RowHeaderState { Normal = 0, Pressed = 1, Selected = 2 }
	[Flags] public enum RowState { Normal = 0, Selected = 1, Focused = 2, Alternated = 4 }
	[Flags] public enum ScrollBarButtonState { Normal = 0, Horizontal = 1, Disabled = 2, Pressed = 4, Hover = 8, Up = 16 }
	[Flags] public enum ScrollBarThumbState { Normal = 0, Horizontal = 1, Disabled = 2, Hover = 4, Pressed = 8 }
	public enum SortMarkState { Descending = 0, Ascending = 1 }
	[Flags] public enum SpinButtonState { Normal = 0, Disabled = 1, UpHover = 2, UpPressed = 4, DownHover = 8, DownPressed = 16 }
	public enum SplitBarState { SplitHorizontal = 0, SplitVertical = 1 }

	/// <summary>One part to paint: the element, where, and its state (one of the state enums as int).</summary>
	public class StylistDrawInfo
	{
		private readonly Parts element;
		private readonly Control control;
		private readonly Graphics graphics;
		private readonly Rectangle rectangle;
		private readonly bool rightToLeft;
		private readonly int elementState;

		public StylistDrawInfo(Parts element, Control control, Graphics graphics, Rectangle rectangle, bool rightToLeft, int elementState)
		{
			this.element = element;
			this.control = control;
			this.graphics = graphics;
			this.rectangle = rectangle;
			this.rightToLeft = rightToLeft;
			this.elementState = elementState;
		}

		public Parts Element { get { return element; } }
		public Control Control { get { return control; } }
		/// <summary>Null when only support is asked.</summary>
		public Graphics Graphics { get { return graphics; } }
		public Rectangle Rectangle { get { return rectangle; } }
		public bool RightToLeft { get { return rightToLeft; } }
		public int ElementState { get { return elementState; } }
	}

	/// <summary>
	/// Paints parts of a grid in a style of its own. The grid asks SupportsDrawing(StylistDrawInfo)
	/// and then calls Draw(StylistDrawInfo); by default these forward to the (Control, ...) overloads,
	/// which support nothing.
	/// </summary>
	public abstract class Stylist
	{
		protected Stylist()
		{
		}

		public virtual bool SupportsDrawing(StylistDrawInfo sdi)
		{
			return SupportsDrawing(sdi.Control, sdi.RightToLeft, sdi.Element, sdi.ElementState);
		}

		public virtual void Draw(StylistDrawInfo sdi)
		{
			Draw(sdi.Control, sdi.Graphics, sdi.Rectangle, sdi.RightToLeft, sdi.Element, sdi.ElementState);
		}

		public virtual bool SupportsDrawing(Control ctl, bool rightToLeft, Parts element, int element_state)
		{
			return false;
		}

		public virtual void Draw(Control ctl, Graphics g, Rectangle r, bool rightToLeft, Parts element, int element_state)
		{
		}

		/// <summary>The width of the sort mark.</summary>
		public virtual int GetSortArrowWidth()
		{
			return 9;
		}
	}
}
