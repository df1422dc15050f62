/*
 * A dialog that lists column types and, each time Add is clicked, creates an instance of the
 * selected type and adds it to the grid passed to the constructor. The new column is also
 * registered with the grid's site container. The type list is the array from
 * ColumnCollectionEditor.GetColumnTypes with three base column types placed in front. List box
 * positions match that array one to one, so the selected index picks the type directly. Close only
 * dismisses the dialog, because columns are added as soon as Add is clicked.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using JalveVex.Windows.Forms.Grids;

namespace  App.Formatting
{
	internal class ColumnTypePickerForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button button2;
		private System.ComponentModel.Container components;
		private JalveVex.Windows.Forms.FlyGrid flyGrid;
		private Type selectedType;
		/// <summary>
		/// Starts as the cached array from GetColumnTypes; ConfigureTypes replaces it with the
		/// extended array before any item is shown.
		/// </summary>
		private Type[] localtypes = JalveVex.Windows.Forms.Design.ColumnCollectionEditor.GetColumnTypes();

		internal ColumnTypePickerForm( JalveVex.Windows.Forms.FlyGrid F )
		{
			this.flyGrid = F;
			InitializeComponent();
			// Must follow InitializeComponent, because ConfigureTypes fills listBox1, which
			// InitializeComponent creates.
			this.ConfigureTypes();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) 
				components.Dispose();
			base.Dispose( disposing );
		}

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.listBox1 = new System.Windows.Forms.ListBox();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBox1
			// 
			this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.listBox1.BackColor = System.Drawing.SystemColors.Info;
			this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBox1.IntegralHeight = false;
			this.listBox1.ItemHeight = 16;
			this.listBox1.Location = new System.Drawing.Point(8, 8);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(304, 280);
			this.listBox1.TabIndex = 0;
			this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
			// 
			// button1
			// 
			this.button1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button1.BackColor = System.Drawing.SystemColors.Info;
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button1.Location = new System.Drawing.Point(328, 56);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(96, 32);
			this.button1.TabIndex = 1;
			this.button1.Text = "Close";
			// 
			// button2
			// 
			this.button2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button2.BackColor = System.Drawing.SystemColors.Info;
			this.button2.Enabled = false;
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.button2.Location = new System.Drawing.Point(328, 16);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(96, 32);
			this.button2.TabIndex = 3;
			this.button2.Text = "Add";
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(432, 292);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button2,
																		  this.button1,
																		  this.listBox1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "Form1";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "JalveVex FlyGrid - Column Type Editor";
			this.ResumeLayout(false);

		}
		#endregion


		private void ConfigureTypes()
		{
			ArrayList al = new ArrayList( localtypes );
			// Prepending keeps Column, HierachyColumn and TreeViewColumn at indices 0 to 2, and
			// ToArray keeps the list order, so list box index i still maps to localtypes[i].
			al.InsertRange( 0, new Type[] 
				{ 
					typeof ( JalveVex.Windows.Forms.Grids.Column ),  
					typeof( JalveVex.Windows.Forms.Grids.HierachyColumn ), 
					typeof( JalveVex.Windows.Forms.Grids.TreeViewColumn ) 
				} );

			this.localtypes = 
				al.ToArray( typeof( Type ) ) as Type[];

			foreach ( Type T in localtypes )
			{
				this.listBox1.Items.Add( T.Name );
			}
		}

		internal Type ChosenType
		{
			get { return this.selectedType; }
		}

		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Depends on the list box items having been added in localtypes order by
			// ConfigureTypes.
			this.selectedType = localtypes[listBox1.SelectedIndex];
			this.button2.Enabled = true;
		}

		private void button2_Click(object sender, EventArgs e)
		{
			if ( this.selectedType != null )
			{
				JalveVex.Windows.Forms.Grids.Column col = 
					Activator.CreateInstance(this.selectedType) as JalveVex.Windows.Forms.Grids.Column;
				// Uses the column count before the add plus one, so with 2 existing columns the
				// new caption is "Column3".
				col.Caption = "Column" + (this.flyGrid.Columns.Items.Count + 1 );
				if ( col != null )
				{
					// Dereferences Site, so the grid must be sited in a designer when Add is
					// clicked.
					this.flyGrid.Site.Container.Add(col);
					this.flyGrid.Columns.Items.Add(col);
				}
			}
		}
	}
}
