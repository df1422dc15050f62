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
	public class GradientStylist : Stylist
	{
		///<summary>Constructor</summary>
		public GradientStylist() : base()
		{
		}
		///<summary>Constructor</summary>
		public GradientStylist(bool noDrawRows)
			: this()
		{
			// When true, row parts are reported as unsupported and never painted by this style.
			this.noDrawRows = noDrawRows;
		}
		#region Override Methods
		///<summary>
		///Tests to see if a given style is supported.
		///</summary>
		public override bool SupportsDrawing(StylistDrawInfo sdi)
		{
			// Runs the same dispatch as Draw in test mode, so support answers always match what
			// Draw would paint.
			return Draw(sdi, true);
		}

		///<summary>
		///Draws a given element in the gradient style.
		///</summary>
		public override void Draw(StylistDrawInfo sdi)
		{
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
		internal static bool DrawSummaryBand(FlyGrid ctl,
		  Graphics g, Rectangle r, bool test)
		{
			if (!test)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(r,
				  ControlPaint.Light(Color.LightGray), ctl.BackColor,
				  LinearGradientMode.Horizontal))
				{
					g.FillRectangle(brush, r);
				}
			}
			return true;
		}
		internal static bool DrawSummaryItem(FlyGrid ctl,
		  Graphics g, Rectangle r, bool test)
		{
			if (!test)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(r,
				  ControlPaint.Light(Color.LightGray), ctl.BackColor,
				  LinearGradientMode.Vertical))
				{
					g.FillRectangle(brush, r);
				}
				ControlPaint.DrawBorder3D(g, r, Border3DStyle.Flat);
			}
			return true;
		}
		internal static bool DrawControlBackground(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft, ControlState element_state, bool test)
		{
			if (!test)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(r,
				  ControlPaint.Light(Color.LightGray), ctl.BackColor,
				  LinearGradientMode.Horizontal))
				{
					g.FillRectangle(brush, r);
				}
			}
			return true;
		}
		internal static bool DrawCell(FlyGrid ctl,
		  Graphics g, Rectangle r, bool rightToLeft, CellState element_state, bool test)
		{
			return false;
		}
		internal static bool DrawCheckBox(FlyGrid ctl,
		  Graphics g, Rectangle r, bool rightToLeft, CheckBoxState element_state, bool test)
		{
			if (!test)
			{
				// Radio buttons are filled ellipses with a centre dot inset 4 pixels on each side
				// when checked; plain check boxes get a gradient square, a tick and a one-pixel
				// frame.
				if (element_state.HasFlag(CheckBoxState.RadioButton))
				{
					Rectangle r1 = r;
					using (Pen pen = new Pen(SystemColors.ControlDark))
					{
						Brush br = null;
						try
						{
							if (element_state.HasFlag(CheckBoxState.Disabled))
							{
								br = new LinearGradientBrush(r, ctl.BackColor, SystemColors.ControlDark,
									 LinearGradientMode.ForwardDiagonal);
								g.FillEllipse(br, r1);
								if (element_state.HasFlag(CheckBoxState.Checked))
								{
									r1.Inflate(-4, -4);
									using (Brush br1 = new SolidBrush(SystemColors.ControlDark))
									{
										g.FillEllipse(br1, r1);
									}
								}
							}
							else
							{
								Color clr = ControlPaint.LightLight(SystemColors.HotTrack);
								clr = ControlPaint.LightLight(clr);
								br = new LinearGradientBrush(r, ctl.BackColor, clr,
									 LinearGradientMode.ForwardDiagonal);
								g.FillEllipse(br, r1);

								if (element_state.HasFlag(CheckBoxState.Checked))
								{
									r1.Inflate(-4, -4);
									using (SolidBrush br1 = new SolidBrush(SystemColors.ControlDarkDark))
									{
										g.FillEllipse(br1, r1);
									}
								}

							}
						}
						finally
						{
							br.Dispose();
						}
					}
				}
				else
				{
					Brush br = null;
					try
					{
						Color clr = ControlPaint.LightLight(SystemColors.HotTrack);
						clr = ControlPaint.LightLight(clr);
						if (element_state.HasFlag(CheckBoxState.Disabled))
						{
							br = new LinearGradientBrush(r, ctl.BackColor,
							 ControlPaint.LightLight(SystemColors.ControlDark),
							 LinearGradientMode.ForwardDiagonal);
						}
						else
						{
							br = new LinearGradientBrush(r, ctl.BackColor, clr,
							 LinearGradientMode.ForwardDiagonal);
						}

						g.FillRectangle(br, r);
						using (Pen pen = new Pen(
						 element_state.HasFlag(CheckBoxState.Disabled) ? SystemColors.ControlDark : Color.Black,
						   2F))
						{

							if (element_state.HasFlag(CheckBoxState.Checked))
							{
								using (GraphicsPath p = new GraphicsPath())
								{
									// The tick is sized for a box of at least 14 pixels, measured
									// from r's top left corner, and does not scale with r.
									Point[] pts = new Point[]{
                new Point(r.Left+3, r.Top+8),
                new Point(r.Left+6, r.Top+11),
                new Point(r.Left+6, r.Top+11),
                new Point(r.Left+13, r.Top+4)};
									p.AddLines(pts);
									g.DrawPath(pen, p);
								}
							}

							// The same pen is reused for the frame after the tick, so the tick has
							// to be drawn first while the pen is still 2 pixels wide.
							pen.Width = 1;
							pen.Color = SystemColors.ControlDark;
							g.DrawRectangle(pen, r);
						}
					}
					finally
					{
						br.Dispose();
					}
				}

			}
			return true;
		}
		internal static bool DrawSortMark(FlyGrid ctl, Graphics g, Rectangle r,
		 SortMarkState element_state, bool test)
		{
			if (!test)
			{
				using (Brush brush = new SolidBrush(Color.DarkGray))
				{
					if (element_state == SortMarkState.SortedUp)
					{
						DrawUpArrow(g, r, brush);
					}
					else
					{
						DrawDownArrow(g, r, brush);
					}
				}
			}
			return true;
		}
		internal static bool DrawFilterMark(FlyGrid ctl, Graphics g, Rectangle r,
		 ColumnFilterMarkState element_state, bool test)
		{
			if (!test)
			{
				// The gradient rectangle is twice the size of the mark, so the filled area only
				// covers the first half of the blend and never reaches the full back colour.
				Rectangle r1 = r;
				r1.Height *= 2;
				r1.Width *= 2;
				using (var brush = new LinearGradientBrush(r1,
				 ControlPaint.Dark(ctl.LineColor), ctl.BackColor,
				 LinearGradientMode.BackwardDiagonal))
				{
					g.FillRectangle(brush, r);
				}

				if (element_state.HasFlag(ColumnFilterMarkState.Hover))
				{
					using (Pen pen1 = new Pen(ControlPaint.Light(ctl.BackColor)))
					{
						g.DrawRectangle(pen1, r);
					}
				}

				using (Brush br = new SolidBrush(
				 element_state.HasFlag(ColumnFilterMarkState.Pressed)
				  ? Color.DeepSkyBlue
				  : Color.WhiteSmoke))
				{
					// Narrowing by one pixel moves the centred arrow half a pixel left when the
					// width parity changes.
					r.Width -= 1;
					DrawDownArrow(g, r, br);
				}
			}
			return true;
		}
		internal static bool DrawColumnHeader(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft,
		 ColumnHeaderState element_state, bool test)
		{
			if (!test)
			{
				switch (element_state)
				{
					case ColumnHeaderState.Normal:
						using (LinearGradientBrush brush = new LinearGradientBrush(r,
						 ctl.BackColor, ctl.LineColor, LinearGradientMode.Vertical))
						{
							g.FillRectangle(brush, r);
						}
						break;
					case ColumnHeaderState.Pressed:
						using (LinearGradientBrush brush = new LinearGradientBrush(r,
						 ctl.BackColor, ctl.LineColor, LinearGradientMode.Vertical))
						{
							g.FillRectangle(brush, r);
						}
						// A pressed header gets a 6-pixel band at the bottom that blends from the
						// line colour to the hot-track colour.
						Rectangle r1 = new Rectangle(r.Left, r.Bottom - 6, r.Width, 6);
						using (LinearGradientBrush brush = new LinearGradientBrush(r1,
						 ctl.LineColor, SystemColors.HotTrack, LinearGradientMode.Vertical))
						{
							g.FillRectangle(brush, r1);
						}

						break;
					case ColumnHeaderState.Hover:
						using (LinearGradientBrush brush = new LinearGradientBrush(r,
						 ctl.LineColor, ctl.BackColor, LinearGradientMode.Vertical))
						{
							g.FillRectangle(brush, r);
						}
						break;
				}

				// A white line beside a dark line gives an engraved divider, set 3 pixels in from
				// the top and 6 from the bottom. It goes on the left edge when right-to-left and
				// on the right edge otherwise.
				using (Pen pen = new Pen(Color.White))
				{
					if (rightToLeft)
					{
						g.DrawLine(pen, r.Left, r.Top + 3, r.Left, r.Bottom - 6);
						pen.Color = SystemColors.ControlDark;
						g.DrawLine(pen, r.Left - 1, r.Top + 3, r.Left - 1, r.Bottom - 6);
					}
					else
					{
						g.DrawLine(pen, r.Right, r.Top + 3, r.Right, r.Bottom - 6);
						pen.Color = SystemColors.ControlDark;
						g.DrawLine(pen, r.Right - 1, r.Top + 3, r.Right - 1, r.Bottom - 6);
					}
				}
			}
			return true;
		}
		internal static bool DrawRow(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft,
		 RowState element_state, bool test)
		{
			if (!test)
			{
				// Selected is tested before Editing, so a row that is both selected and editing is
				// painted by the selected branch. Rows with none of the flags are left unpainted.
				if (element_state.HasFlag(RowState.Selected))
				{
					if (element_state.HasFlag(RowState.Focused))
					{
						using (Brush brush = new LinearGradientBrush(r,
						 ctl.SelectedBackColor,
						 ControlPaint.Light(ctl.SelectedBackColor), LinearGradientMode.Vertical))
						{
							g.FillRectangle(brush, r);
						}
					}
					else
					{
						using (Brush brush = new LinearGradientBrush(r, ctl.BackColor, ctl.LineColor,
							 LinearGradientMode.Vertical))
						{
							g.FillRectangle(brush, r);
						}
					}
				}
				else if (element_state.HasFlag(RowState.Editing))
				{
					if (element_state.HasFlag(RowState.Selected))
					{
						using (Brush brush = new LinearGradientBrush(r,
						 ctl.SelectedBackColor,
						 ControlPaint.Light(ctl.SelectedBackColor), LinearGradientMode.Vertical))
						{
							g.FillRectangle(brush, r);
						}
					}
					else
					{
						using (Brush brush = new LinearGradientBrush(r, ctl.BackColor, ctl.LineColor,
						 LinearGradientMode.Vertical))
						{
							g.FillRectangle(brush, r);
						}
					}
				}
				else if (element_state.HasFlag(RowState.Disabled))
				{
					using (Brush brush = new SolidBrush(ControlPaint.LightLight(Color.LightGray)))
					{
						g.FillRectangle(brush, r);
					}
				}

			}
			return true;
		}
		internal static bool DrawRowHeader(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft,
		 RowHeaderState element_state, bool test)
		{
			if (!test)
			{
				switch (element_state)
				{
					case RowHeaderState.Normal:
						if (rightToLeft)
						{
							using (LinearGradientBrush brush = new LinearGradientBrush(r,
							  ctl.LineColor, ctl.BackColor, LinearGradientMode.Horizontal))
							{
								g.FillRectangle(brush, r);
							}
						}
						else
						{
							using (LinearGradientBrush brush = new LinearGradientBrush(r,
							  ctl.BackColor, ctl.LineColor, LinearGradientMode.Horizontal))
							{
								g.FillRectangle(brush, r);
							}
						}
						break;
					case RowHeaderState.Current:
						if (rightToLeft)
						{
							using (LinearGradientBrush brush = new LinearGradientBrush(r,
							  ctl.BackColor, ctl.LineColor, LinearGradientMode.Horizontal))
							{
								g.FillRectangle(brush, r);
							}
							using (SolidBrush brush = new SolidBrush(SystemColors.HotTrack))
							{
								// The right-to-left current marker is a 6-pixel strip at the left
								// edge.
								Rectangle r1 = new Rectangle(r.Left, r.Top, 6, r.Height);
								g.FillRectangle(brush, r1);
							}
						}
						else
						{
							using (LinearGradientBrush brush = new LinearGradientBrush(r,
							  ctl.BackColor, ctl.LineColor, LinearGradientMode.Horizontal))
							{
								g.FillRectangle(brush, r);
							}
							using (SolidBrush brush = new SolidBrush(SystemColors.HotTrack))
							{
								// The left-to-right marker starts 6 pixels before the right edge
								// and is wider than 6, so it runs past r and only the last 6
								// pixels fall inside the header.
								Rectangle r1 = new Rectangle(
								  r.Right - 6, r.Top, r.Width - 6, r.Height);
								g.FillRectangle(brush, r1);
							}
						}
						break;
					case RowHeaderState.Pressed:
						if (rightToLeft)
						{
							using (LinearGradientBrush brush = new LinearGradientBrush(r,
							  ctl.BackColor, ctl.LineColor, LinearGradientMode.Vertical))
							{
								g.FillRectangle(brush, r);
							}
						}
						else
						{
							using (LinearGradientBrush brush = new LinearGradientBrush(r,
							  ctl.LineColor, ctl.BackColor, LinearGradientMode.Vertical))
							{
								g.FillRectangle(brush, r);
							}
						}
						break;
				}

				using (Pen pen = new Pen(Color.White))
				{
					if (rightToLeft)
					{
						g.DrawLine(pen, r.Left + 4, r.Top, r.Right - 2, r.Top);
						pen.Color = SystemColors.ControlDark;
						g.DrawLine(pen, r.Left + 4, r.Bottom - 1, r.Right - 2, r.Bottom - 1);
					}
					else
					{
						g.DrawLine(pen, r.Left + 1, r.Top, r.Right - 5, r.Top);
						pen.Color = SystemColors.ControlDark;
						g.DrawLine(pen, r.Left + 1, r.Bottom - 1, r.Right - 5, r.Bottom - 1);
					}
				}
			}
			return true;
		}
		/// <summary>
		/// The arrow shape spans 9 by 5 pixels; the left and right arrows swap the two so they
		/// stand 5 wide and 9 high.
		/// </summary>
		const int horz_arrow_width = 9, horz_arrow_height = 5;
		internal static void DrawDownArrow(Graphics g,
		   Rectangle r, Brush brush)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				int w = horz_arrow_width, h = horz_arrow_height;
				// Centres the arrow shape in r. With r 20 by 15, x is 5 and y is 5, so the points
				// run from Left+6 to Left+14. Integer division rounds toward the top left when the
				// spare space is odd.
				int x = (r.Width - w) / 2, y = (r.Height - h) / 2;
				Point[] pts = new Point[]{
			new Point(r.Left+x+1, r.Top+y+1),
			new Point(r.Left+x+5, r.Top+y+5),
			new Point(r.Left+x+5, r.Top+y+5),
			new Point(r.Left+x+9, r.Top+y+1)};
				path.AddLines(pts);
				using (Pen pen = new Pen(brush, 2F))
				{
					g.DrawPath(pen, path);
				}
			}
		}
		internal static void DrawUpArrow(Graphics g,
		   Rectangle r, Brush brush)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				int w = horz_arrow_width, h = horz_arrow_height;
				int x = (r.Width - w) / 2, y = (r.Height - h) / 2;
				Point[] pts = new Point[]{
			new Point(r.Left+x+1, r.Top+y+5),
			new Point(r.Left+x+5, r.Top+y+1),
			new Point(r.Left+x+5, r.Top+y+1),
			new Point(r.Left+x+9, r.Top+y+5)};
				path.AddLines(pts);
				using (Pen pen = new Pen(brush, 2F))
				{
					g.DrawPath(pen, path);
				}
			}
		}
		internal static void DrawLeftArrow(Graphics g, Rectangle r, Brush brush)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				int w = horz_arrow_height, h = horz_arrow_width;
				int x = (r.Width - w) / 2, y = (r.Height - h) / 2;
				Point[] pts = new Point[]{
			new Point(r.Left+x+5, r.Top+y+1),
			new Point(r.Left+x+1, r.Top+y+5),
			new Point(r.Left+x+1, r.Top+y+5),
			new Point(r.Left+x+5, r.Top+y+9)};
				path.AddLines(pts);
				using (Pen pen = new Pen(brush, 2F))
				{
					g.DrawPath(pen, path);
				}
			}
		}
		internal static void DrawRightArrow(Graphics g, Rectangle r, Brush brush)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				int w = horz_arrow_height, h = horz_arrow_width;
				int x = (r.Width - w) / 2, y = (r.Height - h) / 2;
				Point[] pts = new Point[]{
			new Point(r.Left+x+1, r.Top+y+1),
			new Point(r.Left+x+5, r.Top+y+5),
			new Point(r.Left+x+5, r.Top+y+5),
			new Point(r.Left+x+1, r.Top+y+9)};
				path.AddLines(pts);
				using (Pen pen = new Pen(brush, 2F))
				{
					g.DrawPath(pen, path);
				}
			}
		}
		internal static void DrawEllipsis(Graphics g, Rectangle rc, Brush brush)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				// Three 2-pixel dots, 4 pixels apart, centred across a 12-pixel span. Their top
				// sits 6 pixels above the bottom, counted from 0 rather than from rc.Top.
				int x = (rc.Width - 12) / 2;
				int y = rc.Height - 4 - 2;
				Size size = new Size(2, 2);
				Rectangle[] rs = new Rectangle[]{
			new Rectangle(new Point(rc.Left+x+2, y), size),
			new Rectangle(new Point(rc.Left+x+6, y), size),
			new Rectangle(new Point(rc.Left+x+10, y), size)};
				path.AddRectangles(rs);
				g.FillPath(brush, path);
			}

		}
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
					if (br1 != null)
					{
						br1.Dispose();
					}
				}
			}
			return true;
		}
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
		internal static bool DrawSplitBar(FlyGrid ctl,
		 Graphics g, Rectangle r, SplitBarState element_state, bool test)
		{
			if (!test)
			{
				using (Brush brush = new LinearGradientBrush(r,
				 SystemColors.Window, SystemColors.ControlDark,
				 (element_state == SplitBarState.Vertical)
				 ? LinearGradientMode.Horizontal : LinearGradientMode.Vertical))
				{
					g.FillRectangle(brush, r);
					using (Pen pen = new Pen(SystemColors.ControlDarkDark))
					{
						int p = r.X;
						// Splitter positions are read only when the grid is a SplitViews and both
						// position lists are present; otherwise a horizontal bar gets plain edge
						// lines across its full width.
						if (((SplitViews)ctl).HSplitterPosition != null &&
						 ((SplitViews)ctl).VSplitterPosition != null &&
						 element_state == SplitBarState.Horizontal)
						{
							// Each position x ends one edge segment, and the next starts one bar
							// height later, leaving a gap where the vertical bar crosses. With r.X
							// 0, height 4 and positions 100 and 200, segments run 0–100, 104–200
							// and 204 to the right edge.
							foreach (int x in ((SplitViews)ctl).HSplitterPosition)
							{
								g.DrawLine(pen, p, r.Y, x, r.Y);
								g.DrawLine(pen, p, r.Bottom, x, r.Bottom);
								p = x + r.Height;
							}
							g.DrawLine(pen, p, r.Y, r.Right, r.Y);
							g.DrawLine(pen, p, r.Bottom, r.Right, r.Bottom);
						}
						else if (element_state == SplitBarState.Horizontal)
						{
							g.DrawLine(pen, r.Left, r.Top, r.Right, r.Top);
							g.DrawLine(pen, r.Left, r.Bottom, r.Right, r.Bottom);
						}
						else
						{
							g.DrawLine(pen, r.Left, r.Top, r.Left, r.Bottom);

							g.DrawLine(pen, r.Right, r.Top, r.Right, r.Bottom);
						}
					}

				}
			}
			return true;
		}
		internal static void DrawSpinButton(FlyGrid ctl,
		 Graphics g, Rectangle r,
		 bool disabled, bool hover, bool pressed, bool up)
		{
			Brush br = null;
			Brush br1 = null;
			try
			{
				// The states are checked in order, so disabled wins over hover, and hover wins
				// over pressed.
				if (disabled)
				{
					br = new SolidBrush(SystemColors.Control);
					br1 = new SolidBrush(SystemColors.ControlDark);
				}
				else if (hover)
				{
					br = new LinearGradientBrush(r, ctl.BackColor,
					 ControlPaint.LightLight(SystemColors.HotTrack), LinearGradientMode.ForwardDiagonal);
					br1 = new SolidBrush(SystemColors.ControlLightLight);
				}
				else if (pressed)
				{
					br = new LinearGradientBrush(r,
					 ControlPaint.LightLight(SystemColors.HotTrack), ctl.BackColor,
					 LinearGradientMode.ForwardDiagonal);
					br1 = new SolidBrush(SystemColors.ControlLightLight);
				}
				else
				{
					br = new LinearGradientBrush(r, ctl.BackColor,
					 ControlPaint.LightLight(SystemColors.HotTrack), LinearGradientMode.ForwardDiagonal);
					br1 = new SolidBrush(SystemColors.ControlDarkDark);
				}
				g.FillRectangle(br, r);
				if (up)
				{
					DrawUpArrow(g, r, br1);
				}
				else
				{
					DrawDownArrow(g, r, br1);
				}
			}
			finally
			{
				br.Dispose();
				br1.Dispose();
			}
		}
		internal static bool DrawSpinButton(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft,
		 SpinButtonState element_state, bool test)
		{
			if (!test)
			{
				// Each half is Height/2; with an odd height the middle pixel row belongs to
				// neither half. With height 21, up covers rows 0–9 and down rows 11–20.
				int h = r.Height / 2;
				Rectangle up = new Rectangle(r.Left, r.Top, r.Width, h);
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
		internal static bool DrawOutlineButton(FlyGrid ctl,
		 Graphics g, Rectangle r, bool rightToLeft, OutlineButtonState element_state, bool test)
		{
			if (!test)
			{
				// Centres an 8 by 8 box. The path cuts each corner by one pixel to round the
				// outline, and the minus line always shows; the vertical stroke turns it into a
				// plus only when collapsed.
				int w = (r.Width - 9) / 2;
				int h = (r.Height - 9) / 2;
				Rectangle r1 = new Rectangle(r.Left + w, r.Top + h, 8, 8);
				using (GraphicsPath path1 = new GraphicsPath())
				{
					Point[] pts = new Point[]{
                new Point(r.Left+w+1, r.Top+h),
                new Point(r.Left+w+7, r.Top+h),
                new Point(r.Left+w+8, r.Top+h+1),
                new Point(r.Left+w+8, r.Top+h+7),
                new Point(r.Left+w+7, r.Top+h+8),
                new Point(r.Left+w+1, r.Top+h+8),                  
                new Point(r.Left+w, r.Top+h+7),
                new Point(r.Left+w, r.Top+h+1)};
					path1.AddLines(pts);
					Color clr = ControlPaint.LightLight(SystemColors.HotTrack);
					clr = ControlPaint.LightLight(clr);
					using (LinearGradientBrush b = new LinearGradientBrush(r1, ctl.BackColor, clr,
					 LinearGradientMode.ForwardDiagonal))
					{
						g.FillPath(b, path1);
					}

					using (Pen pen = new Pen(SystemColors.HotTrack))
					{
						g.DrawPath(pen, path1);
					}
				}
				using (Pen pen = new Pen(Color.Black))
				{
					g.DrawLine(pen, r.Left + w + 2, r.Top + h + 4, r.Left + w + 6, r.Top + h + 4);
					if (element_state == OutlineButtonState.Collapsed)
					{
						g.DrawLine(pen, r.Left + w + 4, r.Top + h + 2, r.Left + w + 4, r.Top + h + 6);
					}
				}
			}
			return true;
		}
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
					// Buttons flagged Horizontal get up and down arrows, the rest get left and
					// right arrows; Up picks the first of each pair.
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

					// The one-pixel inset keeps the light frame inside the button's fill.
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
						// The gradient is stretched to twice the thumb length, so the hover thumb
						// only blends halfway from back colour toward the dark colour.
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
						// Grip lines are drawn only on thumbs taller than 16 pixels: four lines
						// above 20, three above 16. With height 30, y starts at r.Top + 10 and the
						// lines sit 2 pixels apart.
						int y = 0;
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
								p[i] = new Point(r.X + 5, y);
								p[i + 1] = new Point(r.Right - 6, y);
								y += 2;
							}
						}
					}
					else
					{
						// Vertical thumbs get four grip lines above 20 pixels wide and three above
						// 10; narrower thumbs get none.
						int x = 0;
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
					// Each grip line gets a light twin one pixel down and right, giving an etched
					// look; points are stored in start and end pairs, so the array length must
					// stay even.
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

					// Shrinking by one and trimming one more along the cross axis keeps the light
					// frame inside the filled area, since DrawRectangle covers width plus one
					// pixels.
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
		internal static bool DrawScrollBarTrack(Control ctl, Graphics g, Rectangle r,
		 bool rightToLeft, ScrollBarTrackState element_state, bool test)
		{
			return false;
		}
		/// <summary>
		/// Dispatches one element to its painter. With test true nothing is painted and the result
		/// only says whether this style handles the part; painters that return false (cells, scroll
		/// bar tracks) and unknown parts leave drawing to the caller.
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
					// When rows are not to be drawn this reports false before DrawRow runs, so the
					// grid paints rows itself and in test mode rows show as unsupported.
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
			return false;
		}
		#endregion // Draw
	}//end GradientStylist
}// JalveVex.Windows.Drawing
