/*
 * A fixed-size WinForms dialog that collects up to three grid columns, each with an ascending or
 * descending order, for sorting or grouping. The constructor fills all three combo boxes from the
 * caller's column names and hides the controls that do not apply to the chosen mode. Choosing key
 * one enables key two, and choosing key two enables key three. After OK or Cancel closes the
 * dialog, the caller reads Keys, Sorts, UseSeparators and UseColNames, each computed from the
 * controls' current state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Demo {
	/// <summary>
	/// This dialog asks for Sort<Key> in a flying grid.
	/// </summary>
	public class sortDlg : System.Windows.Forms.Form {
		private System.Windows.Forms.GroupBox keysGroup;
		private System.Windows.Forms.Button OkBtn;
		private System.Windows.Forms.Button cancelBtn;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox keyOneGroup;
		private System.Windows.Forms.RadioButton keyOneAsc;
		private System.Windows.Forms.RadioButton keyOneDesc;
		private System.Windows.Forms.ComboBox KeyOne;
		private System.Windows.Forms.GroupBox keyTwoGroup;
		private System.Windows.Forms.ComboBox KeyTwo;
		private System.Windows.Forms.RadioButton keyTwoDesc;
		private System.Windows.Forms.RadioButton keyTwoAsc;
		private System.Windows.Forms.GroupBox keyThreeGroup;
		private System.Windows.Forms.ComboBox KeyThree;
		private System.Windows.Forms.RadioButton keyThreeDesc;
		private System.Windows.Forms.RadioButton keyThreeAsc;
		private System.Windows.Forms.CheckBox insertSeparatorsChk;
		private System.Windows.Forms.CheckBox insertColNameChk;
		/// <summary>
		/// Kept so Keys can map each combo's selected text back to a column position.
		/// </summary>
		readonly string[] colNames = null;
		/// <summary>
		/// Constructs the dialog
		/// </summary>
		/// <param name="colNames">Names of the columns for the keys</param>
		/// <param name="isGroup">Determines whether this dialog is Sort or Group</param>
		public sortDlg(string[] colNames, bool isGroup) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// In group mode the six order radios are hidden but stay checked on Ascending, so
			// Sorts still returns all Ascending.
			if (isGroup) {
				keyOneAsc.Visible = false;
				keyOneDesc.Visible = false;
				keyTwoAsc.Visible = false;
				keyTwoDesc.Visible = false;
				keyThreeAsc.Visible = false;
				keyThreeDesc.Visible = false;
				keysGroup.Text = "Group by:";
			} else {
				// In sort mode the hidden checkbox keeps its initial checked state, so
				// UseSeparators still reports true.
				insertSeparatorsChk.Visible = false;
			}

			this.colNames = colNames;
			// One array feeds all three lists, so every key offers the same columns.
			KeyOne.Items.AddRange(colNames);
			KeyTwo.Items.AddRange(colNames);
			KeyThree.Items.AddRange(colNames);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		void InitializeComponent() {
			// There are 3 groups, each contains column name combobox and radio buttons for ascending/descending order
			this.keysGroup = new System.Windows.Forms.GroupBox();

			this.OkBtn = new System.Windows.Forms.Button();
			this.cancelBtn = new System.Windows.Forms.Button();
			this.keyOneGroup = new System.Windows.Forms.GroupBox();
			this.keyOneAsc = new System.Windows.Forms.RadioButton();
			this.keyOneDesc = new System.Windows.Forms.RadioButton();
			this.KeyOne = new System.Windows.Forms.ComboBox();
			this.keyTwoGroup = new System.Windows.Forms.GroupBox();
			this.KeyTwo = new System.Windows.Forms.ComboBox();
			this.keyTwoDesc = new System.Windows.Forms.RadioButton();
			this.keyTwoAsc = new System.Windows.Forms.RadioButton();
			this.keyThreeGroup = new System.Windows.Forms.GroupBox();
			this.KeyThree = new System.Windows.Forms.ComboBox();
			this.keyThreeDesc = new System.Windows.Forms.RadioButton();
			this.keyThreeAsc = new System.Windows.Forms.RadioButton();
			this.insertSeparatorsChk = new System.Windows.Forms.CheckBox();
			this.insertColNameChk = new System.Windows.Forms.CheckBox();
			this.keysGroup.SuspendLayout();
			this.keyOneGroup.SuspendLayout();
			this.keyTwoGroup.SuspendLayout();
			this.keyThreeGroup.SuspendLayout();
			this.SuspendLayout();

			this.keysGroup.Controls.Add(this.keyThreeGroup);
			this.keysGroup.Controls.Add(this.keyTwoGroup);
			this.keysGroup.Controls.Add(this.keyOneGroup);
			this.keysGroup.Location = new System.Drawing.Point(16, 8);
			this.keysGroup.Name = "keysGroup";
			this.keysGroup.Size = new System.Drawing.Size(304, 272);
			this.keysGroup.TabIndex = 4;
			this.keysGroup.TabStop = false;
			this.keysGroup.Text = "Sort by:";

			this.OkBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkBtn.Location = new System.Drawing.Point(328, 8);
			this.OkBtn.Name = "OkBtn";
			this.OkBtn.Size = new System.Drawing.Size(112, 32);
			this.OkBtn.TabIndex = 5;
			this.OkBtn.Text = "&OK";

			this.cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelBtn.Location = new System.Drawing.Point(328, 48);
			this.cancelBtn.Name = "cancelBtn";
			this.cancelBtn.Size = new System.Drawing.Size(112, 32);
			this.cancelBtn.TabIndex = 6;
			this.cancelBtn.Text = "Cancel";

			this.keyOneGroup.Controls.Add(this.KeyOne);
			this.keyOneGroup.Controls.Add(this.keyOneDesc);
			this.keyOneGroup.Controls.Add(this.keyOneAsc);
			this.keyOneGroup.Location = new System.Drawing.Point(16, 24);
			this.keyOneGroup.Name = "keyOneGroup";
			this.keyOneGroup.Size = new System.Drawing.Size(272, 72);
			this.keyOneGroup.TabIndex = 7;
			this.keyOneGroup.TabStop = false;
			this.keyOneGroup.Text = "Key One:";
			this.keyOneAsc.Checked = true;
			this.keyOneAsc.Location = new System.Drawing.Point(168, 24);
			this.keyOneAsc.Name = "keyOneAsc";
			this.keyOneAsc.Size = new System.Drawing.Size(88, 16);
			this.keyOneAsc.TabIndex = 0;
			this.keyOneAsc.TabStop = true;
			this.keyOneAsc.Text = "&Ascending";
			this.keyOneAsc.CheckedChanged += new System.EventHandler(this.keyOneAsc_CheckedChanged);
			this.keyOneDesc.Location = new System.Drawing.Point(168, 48);
			this.keyOneDesc.Name = "keyOneDesc";
			this.keyOneDesc.Size = new System.Drawing.Size(88, 16);
			this.keyOneDesc.TabIndex = 1;
			this.keyOneDesc.Text = "&Descending";
			this.keyOneDesc.CheckedChanged += new System.EventHandler(this.keyOneDesc_CheckedChanged);
			this.KeyOne.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.KeyOne.Location = new System.Drawing.Point(8, 24);
			this.KeyOne.Name = "KeyOne";
			this.KeyOne.Size = new System.Drawing.Size(144, 24);
			this.KeyOne.TabIndex = 5;
			this.KeyOne.SelectedIndexChanged += new System.EventHandler(this.KeyOne_SelectedIndexChanged);

			this.keyTwoGroup.Controls.Add(this.KeyTwo);
			this.keyTwoGroup.Controls.Add(this.keyTwoDesc);
			this.keyTwoGroup.Controls.Add(this.keyTwoAsc);
			this.keyTwoGroup.Enabled = false;
			this.keyTwoGroup.Location = new System.Drawing.Point(16, 104);
			this.keyTwoGroup.Name = "keyTwoGroup";
			this.keyTwoGroup.Size = new System.Drawing.Size(272, 72);
			this.keyTwoGroup.TabIndex = 8;
			this.keyTwoGroup.TabStop = false;
			this.keyTwoGroup.Text = "Key Two:";
			this.KeyTwo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.KeyTwo.Location = new System.Drawing.Point(8, 24);
			this.KeyTwo.Name = "KeyTwo";
			this.KeyTwo.Size = new System.Drawing.Size(144, 24);
			this.KeyTwo.TabIndex = 5;
			this.KeyTwo.SelectedIndexChanged += new System.EventHandler(this.KeyTwo_SelectedIndexChanged);
			this.keyTwoDesc.Location = new System.Drawing.Point(168, 48);
			this.keyTwoDesc.Name = "keyTwoDesc";
			this.keyTwoDesc.Size = new System.Drawing.Size(88, 16);
			this.keyTwoDesc.TabIndex = 1;
			this.keyTwoDesc.Text = "&Descending";
			this.keyTwoDesc.CheckedChanged += new System.EventHandler(this.keyTwoDesc_CheckedChanged);
			this.keyTwoAsc.Checked = true;
			this.keyTwoAsc.Location = new System.Drawing.Point(168, 24);
			this.keyTwoAsc.Name = "keyTwoAsc";
			this.keyTwoAsc.Size = new System.Drawing.Size(88, 16);
			this.keyTwoAsc.TabIndex = 0;
			this.keyTwoAsc.TabStop = true;
			this.keyTwoAsc.Text = "&Ascending";
			this.keyTwoAsc.CheckedChanged += new System.EventHandler(this.keyTwoAsc_CheckedChanged);

			this.keyThreeGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.KeyThree,
																						 this.keyThreeDesc,
																						 this.keyThreeAsc});
			this.keyThreeGroup.Enabled = false;
			this.keyThreeGroup.Location = new System.Drawing.Point(16, 184);
			this.keyThreeGroup.Name = "keyThreeGroup";
			this.keyThreeGroup.Size = new System.Drawing.Size(272, 72);
			this.keyThreeGroup.TabIndex = 9;
			this.keyThreeGroup.TabStop = false;
			this.keyThreeGroup.Text = "Key Three:";
			this.KeyThree.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.KeyThree.Location = new System.Drawing.Point(8, 24);
			this.KeyThree.Name = "KeyThree";
			this.KeyThree.Size = new System.Drawing.Size(144, 24);
			this.KeyThree.TabIndex = 5;
			this.keyThreeDesc.Location = new System.Drawing.Point(168, 48);
			this.keyThreeDesc.Name = "keyThreeDesc";
			this.keyThreeDesc.Size = new System.Drawing.Size(96, 16);
			this.keyThreeDesc.TabIndex = 1;
			this.keyThreeDesc.Text = "&Descending";
			this.keyThreeDesc.CheckedChanged += new System.EventHandler(this.keyThreeDesc_CheckedChanged);
			this.keyThreeAsc.Checked = true;
			this.keyThreeAsc.Location = new System.Drawing.Point(168, 24);
			this.keyThreeAsc.Name = "keyThreeAsc";
			this.keyThreeAsc.Size = new System.Drawing.Size(88, 16);
			this.keyThreeAsc.TabIndex = 0;
			this.keyThreeAsc.TabStop = true;
			this.keyThreeAsc.Text = "&Ascending";
			this.keyThreeAsc.CheckedChanged += new System.EventHandler(this.keyThreeAsc_CheckedChanged);

			this.insertSeparatorsChk.Checked = true;
			this.insertSeparatorsChk.CheckState = System.Windows.Forms.CheckState.Checked;
			this.insertSeparatorsChk.Location = new System.Drawing.Point(16, 288);
			this.insertSeparatorsChk.Name = "insertSeparatorsChk";
			this.insertSeparatorsChk.Size = new System.Drawing.Size(232, 16);
			this.insertSeparatorsChk.TabIndex = 7;
			this.insertSeparatorsChk.Text = "&Insert Separators";

			this.insertColNameChk.Checked = true;
			this.insertColNameChk.CheckState = System.Windows.Forms.CheckState.Checked;
			this.insertColNameChk.Location = new System.Drawing.Point(16, 304);
			this.insertColNameChk.Name = "insertSeparatorsChk";
			this.insertColNameChk.Size = new System.Drawing.Size(232, 16);
			this.insertColNameChk.TabIndex = 7;
			this.insertColNameChk.Text = "&Use Column Name in Groups";
			this.AcceptButton = this.OkBtn;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.cancelBtn;
			this.ClientSize = new System.Drawing.Size(450, 340);
			this.Controls.Add(this.insertSeparatorsChk);
			this.Controls.Add(this.insertColNameChk);
			this.Controls.Add(this.cancelBtn);
			this.Controls.Add(this.OkBtn);
			this.Controls.Add(this.keysGroup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "sortDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Sort";
			this.keysGroup.ResumeLayout(false);
			this.keyOneGroup.ResumeLayout(false);
			this.keyTwoGroup.ResumeLayout(false);
			this.keyThreeGroup.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Each radio handler sets its partner to the opposite value. The partner's handler then
		/// writes a value that is already set, so the chain stops after one round.
		/// </summary>
		void keyOneDesc_CheckedChanged(object sender, System.EventArgs e) {
			keyOneAsc.Checked = !keyOneDesc.Checked;
		}

		private void keyOneAsc_CheckedChanged(object sender, System.EventArgs e) {
			keyOneDesc.Checked = !keyOneAsc.Checked;
		}

		private void keyTwoAsc_CheckedChanged(object sender, System.EventArgs e) {
			keyTwoDesc.Checked = !keyTwoAsc.Checked;
		}

		private void keyTwoDesc_CheckedChanged(object sender, System.EventArgs e) {
			keyTwoAsc.Checked = !keyTwoDesc.Checked;
		}

		private void keyThreeAsc_CheckedChanged(object sender, System.EventArgs e) {
			keyThreeDesc.Checked = !keyThreeAsc.Checked;
		}

		private void keyThreeDesc_CheckedChanged(object sender, System.EventArgs e) {
			keyThreeAsc.Checked = !keyThreeDesc.Checked;
		}

		/// <summary>
		/// Enabling cascades forward only; no handler disables a group again.
		/// </summary>
		void KeyOne_SelectedIndexChanged(object sender, System.EventArgs e) {
			keyTwoGroup.Enabled = true;
		}

		void KeyTwo_SelectedIndexChanged(object sender, System.EventArgs e) {
			keyThreeGroup.Enabled = true;
		}

		//returns column ids of the 3 sorting keys
		public int[] Keys {
			get {
				// Array.IndexOf returns -1 for text not found in colNames. With duplicate column
				// names, the first match wins.
				int key0 = Array.IndexOf(colNames, KeyOne.Text);
				int key1 = Array.IndexOf(colNames, KeyTwo.Text);
				int key2 = Array.IndexOf(colNames, KeyThree.Text);
				return new int[] {
					key0,
					key1,
					key2
				};
			}
		}
		///returns 3 sorting ordeers corresponding to each selected column in Keys
		public SortOrder[] Sorts {
			get {
				// Entry i pairs with Keys[i].
				SortOrder so0 = keyOneAsc.Checked ? SortOrder.Ascending : SortOrder.Descending;
				SortOrder so1 = keyTwoAsc.Checked ? SortOrder.Ascending : SortOrder.Descending;
				SortOrder so2 = keyThreeAsc.Checked ? SortOrder.Ascending : SortOrder.Descending;
				return new SortOrder[] {
					so0,
					so1,
					so2
				};
			}
		}

		/// Determines whether the new grid should use group separators
		public bool UseSeparators {
			get {
				return insertSeparatorsChk.Checked;
			}
		}
		/// Determines whether the groups should show column names
		public bool UseColNames {
			get {
				return insertColNameChk.Checked;
			}
		}
	}
}
