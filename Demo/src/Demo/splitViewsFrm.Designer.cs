using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Demo
{
	public partial class splitViewsFrm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public splitViewsFrm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.rtlSplitChkBox = new System.Windows.Forms.CheckBox();
            this.removeSplitsBtn = new System.Windows.Forms.Button();
            this.addVertSplitBtn = new System.Windows.Forms.Button();
            this.addHorzSplitBtn = new System.Windows.Forms.Button();
            this.fillsplitViewBtn = new System.Windows.Forms.Button();
            this.splitViewsGrid = new JalveVex.Windows.Forms.FlyGrid();
            this.horizontalSplitterBarChkBox = new System.Windows.Forms.CheckBox();
            this.verticalSplitterBarChkBox = new System.Windows.Forms.CheckBox();
            this.leftFixedColsNum = new System.Windows.Forms.NumericUpDown();
            this.leftFixedColsLbl = new System.Windows.Forms.Label();
            this.rightFixedColsLbl = new System.Windows.Forms.Label();
            this.rightfixedColsNum = new System.Windows.Forms.NumericUpDown();
            this.splittersFrozenChkBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.splitViewsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftFixedColsNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightfixedColsNum)).BeginInit();
            this.SuspendLayout();
            // 
            // rtlSplitChkBox
            // 
            this.rtlSplitChkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rtlSplitChkBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.rtlSplitChkBox.BackColor = System.Drawing.SystemColors.Info;
            this.rtlSplitChkBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.rtlSplitChkBox.Location = new System.Drawing.Point(728, 312);
            this.rtlSplitChkBox.Name = "rtlSplitChkBox";
            this.rtlSplitChkBox.Size = new System.Drawing.Size(160, 32);
            this.rtlSplitChkBox.TabIndex = 12;
            this.rtlSplitChkBox.Text = "RightToLeft";
            this.rtlSplitChkBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rtlSplitChkBox.CheckedChanged += new System.EventHandler(this.rtlSplitChkBox_CheckedChanged);
            // 
            // removeSplitsBtn
            // 
            this.removeSplitsBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.removeSplitsBtn.BackColor = System.Drawing.SystemColors.Info;
            this.removeSplitsBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.removeSplitsBtn.Location = new System.Drawing.Point(432, 312);
            this.removeSplitsBtn.Name = "removeSplitsBtn";
            this.removeSplitsBtn.Size = new System.Drawing.Size(144, 32);
            this.removeSplitsBtn.TabIndex = 11;
            this.removeSplitsBtn.Text = "Remove Splits";
            this.removeSplitsBtn.Click += new System.EventHandler(this.removeSplitsBtn_Click);
            // 
            // addVertSplitBtn
            // 
            this.addVertSplitBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addVertSplitBtn.BackColor = System.Drawing.SystemColors.Info;
            this.addVertSplitBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.addVertSplitBtn.Location = new System.Drawing.Point(279, 312);
            this.addVertSplitBtn.Name = "addVertSplitBtn";
            this.addVertSplitBtn.Size = new System.Drawing.Size(144, 32);
            this.addVertSplitBtn.TabIndex = 10;
            this.addVertSplitBtn.Text = "Add Vertical Split";
            this.addVertSplitBtn.Click += new System.EventHandler(this.addVertSplitBtn_Click);
            // 
            // addHorzSplitBtn
            // 
            this.addHorzSplitBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addHorzSplitBtn.BackColor = System.Drawing.SystemColors.Info;
            this.addHorzSplitBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.addHorzSplitBtn.Location = new System.Drawing.Point(128, 312);
            this.addHorzSplitBtn.Name = "addHorzSplitBtn";
            this.addHorzSplitBtn.Size = new System.Drawing.Size(144, 32);
            this.addHorzSplitBtn.TabIndex = 9;
            this.addHorzSplitBtn.Text = "Add Horizontal Split";
            this.addHorzSplitBtn.Click += new System.EventHandler(this.addHorzSplitBtn_Click);
            // 
            // fillsplitViewBtn
            // 
            this.fillsplitViewBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.fillsplitViewBtn.BackColor = System.Drawing.SystemColors.Info;
            this.fillsplitViewBtn.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.fillsplitViewBtn.Location = new System.Drawing.Point(16, 312);
            this.fillsplitViewBtn.Name = "fillsplitViewBtn";
            this.fillsplitViewBtn.Size = new System.Drawing.Size(104, 32);
            this.fillsplitViewBtn.TabIndex = 8;
            this.fillsplitViewBtn.Text = "&Fill Grid";
            this.fillsplitViewBtn.Click += new System.EventHandler(this.fillsplitViewBtn_Click);
            // 
            // splitViewsGrid
            // 
            this.splitViewsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitViewsGrid.BackColor = System.Drawing.SystemColors.Info;
            this.splitViewsGrid.ForeColor = System.Drawing.SystemColors.WindowText;
            this.splitViewsGrid.Location = new System.Drawing.Point(15, 8);
            this.splitViewsGrid.Name = "splitViewsGrid";
            this.splitViewsGrid.Opacity = 1D;
            this.splitViewsGrid.Options = ((JalveVex.Windows.Forms.Grids.GridOptions)((((((((((((((JalveVex.Windows.Forms.Grids.GridOptions.KeyboardCellNavigation | JalveVex.Windows.Forms.Grids.GridOptions.RowDataRollOver) 
            | JalveVex.Windows.Forms.Grids.GridOptions.RowHeaderSensitivity) 
            | JalveVex.Windows.Forms.Grids.GridOptions.ColumnHeaderSensitivity) 
            | JalveVex.Windows.Forms.Grids.GridOptions.NewRowAddingEnabled) 
            | JalveVex.Windows.Forms.Grids.GridOptions.RowDataClicking) 
            | JalveVex.Windows.Forms.Grids.GridOptions.MultiSelect) 
            | JalveVex.Windows.Forms.Grids.GridOptions.HierachyButtons) 
            | JalveVex.Windows.Forms.Grids.GridOptions.HierachyAutomaticIndentWidth) 
            | JalveVex.Windows.Forms.Grids.GridOptions.MultiSelectiveHierachy) 
            | JalveVex.Windows.Forms.Grids.GridOptions.HierachyDynamicIndent) 
            | JalveVex.Windows.Forms.Grids.GridOptions.AutoOpen) 
            | JalveVex.Windows.Forms.Grids.GridOptions.EditOnKeystroke) 
            | JalveVex.Windows.Forms.Grids.GridOptions.EditingEnabled)));
            this.splitViewsGrid.Rows.DefaultRowHeight = 21;
            this.splitViewsGrid.Rows.Options = ((JalveVex.Windows.Forms.Data.RowsOptions)((JalveVex.Windows.Forms.Data.RowsOptions.RestrictDataToPopulatedCells | JalveVex.Windows.Forms.Data.RowsOptions.RestrictRowsToPopulatedData)));
            this.splitViewsGrid.Size = new System.Drawing.Size(874, 296);
            this.splitViewsGrid.TabIndex = 7;
            // 
            // horizontalSplitterBarChkBox
            // 
            this.horizontalSplitterBarChkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.horizontalSplitterBarChkBox.Checked = true;
            this.horizontalSplitterBarChkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.horizontalSplitterBarChkBox.Location = new System.Drawing.Point(16, 352);
            this.horizontalSplitterBarChkBox.Name = "horizontalSplitterBarChkBox";
            this.horizontalSplitterBarChkBox.Size = new System.Drawing.Size(168, 24);
            this.horizontalSplitterBarChkBox.TabIndex = 13;
            this.horizontalSplitterBarChkBox.Text = "Horizontal SplitterBar";
            this.horizontalSplitterBarChkBox.CheckedChanged += new System.EventHandler(this.horizontalSplitterBarChkBox_CheckedChanged);
            // 
            // verticalSplitterBarChkBox
            // 
            this.verticalSplitterBarChkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.verticalSplitterBarChkBox.Checked = true;
            this.verticalSplitterBarChkBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.verticalSplitterBarChkBox.Location = new System.Drawing.Point(192, 352);
            this.verticalSplitterBarChkBox.Name = "verticalSplitterBarChkBox";
            this.verticalSplitterBarChkBox.Size = new System.Drawing.Size(168, 24);
            this.verticalSplitterBarChkBox.TabIndex = 14;
            this.verticalSplitterBarChkBox.Text = "Verticall SplitterBar";
            this.verticalSplitterBarChkBox.CheckedChanged += new System.EventHandler(this.verticalSplitterBarChkBox_CheckedChanged);
            // 
            // leftFixedColsNum
            // 
            this.leftFixedColsNum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.leftFixedColsNum.Location = new System.Drawing.Point(496, 352);
            this.leftFixedColsNum.Name = "leftFixedColsNum";
            this.leftFixedColsNum.Size = new System.Drawing.Size(48, 22);
            this.leftFixedColsNum.TabIndex = 15;
            this.leftFixedColsNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.leftFixedColsNum.ValueChanged += new System.EventHandler(this.leftFixedColsNum_ValueChanged);
            // 
            // leftFixedColsLbl
            // 
            this.leftFixedColsLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.leftFixedColsLbl.AutoSize = true;
            this.leftFixedColsLbl.Location = new System.Drawing.Point(368, 352);
            this.leftFixedColsLbl.Name = "leftFixedColsLbl";
            this.leftFixedColsLbl.Size = new System.Drawing.Size(124, 18);
            this.leftFixedColsLbl.TabIndex = 16;
            this.leftFixedColsLbl.Text = "Left Fixed Columns:";
            // 
            // rightFixedColsLbl
            // 
            this.rightFixedColsLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rightFixedColsLbl.AutoSize = true;
            this.rightFixedColsLbl.Location = new System.Drawing.Point(560, 352);
            this.rightFixedColsLbl.Name = "rightFixedColsLbl";
            this.rightFixedColsLbl.Size = new System.Drawing.Size(133, 18);
            this.rightFixedColsLbl.TabIndex = 18;
            this.rightFixedColsLbl.Text = "Right Fixed Columns:";
            // 
            // rightfixedColsNum
            // 
            this.rightfixedColsNum.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rightfixedColsNum.Location = new System.Drawing.Point(696, 352);
            this.rightfixedColsNum.Name = "rightfixedColsNum";
            this.rightfixedColsNum.Size = new System.Drawing.Size(48, 22);
            this.rightfixedColsNum.TabIndex = 17;
            this.rightfixedColsNum.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.rightfixedColsNum.ValueChanged += new System.EventHandler(this.rightfixedColsNum_ValueChanged);
            // 
            // splittersFrozenChkBox
            // 
            this.splittersFrozenChkBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.splittersFrozenChkBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.splittersFrozenChkBox.BackColor = System.Drawing.SystemColors.Info;
            this.splittersFrozenChkBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.splittersFrozenChkBox.Location = new System.Drawing.Point(584, 312);
            this.splittersFrozenChkBox.Name = "splittersFrozenChkBox";
            this.splittersFrozenChkBox.Size = new System.Drawing.Size(136, 32);
            this.splittersFrozenChkBox.TabIndex = 19;
            this.splittersFrozenChkBox.Text = "Freeze Splitters";
            this.splittersFrozenChkBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.splittersFrozenChkBox.CheckedChanged += new System.EventHandler(this.splittersFrozenChkBox_CheckedChanged);
            // 
            // splitViewsFrm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(904, 380);
            this.Controls.Add(this.splittersFrozenChkBox);
            this.Controls.Add(this.rightFixedColsLbl);
            this.Controls.Add(this.leftFixedColsLbl);
            this.Controls.Add(this.verticalSplitterBarChkBox);
            this.Controls.Add(this.horizontalSplitterBarChkBox);
            this.Controls.Add(this.rightfixedColsNum);
            this.Controls.Add(this.leftFixedColsNum);
            this.Controls.Add(this.rtlSplitChkBox);
            this.Controls.Add(this.removeSplitsBtn);
            this.Controls.Add(this.addVertSplitBtn);
            this.Controls.Add(this.addHorzSplitBtn);
            this.Controls.Add(this.fillsplitViewBtn);
            this.Controls.Add(this.splitViewsGrid);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "splitViewsFrm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.splitViewsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.leftFixedColsNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rightfixedColsNum)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
