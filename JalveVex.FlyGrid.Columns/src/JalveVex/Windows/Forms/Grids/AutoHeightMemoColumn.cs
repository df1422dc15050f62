/*
 * Measures a memo cell's wrapped text so the grid can size each row to its content. GetCellHeight
 * finds the owning grid and asks CalculateTextSize, which wraps the node's text to the column
 * width. The measurement uses the column's font (or the grid's), its alignment and the grid's text
 * direction, then adds padding. With no grid or no text, the row keeps the default height.
 */
using System.Drawing;
using System.Windows.Forms;
using JalveVex.Windows.Forms.Data;

namespace JalveVex.Windows.Forms.Grids
{
    /// <summary>
    /// Column to edit memo with auto height rows
    /// </summary>
    public class AutoHeightMemoColumn : Column, IAutoHeightColumn
    {
        public AutoHeightMemoColumn()
            : base() { }
        public AutoHeightMemoColumn(string name)
            : base(name) { }
        public AutoHeightMemoColumn(string name, string fieldName)
            : base(name, fieldName)
        { }
        Size CalculateTextSize(FlyGrid grid, int minHeight, NodeBase node)
        {
            using (Graphics g = grid.CreateGraphics())
            {
                Rectangle r = new Rectangle(Point.Empty,
                    new Size(this.Width, minHeight));

                // Separator nodes measure their raw Value, which becomes null if it is not a
                // string; other nodes measure their formatted text.
                string text = (node != null) ? (node is ISeparatorNode ?
                    node.Value as string : GetTextValue(node)) : null;

                if (text != null && text.Length > 0)
                {
                    Font font = (this.Font != null) ? this.Font : grid.Font;
                    StringFormat sf = StringFormat;
                    sf.Alignment = DrawManager.TranslateAlignment(TextAlign);
                    sf.LineAlignment = DrawManager.TranslateLineAlignment(TextAlign);

                    if (grid.RightToLeft == RightToLeft.Yes)
                    {
                        sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                    }
                    else
                    {
                        // Clearing the flag means the result does not depend on flags already left
                        // on the format.
                        sf.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
                    }

                    sf.FormatFlags |= StringFormatFlags.FitBlackBox;

                    SizeF sz = g.MeasureString(text, font, r.Width, sf);

                    int indent = GetValueStringIndent(grid);

                    // Pads both sides by the indent plus one pixel; for example, an indent of 2
                    // adds 5 to height and width.
                    int add = 1 + indent * 2;

                    sz.Height += add;
                    sz.Width += add;

                    // Fractions are truncated, so a height of 31.7 becomes 31.
                    return sz.ToSize();
                }
            }

            return Size.Empty;
        }
        #region IAutoHeightColumn Members

        /// <summary>
        /// Calculates row height
        /// </summary>
        public int GetCellHeight(Rows rows, NodeBase node)
        {
            FlyGrid grid = GetGrid();
            if (grid != null)
            {
                // Only the column width limits the measurement, so the returned height can be
                // smaller than DefaultRowHeight.
                Size sz = CalculateTextSize(grid, rows.DefaultRowHeight, node);
                if (sz != Size.Empty)
                {
                    return sz.Height;
                }
            }

            // No grid, a null node or empty text falls back to the default row height.
            return rows.DefaultRowHeight;
        }

        #endregion

    }
}
