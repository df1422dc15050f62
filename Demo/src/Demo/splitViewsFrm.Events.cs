/*
 * Event handlers for a form that shows a grid split into several views. The fill button clears the
 * grid, adds 18 columns (the first one hierarchical) and builds the rows with the recursive node
 * builder between BeginInit and EndInit. The split buttons add a split at half the position of the
 * first existing split in that direction, or at half the grid's width or height when there is
 * none. The check boxes and spinners copy their state into the grid's properties, and the spinners
 * refuse fixed column counts that would leave no unfixed visible column.
 */
using System;
using System.Windows.Forms;
using JalveVex.Windows.Forms;
using JalveVex.Windows.Forms.Grids;
using JalveVex.Windows.Forms.Data;
using JalveVex.Windows.Drawing;
using JalveVex.Collections;

namespace Demo
{
	partial class splitViewsFrm
	{
		/// <summary>
		/// Builds nodesCnt nodes, each with children nested down to `levels` levels, and returns
		/// how many nodes were created in all. With (400, 2, 3) that is 400 top nodes, each with 2
		/// children, each with 2 more: 400 + 800 + 1600 = 2800.
		/// </summary>
		private int AddNodes(NodeCollection nodes, int nodesCnt, int nodesInLevelsCnt, int levels, int cells)
		{

			Node[] nds = new Node[nodesCnt];
			string[] cellsData = new string[cells];
			for(int i=0; i<cellsData.Length; i++)
				cellsData[i] = "cell " + i.ToString();
			int res = 0;
			for(int i=0; i<nodesCnt; i++)
			{
				// Each node gets its own clone of the cell texts, so no two nodes share one array.
				Node nd = new Node(cellsData.Clone());
				if(levels - 1 > 0)
					res += this.AddNodes(nd.Items, nodesInLevelsCnt, nodesInLevelsCnt, levels - 1, cells);
				nds[i] = nd;
			}
			// The children are attached before this single AddRange adds the nodes to the
			// collection.
			nodes.AddRange(nds);

			res += nds.Length;
			return res;
		}

		private void FillGrid(JalveVex.Windows.Forms.FlyGrid grid)
		{
			grid.BeginInit();
			grid.Columns.Items.Clear();
			grid.Rows.Items.Clear();
			grid.Style = GridStyle.Property;
			grid.Stylist = new JalveVex.Windows.Drawing.GradientStylist();
			for(int i=0; i<18; i++)
			{
				if (i==0)
				{
					HierachyColumn c = new HierachyColumn("Column" + i.ToString());
					grid.Columns.Items.Add(c);
				}
				else
					grid.Columns.Items.Add(new Column("Column" + i.ToString()));
			}
			// EndInit sits in finally, so the grid leaves its init state even if building the
			// nodes throws.
			try
			{
				AddNodes(grid.Rows.Items, 400, 2, 3, grid.Columns.Items.Count);
			}
			finally
			{
				grid.EndInit();
			}
		}

		private void fillsplitViewBtn_Click(object sender, System.EventArgs e)
		{
			FillGrid(splitViewsGrid);	
		}

		private void addHorzSplitBtn_Click(object sender, EventArgs e)
		{
			SplitView[] svs = this.splitViewsGrid.HorizontalSplits;
			if(svs != null)
			{
				// Each new split halves the first split's position: a split at 300 gives one at
				// 150. Once the half is 40 or less, no split is added and the button is disabled.
				int horzSplitLength = svs[0].Position/2;
				if(horzSplitLength > 40)
					this.splitViewsGrid.AddSplit( new SplitView(Direction.Horizontal, horzSplitLength) );
				else
					this.addHorzSplitBtn.Enabled = false;
			}
			else
				this.splitViewsGrid.AddSplit( new SplitView(Direction.Horizontal, this.splitViewsGrid.Width/2) );
		}

		private void addVertSplitBtn_Click(object sender, EventArgs e)
		{
			SplitView[] svs = this.splitViewsGrid.VerticalSplits;
			if(svs != null)
			{
				int vertSplitLength = svs[0].Position/2;
				if(vertSplitLength > 40)
					this.splitViewsGrid.AddSplit( new SplitView(Direction.Vertical, vertSplitLength) );
				else
					this.addVertSplitBtn.Enabled = false;
			}
			else
				this.splitViewsGrid.AddSplit( new SplitView(Direction.Vertical, this.splitViewsGrid.Height/2) );
		}

		private void removeSplitsBtn_Click(object sender, EventArgs e)
		{
			this.splitViewsGrid.ClearSplits();
		}

		private void rtlSplitChkBox_CheckedChanged(object sender, EventArgs e)
		{
			this.splitViewsGrid.RightToLeft = rtlSplitChkBox.Checked ? RightToLeft.Yes : RightToLeft.No;		
		}

		private void horizontalSplitterBarChkBox_CheckedChanged(object sender, EventArgs e)
		{
			this.splitViewsGrid.HorizontalSplitter = this.horizontalSplitterBarChkBox.Checked;
		}

		private void verticalSplitterBarChkBox_CheckedChanged(object sender, EventArgs e)
		{
			this.splitViewsGrid.VerticalSplitter = this.verticalSplitterBarChkBox.Checked;
		}

		private void leftFixedColsNum_ValueChanged(object sender, EventArgs e)
		{
			// The new count is applied only while at least one visible column would stay unfixed.
			// Otherwise the spinner is set back to the grid's count, which raises ValueChanged
			// once more and then stops, because the value no longer changes.
			if(this.splitViewsGrid.Columns.VisibleColumns.Length -
				(this.splitViewsGrid.Columns.RightFixedColumns + (int) this.leftFixedColsNum.Value) > 0
			   )
			{
				this.splitViewsGrid.Columns.LeftFixedColumns = (int) this.leftFixedColsNum.Value;
			}
			else
			{
				this.leftFixedColsNum.Value = (decimal)this.splitViewsGrid.Columns.LeftFixedColumns;
			}
		}

		/// <summary>
		/// Same rule as the left handler, mirrored. With 18 visible columns and 5 fixed on the
		/// left, a right value of 13 gives 18 - 18 = 0, so the spinner is set back.
		/// </summary>
		private void rightfixedColsNum_ValueChanged(object sender, EventArgs e)
		{
			if(this.splitViewsGrid.Columns.VisibleColumns.Length -
				((int) this.rightfixedColsNum.Value + this.splitViewsGrid.Columns.LeftFixedColumns) > 0
			   )
			{
				this.splitViewsGrid.Columns.RightFixedColumns = (int) this.rightfixedColsNum.Value;
			}
			else
			{
				this.rightfixedColsNum.Value = (decimal)this.splitViewsGrid.Columns.RightFixedColumns;
			}
		}

		private void splittersFrozenChkBox_CheckedChanged(object sender, EventArgs e)
		{
			if(this.splittersFrozenChkBox.Checked)
			{
				this.splitViewsGrid.FreezeSplits();
				// The caption names the action the next click will take.
				this.splittersFrozenChkBox.Text = "Unfreeze splitters";
			}
			else
			{
				this.splitViewsGrid.UnfreezeSplits();
				this.splittersFrozenChkBox.Text = "Freeze splitters";
			}
		}
	}
}
