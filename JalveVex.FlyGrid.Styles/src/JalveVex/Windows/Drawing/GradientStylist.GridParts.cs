/*
 * Paints the parts of a FlyGrid (background, rows, headers, check boxes, sort and filter marks,
 * split bars, outline and spin buttons, summary areas) with linear-gradient fills built from the
 * control's BackColor, LineColor and system colors. Each call enters through the instance Draw
 * overload, which switches on the Parts value, casts the integer state to that part's state enum
 * and forwards to a static helper. Every helper takes a test flag: when it is set, the helper
 * touches nothing and only returns whether it handles the part. SupportsDrawing uses that flag to
 * ask about a part, and the public Draw uses it to paint. Every pen, brush and path is created per
 * call and disposed in a finally block.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JalveVex.Windows.Forms;
using JalveVex.Windows.Drawing;

namespace JalveVex.Windows.Drawing
{
	public partial class GradientStylist : Stylist
	{
		/// <summary>
		/// Runs the same dispatch as painting but with test set, a null Graphics and an empty
		/// rectangle, so it relies on every helper returning before it touches g when test is true.
		/// </summary>
		public override bool SupportsDrawing(Control ctl, bool rightToLeft, Parts element, int element_state)
		{
			return Draw(ctl, null, Rectangle.Empty, rightToLeft, element, element_state, true);
		}

		/// <summary>
		/// Paints for real by running the shared dispatch with test cleared; the bool result is
		/// dropped because the caller only needs the pixels.
		/// </summary>
		public override void Draw(Control ctl, Graphics g, Rectangle r, bool rightToLeft, Parts element, int element_state)
		{
			Draw(ctl, g, r, rightToLeft, element, element_state, false);
		}

		/// <summary>
		/// Fills the band with a left-to-right gradient from a lightened LightGray to the grid's
		/// BackColor; it reports true whether or not it painted.
		/// </summary>
		internal static bool DrawSummaryBand(FlyGrid ctl, Graphics g, Rectangle r, bool test)
		{
			if (!test)
			{
				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ControlPaint.Light(Color.LightGray), ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
				try
				{
					g.FillRectangle(brush, r);
				}
				finally
				{
					if (brush != null) brush.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Uses the same two colors as the band but runs them top to bottom, so each item reads as
		/// a strip set against the horizontally shaded band.
		/// </summary>
		internal static bool DrawSummaryItem(FlyGrid ctl, Graphics g, Rectangle r, bool test)
		{
			if (!test)
			{
				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ControlPaint.Light(Color.LightGray), ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				try
				{
					g.FillRectangle(brush, r);
				}
				finally
				{
					if (brush != null) brush.Dispose();
				}
				// The flat 3D border is drawn after the fill so it sits on top of the gradient.
				ControlPaint.DrawBorder3D(g, r, Border3DStyle.Flat);
			}
			return true;
		}

		/// <summary>
		/// Sizes the gradient to the whole client rectangle but fills only r, so repainting a small
		/// invalidated area continues the same full-width gradient instead of restarting it inside
		/// r.
		/// </summary>
		internal static bool DrawControlBackground(FlyGrid ctl, Graphics g, Rectangle r, bool rightToLeft, ControlState element_state, bool test)
		{
			if (!test)
			{
				Rectangle rc = ctl.ClientRectangle;
				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rc, ControlPaint.Light(Color.LightGray), ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
				try
				{
					g.FillRectangle(brush, r);
				}
				finally
				{
					if (brush != null) brush.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Reports false in both modes, so cells count as unsupported by this stylist and nothing
		/// is painted for them here.
		/// </summary>
		internal static bool DrawCell(FlyGrid ctl, Graphics g, Rectangle r, bool rightToLeft, CellState element_state, bool test)
		{
			return false;
		}

		/// <summary>
		/// Chooses the shape by the Enabled bit: when it is set, the box is a round gradient disc
		/// with an inner dot for Checked; when it is clear, it is a square with a drawn check mark
		/// and a one-pixel border.
		/// </summary>
		internal static bool DrawCheckBox(FlyGrid ctl, Graphics g, Rectangle r, bool rightToLeft, CheckBoxState element_state, bool test)
		{
			if (!test)
			{
				if ((element_state & CheckBoxState.Enabled) != 0)
				{
					Rectangle rt = r;
					Pen pen = new Pen(SystemColors.ControlDark);
					try
					{
						Brush brush = null;
						try
						{
							// A pressed disc shades from BackColor toward ControlDark; otherwise
							// it shades toward HotTrack lightened twice, which gives a very pale
							// tint.
							if ((element_state & CheckBoxState.Pressed) != 0)
							{
								brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, SystemColors.ControlDark, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
								g.FillEllipse(brush, rt);

								if ((element_state & CheckBoxState.Checked) != 0)
								{
									// Shrinks the rectangle by 4 pixels on every side, so a 16x16
									// box gets an 8x8 dot centered in the disc.
									rt.Inflate(-4, -4);
									Brush brush2 = new SolidBrush(SystemColors.ControlDark);
									try
									{
										g.FillEllipse(brush2, rt);
									}
									finally
									{
										if (brush2 != null) brush2.Dispose();
									}
								}
							}
							else
							{
								Color hot = ControlPaint.LightLight(SystemColors.HotTrack);
								hot = ControlPaint.LightLight(hot);
								brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, hot, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
								g.FillEllipse(brush, rt);

								if ((element_state & CheckBoxState.Checked) != 0)
								{
									rt.Inflate(-4, -4);
									SolidBrush brush2 = new SolidBrush(SystemColors.ControlDarkDark);
									try
									{
										g.FillEllipse(brush2, rt);
									}
									finally
									{
										if (brush2 != null) brush2.Dispose();
									}
								}
							}
						}
						finally
						{
							brush.Dispose();
						}
					}
					finally
					{
						if (pen != null) pen.Dispose();
					}
				}
				else
				{
					// The square style also uses the doubly lightened HotTrack color, or a
					// lightened ControlDark when pressed, as the far end of its diagonal gradient.
					Brush brush = null;
					try
					{
						Color hot = ControlPaint.LightLight(SystemColors.HotTrack);
						hot = ControlPaint.LightLight(hot);

						if ((element_state & CheckBoxState.Pressed) != 0)
						{
							brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ControlPaint.LightLight(SystemColors.ControlDark), System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
						}
						else
						{
							brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, hot, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
						}

						g.FillRectangle(brush, r);

						// The 2-pixel pen is reused: first for the check mark, then thinned to 1
						// pixel and recolored for the border, so the order of these steps matters.
						Pen pen = new Pen((element_state & CheckBoxState.Pressed) != 0 ? SystemColors.ControlDark : Color.Black, 2);
						try
						{
							if ((element_state & CheckBoxState.Checked) != 0)
							{
								// draw check mark here
								System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
								try
								{
									// The repeated middle point joins both strokes into one
									// polyline, so the tick's corner is drawn with a single join.
									// The offsets are fixed from r's top-left (3,8 to 6,11 to
									// 13,4), so the mark only fits boxes of about 16 pixels.
									path.AddLines( new Point[] {
																   new Point( r.Left + 3, r.Top + 8 ),
																   new Point( r.Left + 6, r.Top + 11),
																   
																   new Point( r.Left + 6, r.Top + 11),
																   new Point( r.Left + 13, r.Top + 4 ) } );

									g.DrawPath(pen, path);
								}
								finally
								{
									if (path != null) path.Dispose();
								}
							}

							pen.Width = 1;
							pen.Color = SystemColors.ControlDark;

							g.DrawRectangle(pen, r);
						}
						finally
						{
							if (pen != null) pen.Dispose();
						}
					}
					finally
					{
						brush.Dispose();
					}
				}
			}
			return true;
		}

		internal static bool DrawSortMark(
			FlyGrid ctl, 
			Graphics g, 
			Rectangle r,
			SortMarkState element_state,
			bool test)
		{
			if (!test)
			{
				Brush brush = new SolidBrush(Color.DarkGray);
				try
				{
					// Any state other than Ascending, including a combined or unknown value, draws
					// the down arrow.
					if (element_state == SortMarkState.Ascending) DrawUpArrow(g,r,brush);
					else DrawDownArrow(g,r,brush);
				}
				finally
				{
					if (brush != null) brush.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Draws a shaded square with a small down arrow; the arrow is blue when the Filtered bit
		/// is set and near-white otherwise.
		/// </summary>
		internal static bool DrawFilterMark(
			FlyGrid ctl,
			Graphics g,
			Rectangle r,
			ColumnFilterMarkState element_state,
			bool test)
		{
			if (!test)
			{
				Rectangle rc = r;
				// Doubles the gradient rectangle while keeping its origin, so r covers only the
				// top-left quarter. For a 16x16 mark the gradient spans 32x32, so r shows only
				// part of the color ramp.
				rc.Height *= 2;
				rc.Width *= 2;

				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rc, ControlPaint.Dark( ctl.LineColor ), ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal);
				try
				{
					g.FillRectangle( brush, r );
				}
				finally
				{
					if (brush != null) brush.Dispose();
				}

				// Only the Pressed bit adds the light outline; it is drawn before the arrow so the
				// arrow stays on top.
				if ((element_state & ColumnFilterMarkState.Pressed) != 0)
				{
					Pen pen = new Pen( ControlPaint.Light( ctl.BackColor ) );
					try
					{
						g.DrawRectangle( pen, r );
					}
					finally
					{
						if (pen != null) pen.Dispose();
					}
				}

				Color color = ((element_state & ColumnFilterMarkState.Filtered) != 0 ? Color.DeepSkyBlue : Color.WhiteSmoke);
				Brush brush2 = new SolidBrush(color);
				try
				{
					// r is a struct copy, so this narrows only the local rectangle. It shifts the
					// centred arrow left on odd widths: a width of 17 gives an offset of 4, but 16
					// gives 3.
					r.Width--;
					DrawDownArrow(g, r, brush2);
				}
				finally
				{
					if (brush2 != null) brush2.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Fills the header by exact state value, then always draws a two-pixel separator on the
		/// trailing edge (the left edge in right-to-left layout).
		/// </summary>
		internal static bool DrawColumnHeader(
			FlyGrid ctl, 
			Graphics g, 
			Rectangle r, 
			bool rightToLeft,
			ColumnHeaderState element_state, 
			bool test)
		{
			if (!test)
			{
				// The switch matches whole values, so a combination of flags matches no case; the
				// fill is then skipped but the separator below is still drawn.
				switch( element_state )
				{
						// normal
					case 0:
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ctl.LineColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						break;
						// hover
					case ColumnHeaderState.Pressed:
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ctl.LineColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
							// Adds a 6-pixel strip along the bottom edge, shaded from LineColor to
							// HotTrack, over the normal fill.
							Rectangle rc = new Rectangle(r.Left, r.Bottom-6, r.Width, 6);
							brush = new System.Drawing.Drawing2D.LinearGradientBrush(rc, ctl.LineColor, SystemColors.HotTrack, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
							try
							{
								g.FillRectangle( brush, rc );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						break;
						// pressed
					case ColumnHeaderState.Selected:
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.LineColor, ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						break;
				}

				
				// The white line sits on the outer edge and the ControlDark line one pixel inside
				// it. Both run from 3 pixels below the top to 6 above the bottom, so they never
				// reach the header's corners.
				Pen pen = new Pen(Color.White);
				try
				{
					if (rightToLeft)
					{
						g.DrawLine( pen, r.Left, r.Top+3, r.Left, r.Bottom-6 );
						pen.Color = SystemColors.ControlDark;
						g.DrawLine( pen, r.Left+1, r.Top+3, r.Left+1, r.Bottom-6 );
					}
					else
					{
						g.DrawLine( pen, r.Right, r.Top+3, r.Right, r.Bottom-6 );
						pen.Color = SystemColors.ControlDark;
						g.DrawLine( pen, r.Right-1, r.Top+3, r.Right-1, r.Bottom-6 );
					}
				}
				finally
				{
					if (pen != null) pen.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Selection takes precedence over alternation. A focused selected row shades from
		/// SelectedBackColor to a lighter tint of it, and an unfocused selected row uses the
		/// header's BackColor-to-LineColor shading.
		/// </summary>
		internal static bool DrawRow(FlyGrid ctl, Graphics g, Rectangle r, bool rightToLeft, RowState element_state, bool test)
		{
			if (!test)
			{
				if ((element_state & RowState.Selected) != 0)
				{
					if ((element_state & RowState.Focused) != 0)
					{
						Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.SelectedBackColor, ControlPaint.Light( ctl.SelectedBackColor ), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
						try
						{
							g.FillRectangle( brush, r );
						}
						finally
						{
							if (brush != null) brush.Dispose();
						}
					}
					else
					{
						Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ctl.LineColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
						try
						{
							g.FillRectangle( brush, r );
						}
						finally
						{
							if (brush != null) brush.Dispose();
						}
					}
				}
				else
				{
					// An unselected row without the Alternated bit gets no fill at all from this
					// method.
					if (( element_state & RowState.Alternated) != 0)
					{
						Color color = ControlPaint.LightLight( Color.LightGray );
						Brush brush = new SolidBrush(color);
						try
						{
							g.FillRectangle( brush, r );
						}
						finally
						{
							if (brush != null) brush.Dispose();
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Like the column header, it fills by exact state value and then draws top and bottom edge
		/// lines, with the layout mirrored for right-to-left.
		/// </summary>
		internal static bool DrawRowHeader(
			FlyGrid ctl, 
			Graphics g, 
			Rectangle r, 
			bool rightToLeft,
			RowHeaderState element_state, 
			bool test)
		{
			if (!test)
			{
				// In the normal state the horizontal gradient runs from BackColor on the left to
				// LineColor on the right, and right-to-left reverses it. The Pressed state keeps
				// the same order in both directions, and Selected switches to a vertical gradient.
				switch( element_state )
				{
						// normal
					case 0:
						if (rightToLeft)
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.LineColor, ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						else
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ctl.LineColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						break;
						// hover
					case RowHeaderState.Pressed:
						if (rightToLeft)
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ctl.LineColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}

							brush = new SolidBrush(SystemColors.HotTrack);
							try
							{
								// Marks the header with a solid 6-pixel HotTrack strip on its left
								// edge in right-to-left layout; the other branch puts the strip on
								// the right edge.
								Rectangle h = new Rectangle(r.Left, r.Top, 6, r.Height);
								g.FillRectangle( brush, h );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						else
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ctl.LineColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}

							brush = new SolidBrush(SystemColors.HotTrack);
							try
							{
								Rectangle h = new Rectangle(r.Right-6, r.Top, 6, r.Height);
								g.FillRectangle( brush, h );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						break;
						// pressed
					case RowHeaderState.Selected:
						if (rightToLeft)
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.LineColor, ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						else
						{
							Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.LineColor, ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
							try
							{
								g.FillRectangle( brush, r );
							}
							finally
							{
								if (brush != null) brush.Dispose();
							}
						}
						break;
				}

				// The white top line and ControlDark bottom line stop 4 to 5 pixels short of one
				// side: the right side normally and the left side in right-to-left layout. This
				// keeps them clear of the edge where the pressed strip goes.
				Pen pen = new Pen(Color.White);
				try
				{
					if (rightToLeft)
					{
						g.DrawLine( pen, r.Left+4, r.Top, r.Right-2, r.Top );
						pen.Color = SystemColors.ControlDark;
						g.DrawLine( pen, r.Left+4, r.Bottom-1, r.Right-2, r.Bottom-1 );
					}
					else
					{
						g.DrawLine( pen, r.Left+1, r.Top, r.Right-5, r.Top );
						pen.Color = SystemColors.ControlDark;
						g.DrawLine( pen, r.Left+1, r.Bottom-1, r.Right-5, r.Bottom-1 );
					}
				}
				finally
				{
					if (pen != null) pen.Dispose();
				}
			}
			return true;
		}

		static int horz_arrow_width = 9;
		static int horz_arrow_height = 5;

		/// <summary>
		/// Centres a 9x5 chevron in r and strokes it with a 2-pixel pen built from the given brush,
		/// so the arrow takes on that brush's color or gradient.
		/// </summary>
		internal static void DrawDownArrow(Graphics g, Rectangle r, Brush brush)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			try
			{
				const int arrow_width = 9;
				const int arrow_height = 5;

				// Integer halving centres the arrow; for a 16x16 r, x is 3 and y is 5, giving
				// points at (4,6), (8,10) and (12,6) from r's top-left. An r smaller than 9x5
				// gives a negative offset, so the arrow spills outside r.
				int x = (r.Width - arrow_width) / 2;
				int y = (r.Height - arrow_height) / 2;

				path.AddLines( new Point[] {
											   new Point( r.Left + x+1, r.Top + y+1),
											   new Point( r.Left + x+5, r.Top + y+5),
											   
											   new Point( r.Left + x+5, r.Top + y+5),
											   new Point( r.Left + x+9, r.Top + y+1) } );

				// The pen is built from the brush rather than a color, so callers choose the
				// arrow's paint by the brush they pass in.
				Pen pen = new Pen(brush, 2);
				try
				{
					g.DrawPath(pen, path);
				}
				finally
				{
					if (pen != null) pen.Dispose();
				}
			}
			finally
			{
				if (path != null) path.Dispose();
			}
		}

		/// <summary>
		/// Mirrors the down arrow vertically: the tips sit at y+5 and the apex at y+1, all inside
		/// the same centred 9x5 box.
		/// </summary>
		internal static void DrawUpArrow(Graphics g, Rectangle r, Brush brush)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			try
			{
				const int arrow_width = 9;
				const int arrow_height = 5;

				int x = (r.Width - arrow_width) / 2;
				int y = (r.Height - arrow_height) / 2;
				path.AddLines( new Point[] {
											   new Point( r.Left + x+1, r.Top + y+5),
											   new Point( r.Left + x+5, r.Top + y+1),
											   
											   new Point( r.Left + x+5, r.Top + y+1),
											   new Point( r.Left + x+9, r.Top + y+5) } );

				Pen pen = new Pen(brush, 2);
				try
				{
					g.DrawPath(pen, path);
				}
				finally
				{
					if (pen != null) pen.Dispose();
				}
			}
			finally
			{
				if (path != null) path.Dispose();
			}
		}

		/// <summary>
		/// Swaps the box's axes to 5 wide by 9 tall, so the width is centred on 5 and the height on
		/// 9; the apex points to the left.
		/// </summary>
		internal static void DrawLeftArrow(Graphics g, Rectangle r, Brush brush)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			try
			{
				const int arrow_width = 9;
				const int arrow_height = 5;

				int x = (r.Width - arrow_height) / 2;
				int y = (r.Height - arrow_width) / 2;

				path.AddLines( new Point[] {
											   new Point( r.Left + x+5, r.Top + y+1),
											   new Point( r.Left + x+1, r.Top + y+5),
											   
											   new Point( r.Left + x+1, r.Top + y+5),
											   new Point( r.Left + x+5, r.Top + y+9) } );

				Pen pen = new Pen(brush, 2);
				try
				{
					g.DrawPath(pen, path);
				}
				finally
				{
					if (pen != null) pen.Dispose();
				}
			}
			finally
			{
				if (path != null) path.Dispose();
			}
		}

		/// <summary>
		/// Uses the same 5x9 box as the left arrow, with the apex moved to x+5 so the point faces
		/// right.
		/// </summary>
		internal static void DrawRightArrow(Graphics g, Rectangle r, Brush brush)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			try
			{
				const int arrow_width = 9;
				const int arrow_height = 5;

				int x = (r.Width - arrow_height) / 2;
				int y = (r.Height - arrow_width) / 2;
				path.AddLines( new Point[] {
											   new Point( r.Left + x+1, r.Top + y+1),
											   new Point( r.Left + x+5, r.Top + y+5),
											   
											   new Point( r.Left + x+5, r.Top + y+5),
											   new Point( r.Left + x+1, r.Top + y+9) } );

				Pen pen = new Pen(brush, 2);
				try
				{
					g.DrawPath(pen, path);
				}
				finally
				{
					if (pen != null) pen.Dispose();
				}
			}
			finally
			{
				if (path != null) path.Dispose();
			}
		}

		/// <summary>
		/// Fills three 2x2 dots, 4 pixels apart, inside a 12-pixel-wide block centred horizontally.
		/// For r 20 wide, x is 4 and the dots start at Left+6, Left+10 and Left+14.
		/// </summary>
		internal static void DrawEllipsis(Graphics g, Rectangle r, Brush brush)
		{
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			try
			{
				int x = (r.Width - 12) / 2;
				// Places the dots 6 pixels above r's bottom rather than at the vertical centre, so
				// they sit on a baseline like text.
				int y = r.Top + r.Height - 4-2;
	
				Size size = new Size(2,2);
				path.AddRectangles( new Rectangle[]
							{
								new Rectangle( new Point( r.Left + x+2, y ), size ),
								new Rectangle( new Point( r.Left + x+6, y ), size ),
								new Rectangle( new Point( r.Left + x+10, y ), size )
							} );

				g.FillPath(brush, path);
			}
			finally
			{
				if (path != null) path.Dispose();
			}
		}

		/// <summary>
		/// The gradient axis runs across the bar's thickness: horizontal for a vertical split and
		/// vertical for a horizontal one. The border lines are drawn along the bar's long edges
		/// after the fill.
		/// </summary>
		internal static bool DrawSplitBar(FlyGrid ctl, Graphics g, Rectangle r, SplitBarState element_state, bool test)
		{
			if (!test)
			{
				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, SystemColors.Window, SystemColors.ControlDark, element_state == SplitBarState.SplitVertical ? System.Drawing.Drawing2D.LinearGradientMode.Horizontal : System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				try
				{
					g.FillRectangle(brush, r);
					Pen pen = new Pen(SystemBrushes.ControlDarkDark);
					try
					{
						// from the beginning
						int xmin = r.X;
						// draw all chunks
						if( ctl.HSplitterPosition != null && ctl.VSplitterPosition != null &&  element_state == SplitBarState.SplitHorizontal)
						{
							// When both splitter position lists exist, the horizontal bar's top
							// and bottom lines are broken at each entry of HSplitterPosition.
							// After each break the next segment starts r.Height pixels further on.
							// For X 0, height 4 and positions 100 and 200, the segments are 0–100,
							// 104–200 and 204 to the right edge.
							foreach( int xmax in ctl.HSplitterPosition)
							{
								g.DrawLine( pen, xmin, r.Y, xmax, r.Y );
								g.DrawLine( pen, xmin, r.Bottom, xmax, r.Bottom );
								xmin = xmax + r.Height;
							}
							// Closes the last segment from the final gap to the bar's right edge;
							// with an empty list this is one full-width line.
							g.DrawLine( pen, xmin, r.Y, r.Right, r.Y );
							g.DrawLine( pen, xmin, r.Bottom, r.Right, r.Bottom );
						}
						else if( element_state == SplitBarState.SplitHorizontal)
						{
							g.DrawLine( pen, r.Left, r.Top, r.Right, r.Top );
							g.DrawLine( pen, r.Left, r.Bottom, r.Right, r.Bottom );
						}
						else
						{
							// Every state that is not SplitHorizontal, including SplitVertical,
							// falls here and gets lines on its left and right edges.
							g.DrawLine( pen, r.Left, r.Top, r.Left, r.Bottom );
							g.DrawLine( pen, r.Right, r.Top, r.Right, r.Bottom );
						}
					}
					finally
					{
						if (pen != null) pen.Dispose();
					}
				}
				finally
				{
					if (brush != null) brush.Dispose();
				}
			}
			return true;
		}
	
		/// <summary>
		/// Checks the flags in priority order: disabled, then hover, then pressed, then normal. So
		/// hover wins over pressed when both are set. The first brush fills the background and the
		/// second paints the arrow.
		/// </summary>
		internal static void DrawSpinButton(FlyGrid ctl, Graphics g, Rectangle r, bool disabled, bool hover, bool pressed, bool up)
		{
			Brush brush = null;
			Brush brush2 = null;
			try
			{
				if (disabled)
				{
					brush = new SolidBrush(SystemColors.Control);
					brush2 = new SolidBrush(SystemColors.ControlDark);
				}
				else
					if (hover)
				{
					brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ControlPaint.LightLight( SystemColors.HotTrack ), System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
					brush2 = new SolidBrush(SystemColors.ControlLightLight);
				}
				else
					if (pressed)
				{
					// Pressed reverses the hover gradient, so the pale HotTrack tint starts at the
					// top-left instead of ending at the bottom-right.
					brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ControlPaint.LightLight( SystemColors.HotTrack ), ctl.BackColor, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
					brush2 = new SolidBrush(SystemColors.ControlLightLight);
				}
				else
				{
					brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, ctl.BackColor, ControlPaint.LightLight( SystemColors.HotTrack ), System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
					brush2 = new SolidBrush(SystemColors.ControlDarkDark);
				}

				// The fill must come before the arrow, because the arrow helpers only stroke a
				// path on top of whatever is already in r.
				g.FillRectangle(brush, r);

				if (up)
				{
					DrawUpArrow( g, r, brush2);
				}
				else
				{
					DrawDownArrow( g, r, brush2);
				}
			}
			finally
			{
				brush.Dispose();
				brush2.Dispose();
			}
		}

		/// <summary>
		/// Draws a 9x9 box centred in r with its corners cut by one pixel, filled with a pale
		/// gradient and outlined in HotTrack. It then draws a minus sign, which becomes a plus when
		/// the state is exactly Closed.
		/// </summary>
		internal static bool DrawOutlineButton(FlyGrid ctl, Graphics g, Rectangle r, bool rightToLeft, OutlineButtonState element_state, bool test)
		{
			if (!test)
			{
				// For a 17x17 r, x and y are 4, so the box spans Left+4 to Left+12. The gradient
				// rectangle is only 8x8 because the path's far edge lies at offset 8.
				int x = (r.Width - 9) / 2;
				int y = (r.Height - 9) / 2;
				Rectangle rt = new Rectangle(r.Left + x, r.Top+y, 8, 8);

				System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
				try
				{
					// Each side is inset by one pixel at both ends, and the path joins the sides,
					// so the corners are cut diagonally.
					path.AddLines(new Point[]
						{
							new Point(r.Left + x+1, r.Top + y),
							new Point(r.Left + x+7, r.Top + y),

							new Point(r.Left + x+8, r.Top + y+1),
							new Point(r.Left + x+8, r.Top + y+7),

							new Point(r.Left + x+7, r.Top + y+8),
							new Point(r.Left + x+1, r.Top + y+8),

							new Point(r.Left + x, r.Top + y+7),
							new Point(r.Left + x, r.Top + y+1) } );

					Color hot = ControlPaint.LightLight(SystemColors.HotTrack);
					hot = ControlPaint.LightLight(hot);

					Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rt, ctl.BackColor, hot, System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal);
					try
					{
						g.FillPath(brush, path);
					}
					finally
					{
						if (brush != null) brush.Dispose();
					}

					Pen pen = new Pen(SystemColors.HotTrack);
					try
					{
						g.DrawPath(pen, path);
					}
					finally
					{
						if (pen != null) pen.Dispose();
					}
				}
				finally
				{
					if (path != null) path.Dispose();
				}

				Pen pn = new Pen(Color.Black);
				try
				{
					// The horizontal stroke at y+4 runs from x+2 to x+6, and the vertical stroke
					// for Closed crosses it at x+4, so the plus is centred in the box.
					g.DrawLine( pn, r.Left + x+2, r.Top + y+4, r.Left + x+6, r.Top + y+4 );

					if (element_state == OutlineButtonState.Closed)
					{
						g.DrawLine( pn, r.Left + x+4, r.Top + y+2, r.Left + x+4, r.Top + y+6 );
					}
				}
				finally
				{
					if (pn != null) pn.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Claims support and reports success while drawing nothing, so a scroll bar track shows
		/// whatever was painted beneath it.
		/// </summary>
		internal static bool DrawScrollBarTrack(Control ctl, Graphics g, Rectangle r, bool rightToLeft, ScrollBarTrackState element_state, bool test)
		{
			return true;
		}

		/// <summary>
		/// This is the single dispatch point for both the support query and painting. The raw int
		/// state is cast to the enum that matches each part, and any Parts value not listed returns
		/// false, which means unsupported.
		/// </summary>
		internal bool Draw(Control ctl, Graphics g, Rectangle r, bool rightToLeft, Parts element, int element_state, bool test)
		{
			// Grid-specific helpers receive this cast, which is null when ctl is not a FlyGrid.
			// The scroll bar cases are given the original Control instead.
			FlyGrid c = ctl as FlyGrid;
			switch (element)
			{
				case Parts.ControlBackground:
					return DrawControlBackground(c, g, r, rightToLeft, (ControlState)element_state, test);
				case Parts.Cell:
					return DrawCell(c, g, r, rightToLeft, (CellState)element_state, test);
				case Parts.CheckBox:
					return DrawCheckBox(c, g, r, rightToLeft, (CheckBoxState)element_state, test);
				case Parts.ColumnHeader:
					return DrawColumnHeader(c, g, r, rightToLeft, (ColumnHeaderState)element_state, test);
				case Parts.SortMark:
					return DrawSortMark(c, g, r, (SortMarkState)element_state, test);
				case Parts.FilterMark:
					return DrawFilterMark(c, g, r, (ColumnFilterMarkState)element_state, test);
				case Parts.DialogButton:
					return DrawDialogButton(c, g, r, rightToLeft, (DialogButtonState)element_state, test);
				case Parts.DropDownButton:
					return DrawDropDownButton(c, g, r, rightToLeft, (DropDownButtonState)element_state, test);
				case Parts.OutlineButton:
					return DrawOutlineButton(c, g, r, rightToLeft, (OutlineButtonState)element_state, test);
				case Parts.Row:
					return DrawRow(c, g, r, rightToLeft, (RowState)element_state, test);
				case Parts.RowHeader:
					return DrawRowHeader(c, g, r, rightToLeft, (RowHeaderState)element_state, test);
				case Parts.SpinButton:
					return DrawSpinButton(c, g, r, rightToLeft, (SpinButtonState)element_state, test);
				case Parts.SplitBar:
					return DrawSplitBar(c, g, r, (SplitBarState)element_state, test);
				case Parts.ScrollBarButton:
					return DrawScrollBarButton(ctl, g, r, rightToLeft, (ScrollBarButtonState)element_state, test);
				case Parts.ScrollBarThumb:
					return DrawScrollBarThumb(ctl, g, r, rightToLeft, (ScrollBarThumbState)element_state, test);
				case Parts.ScrollBarTrack:
					return DrawScrollBarTrack(ctl, g, r, rightToLeft, (ScrollBarTrackState)element_state, test);
				case Parts.SummaryBand:
					return DrawSummaryBand(c, g, r, test);
				case Parts.SummaryItem:
					return DrawSummaryItem(c, g, r, test);
			}
			// Reached only for Parts values without a case; false tells SupportsDrawing callers
			// that this stylist does not handle them.
			return false;
		}
	}

}
