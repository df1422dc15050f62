/*
 * Paints grid parts in a gradient style. Draw(sdi, test) switches on the element kind, casts the
 * generic element state to that part's state enum and calls a per-part routine. SupportsDrawing
 * and the public Draw both go through it, with test set to true and false. In test mode a routine
 * paints nothing and only reports whether the part is handled. The painting routines shown here
 * pick a brush for the state, fill the rectangle, draw a glyph and dispose their brushes in a
 * finally block.
 */
#region Using directives

using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Text;
using JalveVex.Windows.Drawing;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Grids;

#endregion // using directives

namespace JalveVex.Windows.Drawing
{
	///<summary>
	///Draws a control in the gradient style.
	///</summary>
	public partial class GradientStylist : Stylist
	{
		/// <summary>
		/// Set only by the second constructor. When true, Draw returns false for Row elements and
		/// never calls the row routine, in both test and paint modes.
		/// </summary>
		private readonly bool noDrawRows;
		///<summary>Constructor</summary>
		public GradientStylist() : base()
		{
		}
		///<summary>Constructor</summary>
		public GradientStylist(bool noDrawRows)
			: this()
		{
			this.noDrawRows = noDrawRows;
		}
		#region Override Methods
		///<summary>
		///Tests to see if a given style is supported.
		///</summary>
		public override bool SupportsDrawing(StylistDrawInfo sdi)
		{
			// Support is answered by the same switch that paints, run in test mode, so the answer
			// and the actual drawing cannot drift apart.
			return Draw(sdi, true);
		}

		///<summary>
		///Draws a given element in the gradient style.
		///</summary>
		public override void Draw(StylistDrawInfo sdi)
		{
			// The result is discarded, so a part the switch does not handle is simply left
			// unpainted.
			Draw(sdi, false);
		}

		///<summary>
		///Returns the width of the sort arrow.
		///</summary>
		public override int GetSortArrowWidth()
		{
			return horz_arrow_width;
		}
		#endregion // Override Methods
		#region Draw
		/// <summary>
		/// States are checked in priority order: Disabled beats Pressed, and Pressed beats Hover.
		/// Pressed and the default state use the same BackColor-to-light-HotTrack gradient and
		/// differ only in dot colour; Hover reverses the gradient. It returns true in both modes,
		/// so every dialog button state is reported as supported.
		/// </summary>
		internal static bool DrawDialogButton(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft,
		 DialogButtonState element_state, bool test)
		{
			if (!test)
			{
				Brush br = null;
				Brush br1 = null;
				try
				{
					// Without the Dots flag br1 is never created, so the finally block must
					// null-check it before disposing it.
					bool hasDots = element_state.HasFlag(DialogButtonState.Dots);
					if (element_state.HasFlag(DialogButtonState.Disabled))
					{
						br = new SolidBrush(SystemColors.Control);
						if (hasDots)
						{
							br1 = new SolidBrush(SystemColors.ControlDark);
						}
					}
					else if (element_state.HasFlag(DialogButtonState.Pressed))
					{
						br = new LinearGradientBrush(r, ctl.BackColor,
						 ControlPaint.LightLight(SystemColors.HotTrack),LinearGradientMode.ForwardDiagonal);
						if (hasDots)
						{

							br1 = new SolidBrush(SystemColors.ControlLightLight);
						}
					}
					else if (element_state.HasFlag(DialogButtonState.Hover))
					{
						br = new LinearGradientBrush(r,
						 ControlPaint.LightLight(SystemColors.HotTrack), ctl.BackColor,
						 LinearGradientMode.ForwardDiagonal);
						if (hasDots)
						{
							br1 = new SolidBrush(SystemColors.ControlDarkDark);
						}
					}
					else
					{
						br = new LinearGradientBrush(r, ctl.BackColor,
						 ControlPaint.LightLight(SystemColors.HotTrack), LinearGradientMode.ForwardDiagonal);
						if (hasDots)
						{
							br1 = new SolidBrush(SystemColors.ControlDarkDark);
						}
					}
					g.FillRectangle(br, r);
					if (hasDots)
					{
						DrawEllipsis(g, r, br1);
					}
				}
				finally
				{
					br.Dispose();
					// br1 exists only when hasDots was set in one of the branches above.
					if (br1 != null)
					{
						br1.Dispose();
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Follows the dialog button's state order and gradients, but the arrow is always drawn.
		/// Every branch therefore creates br1, and finally disposes it without a null check.
		/// </summary>
		internal static bool DrawDropDownButton(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft,
		 DropDownButtonState element_state, bool test)
		{
			if (!test)
			{
				Brush br = null;
				Brush br1 = null;
				try
				{
					if (element_state.HasFlag(DropDownButtonState.Disabled))
					{
						br = new SolidBrush(SystemColors.Control);
						br1 = new SolidBrush(SystemColors.ControlDark);
					}
					else if (element_state.HasFlag(DropDownButtonState.Pressed))
					{
						br = new LinearGradientBrush(r, ctl.BackColor,
						 ControlPaint.LightLight(SystemColors.HotTrack), LinearGradientMode.ForwardDiagonal);
						br1 = new SolidBrush(SystemColors.ControlLightLight);
					}
					else if (element_state.HasFlag(DropDownButtonState.Hover))
					{
						br = new LinearGradientBrush(r,
						 ControlPaint.LightLight(SystemColors.HotTrack), ctl.BackColor,
						 LinearGradientMode.ForwardDiagonal);
						br1 = new SolidBrush(SystemColors.ControlDarkDark);
					}
					else
					{
						br = new LinearGradientBrush(r, ctl.BackColor,
						 ControlPaint.LightLight(SystemColors.HotTrack), LinearGradientMode.ForwardDiagonal);
						br1 = new SolidBrush(SystemColors.ControlDarkDark);
					}
					g.FillRectangle(br, r);
					DrawDownArrow(g, r, br1);
				}
				finally
				{
					br.Dispose();
					br1.Dispose();
				}
			}
			return true;
		}
		/// <summary>
		/// Splits r into two halves of r.Height / 2 by integer division. The upper half is anchored
		/// to the top and the lower half to the bottom. With an odd height such as 21, h is 10: the
		/// up half covers rows 0–9 and the down half rows 11–20, leaving row 10 unpainted. Each
		/// half goes to the seven-argument overload, whose last argument is true for the upper
		/// half.
		/// </summary>
		internal static bool DrawSpinButton(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft,
		 SpinButtonState element_state, bool test)
		{
			if (!test)
			{
				int h = r.Height / 2;
				Rectangle up = new Rectangle(r.Left, r.Top, r.Width, h);
				// Disabled is shared by both halves, while hover and pressed are read separately
				// for the up and down buttons.
				DrawSpinButton(ctl, g, up, element_state.HasFlag(SpinButtonState.Disabled),
				 element_state.HasFlag(SpinButtonState.UpHover),
				 element_state.HasFlag(SpinButtonState.UpPressed), true);
				Rectangle down = new Rectangle(r.Left, r.Bottom - h, r.Width, h);
				DrawSpinButton(ctl, g, down, element_state.HasFlag(SpinButtonState.Disabled),
				 element_state.HasFlag(SpinButtonState.DownHover),
				 element_state.HasFlag(SpinButtonState.DownPressed), false);

			}
			return true;
		}
		/// <summary>
		/// The gradient runs ForwardDiagonal when the Horizontal flag is set and BackwardDiagonal
		/// otherwise. Pressed and default go from BackColor to ControlDark; Hover swaps the two
		/// colours.
		/// </summary>
		internal static bool DrawScrollBarButton(Control ctl, Graphics g, Rectangle r,
		 bool rightToLeft, ScrollBarButtonState element_state, bool test)
		{
			if (!test)
			{
				Brush br = null;
				Brush br1 = null;
				bool horz = element_state.HasFlag(ScrollBarButtonState.Horizontal);
				try
				{
					if (element_state.HasFlag(ScrollBarButtonState.Disabled))
					{
						br = new SolidBrush(SystemColors.Control);
						br1 = new SolidBrush(SystemColors.ControlDark);
					}
					else if (element_state.HasFlag(ScrollBarButtonState.Pressed))
					{
						br = new LinearGradientBrush(r, ctl.BackColor, SystemColors.ControlDark,
						 horz ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal);
						br1 = new SolidBrush(SystemColors.ControlLightLight);
					}
					else if (element_state.HasFlag(ScrollBarButtonState.Hover))
					{
						br = new LinearGradientBrush(r,
						 SystemColors.ControlDark, ctl.BackColor,
						 horz ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal);
						br1 = new SolidBrush(SystemColors.ControlDarkDark);
					}
					else
					{
						br = new LinearGradientBrush(r, ctl.BackColor, SystemColors.ControlDark,
						  horz ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal);
						br1 = new SolidBrush(SystemColors.ControlDarkDark);
					}
					g.FillRectangle(br, r);
					// With Horizontal set, the Up flag picks an up arrow and otherwise a down
					// arrow. Without it, Up picks a left arrow and otherwise a right arrow.
					if (horz)
					{
						if (element_state.HasFlag(ScrollBarButtonState.Up))
						{
							DrawUpArrow(g, r, br1);
						}
						else
						{
							DrawDownArrow(g, r, br1);
						}
					}
					else
					{
						if (element_state.HasFlag(ScrollBarButtonState.Up))
						{
							DrawLeftArrow(g, r, br1);
						}
						else
						{
							DrawRightArrow(g, r, br1);
						}
					}

					// Shrinks r by one pixel on every side. A 17×17 button at (0,0) becomes 15×15
					// at (1,1), and DrawRectangle reaches X+Width, so the light outline runs from
					// 1 to 16.
					r.Inflate(-1, -1);

					g.DrawRectangle(SystemPens.ControlLightLight, r);

				}
				finally
				{
					br.Dispose();
					br1.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Unlike the buttons, Hover is tested before Pressed, so a state carrying both flags gets
		/// the hover look. The glyph is a set of paired grip lines, and their number depends on the
		/// thumb's thickness.
		/// </summary>
		internal static bool DrawScrollBarThumb(Control ctl, Graphics g, Rectangle r,
		 bool rightToLeft, ScrollBarThumbState element_state, bool test)
		{
			if (!test)
			{
				Brush br = null;
				bool horz = element_state.HasFlag(ScrollBarThumbState.Horizontal);
				try
				{
					if (element_state.HasFlag(ScrollBarThumbState.Disabled))
					{
						br = new SolidBrush(SystemColors.Control);
					}
					else if (element_state.HasFlag(ScrollBarThumbState.Hover))
					{
						// The brush is laid over a copy of r doubled along its length, so the fill
						// shows only the first half of the gradient. A 40-pixel-wide thumb gets an
						// 80-pixel gradient, and its far edge stops at the midpoint colour.
						Rectangle r1 = r;
						if (horz)
						{
							r1.Width *= 2;
						}
						else
						{
							r1.Height *= 2;
						}
						br = new LinearGradientBrush(r1, ctl.BackColor, SystemColors.ControlDark,
						 horz ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical);
					}
					else if (element_state.HasFlag(ScrollBarThumbState.Pressed))
					{
						br = new LinearGradientBrush(r,
						 SystemColors.ControlDark, ctl.BackColor,
						 horz ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal);
					}
					else
					{
						br = new LinearGradientBrush(r, ctl.BackColor, SystemColors.ControlDark,
						  horz ? LinearGradientMode.ForwardDiagonal : LinearGradientMode.BackwardDiagonal);
					}
					g.FillRectangle(br, r);
					Point[] p = null;
					Point[] p1 = null;
					if (horz)
					{
						int y = 0;
						// Heights over 20 get four lines (eight points) centred on a 10-pixel
						// block. Heights of 17–20 get three lines centred on 8 pixels. Smaller
						// thumbs get none and p stays null. For top 0 and height 24, y is 7 and
						// the lines fall at 7, 9, 11 and 13, each running from X+5 to Right-6.
						if (r.Height > 20)
						{
							y = r.Top + (r.Height - 10) / 2;
							p = new Point[8];
						}
						else if (r.Height > 16)
						{
							y = r.Top + (r.Height - 8) / 2;
							p = new Point[6];
						}
						if (p != null)
						{
							for (int i = 0; i < p.Length; i += 2)
							{
								// Points are stored in start/end pairs, which is why i advances by
								// 2.
								p[i] = new Point(r.X + 5, y);
								p[i + 1] = new Point(r.Right - 6, y);
								y += 2;
							}
						}
					}
					else
					{
						int x = 0;
						// Same layout turned sideways: widths over 20 give four vertical lines,
						// and widths of 11–20 give three.
						if (r.Width > 20)
						{
							x = r.Left + (r.Width - 10) / 2;
							p = new Point[8];
						}
						else if (r.Width > 10)
						{
							x = r.Left + (r.Width - 8) / 2;
							p = new Point[6];
						}
						if (p != null)
						{
							for (int i = 0; i < p.Length; i += 2)
							{
								p[i] = new Point(x, r.Y + 5);
								p[i + 1] = new Point(x, r.Bottom - 6);
								x += 2;
							}
						}

					}
					// Each dark line is matched by a light line shifted one pixel right and down,
					// producing a shadow-and-highlight pair.
					if (p != null && p.Length > 0)
					{
						p1 = new Point[p.Length];
						for (int i = 0; i < p.Length; i++)
						{
							p1[i] = new Point(p[i].X + 1, p[i].Y + 1);
						}
						for (int i = 0; i < p.Length; i += 2)
						{
							g.DrawLine(SystemPens.ControlDarkDark, p[i], p[i + 1]);
							g.DrawLine(SystemPens.ControlLightLight, p1[i], p1[i + 1]);
						}
					}

					// After the one-pixel inset, one more pixel is removed from the height of a
					// horizontal thumb, or from the width of a vertical one, before the light
					// outline is drawn.
					r.Inflate(-1, -1);

					if (horz)
					{
						r.Height--;
					}
					else
					{
						r.Width--;
					}
					g.DrawRectangle(SystemPens.ControlLightLight, r);

				}
				finally
				{
					br.Dispose();
				}
			}
			return true;
		}
		/// <summary>
		/// Every part except the scroll bar parts receives sdi.Control via an 'as FlyGrid' cast, so
		/// a control of any other type reaches those routines as null. ElementState is cast to the
		/// enum that matches the element kind, so the caller must pass a state of the right type.
		/// Element kinds not listed fall through and return false.
		/// </summary>
		internal bool Draw(StylistDrawInfo sdi, bool test)
		{
			switch (sdi.Element)
			{
				case Parts.Control:
					return DrawControlBackground(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (ControlState)sdi.ElementState, test);
				case Parts.Cell:
					return DrawCell(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (CellState)sdi.ElementState, test);
				case Parts.CheckBox:
					return DrawCheckBox(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (CheckBoxState)sdi.ElementState, test);
				case Parts.ColumnHeader:
					return DrawColumnHeader(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (ColumnHeaderState)sdi.ElementState, test);
				case Parts.SortMark:
					return DrawSortMark(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle,
					 (SortMarkState)sdi.ElementState, test);
				case Parts.ColumnFilterMark:
					return DrawFilterMark(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle,
					 (ColumnFilterMarkState)sdi.ElementState, test);
				case Parts.DialogButton:
					return DrawDialogButton(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (DialogButtonState)sdi.ElementState, test);
				case Parts.DropDownButton:
					return DrawDropDownButton(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (DropDownButtonState)sdi.ElementState, test);
				case Parts.OutlineButton:
					return DrawOutlineButton(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (OutlineButtonState)sdi.ElementState, test);
				case Parts.Row:
					// The && short-circuits, so when noDrawRows is set DrawRow is not called and
					// the row is reported as unsupported.
					return !noDrawRows && DrawRow(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (RowState)sdi.ElementState, test);
				case Parts.RowHeader:
					return DrawRowHeader(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (RowHeaderState)sdi.ElementState, test);
				case Parts.SpinButton:
					return DrawSpinButton(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (SpinButtonState)sdi.ElementState, test);
				case Parts.SplitBar:
					return DrawSplitBar(
					  sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle,
					 (SplitBarState)sdi.ElementState, test);
				case Parts.ScrollBarButton:
					// Scroll bar parts take the plain Control, because they read only BackColor.
					return DrawScrollBarButton(sdi.Control,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (ScrollBarButtonState)sdi.ElementState, test);
				case Parts.ScrollBarThumb:
					return DrawScrollBarThumb(sdi.Control,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (ScrollBarThumbState)sdi.ElementState, test);
				case Parts.ScrollBarTrack:
					return DrawScrollBarTrack(sdi.Control,
					  sdi.Graphics, sdi.Rectangle, sdi.RightToLeft,
					 (ScrollBarTrackState)sdi.ElementState, test);
				case Parts.SummaryBand:
					return DrawSummaryBand(sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, test);
				case Parts.SummaryItem:
					return DrawSummaryItem(sdi.Control as FlyGrid,
					  sdi.Graphics, sdi.Rectangle, test);
			}
			// Reached only for element kinds without a case, which tells SupportsDrawing the part
			// is not handled.
			return false;
		}
		#endregion // Draw
	}//end GradientStylist
}// JalveVex.Windows.Drawing
