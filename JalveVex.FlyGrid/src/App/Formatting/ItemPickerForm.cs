/*
 * A modal list picker. PickIndex fills a new form with the given names and returns the selected
 * index, or -1 when the dialog is not closed with OK. OK and Cancel are the accept and cancel
 * buttons, so Enter and Escape also close it.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace App.Formatting
{
	internal class ItemPickerForm : System.Windows.Forms.Form
	{

		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.ComponentModel.Container components;

		internal ItemPickerForm()
		{
			this.InitializeComponent();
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
			this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.listBox1.ItemHeight = 16;
			this.listBox1.Location = new System.Drawing.Point(8, 8);
			this.listBox1.Name = "listBox1";
			this.listBox1.Size = new System.Drawing.Size(312, 258);
			this.listBox1.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button1.BackColor = System.Drawing.SystemColors.Control;
			this.button1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(328, 8);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(88, 32);
			this.button1.TabIndex = 1;
			this.button1.Text = "OK";
			// 
			// button2
			// 
			this.button2.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.button2.BackColor = System.Drawing.SystemColors.Control;
			this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button2.Location = new System.Drawing.Point(328, 48);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(88, 32);
			this.button2.TabIndex = 2;
			this.button2.Text = "Cancel";
			// 
			// Form1
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.button2;
			this.ClientSize = new System.Drawing.Size(424, 272);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.button2,
																		  this.button1,
																		  this.listBox1});
			this.Name = "Form1";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// After OK it returns listBox1.SelectedIndex, which can be -1 if the list is empty. The
		/// form is disposed when the using block ends.
		/// </summary>
		static internal int PickIndex( string[] names )
		{
			using ( ItemPickerForm Form = new ItemPickerForm() )
			{
				Form.listBox1.Items.AddRange( names );
				// An empty list has no first entry to preselect.
				if ( names.Length > 0 )
					Form.listBox1.SelectedIndex = 0;
				if ( Form.ShowDialog(null) != DialogResult.OK )
				{
					return -1;
				}
				return Form.listBox1.SelectedIndex;
			}
		}
	}
}
