/*
 * A modal WinForms dialog that lets the user build a .NET format string for numbers or for dates
 * and times, and previews it on fixed sample values. Callers go through PickNumberFormat or
 * PickDateTimeFormat: these fill the left list with enum names and wire it to the matching kind
 * handler before showing the dialog. Picking a kind hides all five overlapping panels, shows one
 * and sets Result. Changes to the shown panel's controls rebuild Result, and its setter re-renders
 * the sample labels. On OK the caller gets Result; otherwise it gets its own format back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;

namespace App.Formatting
{
	/// <summary>
	/// Shared state is result plus the isDateTime and updating flags; one instance serves one pick
	/// and is disposed by the static Pick methods.
	/// </summary>
	internal class FormatDialog : Form
	{
		/// <summary>
		/// kindListBox lists Enum.GetNames of this type, so the member order must match the list
		/// order that OnDateTimeKindChanged casts SelectedIndex back to.
		/// </summary>
		internal enum FormatKind
		{
			DateFormats, // дата и время
			TimeFormats, // время
			DateTimeFormats, // все
		}

		/// <summary>
		/// As with FormatKind, the declaration order is the list order that OnNumberKindChanged
		/// relies on.
		/// </summary>
		internal enum NumberKind
		{
			Text,
			Number,
			Currency,
			Percent,
			Fixed,
		}

		internal FormatDialog()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The five panels all sit at (232, 88) with size 336x200, so they overlap, and HidePanels
		/// plus one Visible = true decide which shows. The three decimal up-downs range from 0 to
		/// 30 and are read-only, so values change only through the spin buttons. kindListBox gets
		/// no handler here; ShowDateTimeOptions or ShowNumberOptions wires it.
		/// </summary>
		private void InitializeComponent()
		{
			this.kindListBox = new ListBox();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.sampleGroupBox = new GroupBox();
			this.negativeSampleLabel = new Label();
			this.positiveSampleLabel = new Label();
			this.textPanel = new Panel();
			this.textHintLabel = new Label();
			this.numberPanel = new Panel();
			this.symbolAfterCheckBox = new CheckBox();
			this.currencySymbolTextBox = new TextBox();
			this.currencySymbolLabel = new Label();
			this.negativeFormatGroupBox = new GroupBox();
			this.negativeFormatListBox = new ListBox();
			this.separatorCheckBox = new CheckBox();
			this.numberDecimalsLabel = new Label();
			this.numberDecimalsUpDown = new NumericUpDown();
			this.percentPanel = new Panel();
			this.percentDecimalsLabel = new Label();
			this.percentDecimalsUpDown = new NumericUpDown();
			this.fixedPanel = new Panel();
			this.fixedDecimalsLabel = new Label();
			this.fixedDecimalsUpDown = new NumericUpDown();
			this.dateTimePanel = new Panel();
			this.dateTimeGroupBox = new GroupBox();
			this.dateTimeListBox = new ListBox();
			this.sampleGroupBox.SuspendLayout();
			this.textPanel.SuspendLayout();
			this.numberPanel.SuspendLayout();
			this.negativeFormatGroupBox.SuspendLayout();
			((ISupportInitialize)this.numberDecimalsUpDown).BeginInit();
			this.percentPanel.SuspendLayout();
			((ISupportInitialize)this.percentDecimalsUpDown).BeginInit();
			this.fixedPanel.SuspendLayout();
			((ISupportInitialize)this.fixedDecimalsUpDown).BeginInit();
			this.dateTimePanel.SuspendLayout();
			this.dateTimeGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// kindListBox
			// 
			this.kindListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.kindListBox.BackColor = SystemColors.Info;
			this.kindListBox.BorderStyle = BorderStyle.FixedSingle;
			this.kindListBox.IntegralHeight = false;
			this.kindListBox.ItemHeight = 16;
			this.kindListBox.Location = new Point(8, 8);
			this.kindListBox.Name = g.Κ();
			this.kindListBox.Size = new Size(208, 280);
			this.kindListBox.TabIndex = 0;
			// 
			// okButton
			// 
			this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.okButton.BackColor = SystemColors.Info;
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.FlatStyle = FlatStyle.Popup;
			this.okButton.Location = new Point(472, 8);
			this.okButton.Name = g.cv();
			this.okButton.Size = new Size(96, 32);
			this.okButton.TabIndex = 1;
			this.okButton.Text = g.cw();
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.cancelButton.BackColor = SystemColors.Info;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.FlatStyle = FlatStyle.Popup;
			this.cancelButton.Location = new Point(472, 48);
			this.cancelButton.Name = g.Λ();
			this.cancelButton.Size = new Size(96, 32);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = g.cy();
			// 
			// sampleGroupBox
			// 
			this.sampleGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.sampleGroupBox.Controls.Add(this.negativeSampleLabel);
			this.sampleGroupBox.Controls.Add(this.positiveSampleLabel);
			this.sampleGroupBox.Location = new Point(232, 8);
			this.sampleGroupBox.Name = g.Μ();
			this.sampleGroupBox.Size = new Size(224, 72);
			this.sampleGroupBox.TabIndex = 3;
			this.sampleGroupBox.TabStop = false;
			this.sampleGroupBox.Text = g.Ξ();
			// 
			// negativeSampleLabel
			// 
			this.negativeSampleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.negativeSampleLabel.ForeColor = Color.Red;
			this.negativeSampleLabel.Location = new Point(12, 48);
			this.negativeSampleLabel.Name = g.Ο();
			this.negativeSampleLabel.Size = new Size(200, 16);
			this.negativeSampleLabel.TabIndex = 1;
			this.negativeSampleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// positiveSampleLabel
			// 
			this.positiveSampleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.positiveSampleLabel.Location = new Point(16, 24);
			this.positiveSampleLabel.Name = g.Π();
			this.positiveSampleLabel.Size = new Size(200, 16);
			this.positiveSampleLabel.TabIndex = 0;
			this.positiveSampleLabel.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// textPanel
			// 
			this.textPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.textPanel.Controls.Add(this.textHintLabel);
			this.textPanel.Location = new Point(232, 88);
			this.textPanel.Name = g.Ρ();
			this.textPanel.Size = new Size(336, 200);
			this.textPanel.TabIndex = 4;
			// 
			// textHintLabel
			// 
			this.textHintLabel.Location = new Point(16, 16);
			this.textHintLabel.Name = g.Σ();
			this.textHintLabel.Size = new Size(280, 40);
			this.textHintLabel.TabIndex = 0;
			this.textHintLabel.Text = g.Τ();
			// 
			// numberPanel
			// 
			this.numberPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.numberPanel.Controls.Add(this.symbolAfterCheckBox);
			this.numberPanel.Controls.Add(this.currencySymbolTextBox);
			this.numberPanel.Controls.Add(this.currencySymbolLabel);
			this.numberPanel.Controls.Add(this.negativeFormatGroupBox);
			this.numberPanel.Controls.Add(this.separatorCheckBox);
			this.numberPanel.Controls.Add(this.numberDecimalsLabel);
			this.numberPanel.Controls.Add(this.numberDecimalsUpDown);
			this.numberPanel.Location = new Point(232, 88);
			this.numberPanel.Name = g.Υ();
			this.numberPanel.Size = new Size(336, 200);
			this.numberPanel.TabIndex = 6;
			// 
			// symbolAfterCheckBox
			// 
			this.symbolAfterCheckBox.FlatStyle = FlatStyle.Flat;
			this.symbolAfterCheckBox.Location = new Point(16, 152);
			this.symbolAfterCheckBox.Name = g.Φ();
			this.symbolAfterCheckBox.Size = new Size(120, 40);
			this.symbolAfterCheckBox.TabIndex = 7;
			this.symbolAfterCheckBox.Text = g.Χ();
			this.symbolAfterCheckBox.CheckedChanged += new EventHandler(this.OnNumberOptionChanged);
			// 
			// currencySymbolTextBox
			// 
			this.currencySymbolTextBox.BackColor = SystemColors.Info;
			this.currencySymbolTextBox.BorderStyle = BorderStyle.FixedSingle;
			this.currencySymbolTextBox.Location = new Point(16, 128);
			this.currencySymbolTextBox.Name = g.Ψ();
			this.currencySymbolTextBox.Size = new Size(120, 22);
			this.currencySymbolTextBox.TabIndex = 6;
			this.currencySymbolTextBox.Text = "";
			this.currencySymbolTextBox.TextAlign = HorizontalAlignment.Right;
			this.currencySymbolTextBox.TextChanged += new EventHandler(this.OnNumberOptionChanged);
			// 
			// currencySymbolLabel
			// 
			this.currencySymbolLabel.AutoSize = true;
			this.currencySymbolLabel.Location = new Point(8, 104);
			this.currencySymbolLabel.Name = g.Ω();
			this.currencySymbolLabel.Size = new Size(109, 18);
			this.currencySymbolLabel.TabIndex = 5;
			this.currencySymbolLabel.Text = g.Ϊ();
			// 
			// negativeFormatGroupBox
			// 
			this.negativeFormatGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.negativeFormatGroupBox.Controls.Add(this.negativeFormatListBox);
			this.negativeFormatGroupBox.Location = new Point(160, 16);
			this.negativeFormatGroupBox.Name = g.Ϋ();
			this.negativeFormatGroupBox.Size = new Size(160, 176);
			this.negativeFormatGroupBox.TabIndex = 4;
			this.negativeFormatGroupBox.TabStop = false;
			this.negativeFormatGroupBox.Text = g.ά();
			// 
			// negativeFormatListBox
			// 
			this.negativeFormatListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.negativeFormatListBox.BackColor = SystemColors.Info;
			this.negativeFormatListBox.BorderStyle = BorderStyle.FixedSingle;
			this.negativeFormatListBox.ItemHeight = 16;
			this.negativeFormatListBox.Location = new Point(16, 24);
			this.negativeFormatListBox.Name = g.έ();
			this.negativeFormatListBox.Size = new Size(128, 146);
			this.negativeFormatListBox.TabIndex = 0;
			this.negativeFormatListBox.SelectedIndexChanged += new EventHandler(this.OnNegativeFormatChanged);
			// 
			// separatorCheckBox
			// 
			this.separatorCheckBox.FlatStyle = FlatStyle.Flat;
			this.separatorCheckBox.Location = new Point(16, 72);
			this.separatorCheckBox.Name = g.ή();
			this.separatorCheckBox.Size = new Size(120, 32);
			this.separatorCheckBox.TabIndex = 3;
			this.separatorCheckBox.Text = g.ί();
			this.separatorCheckBox.CheckedChanged += new EventHandler(this.OnSeparatorChanged);
			// 
			// numberDecimalsLabel
			// 
			this.numberDecimalsLabel.Location = new Point(8, 8);
			this.numberDecimalsLabel.Name = g.ΰ();
			this.numberDecimalsLabel.Size = new Size(120, 24);
			this.numberDecimalsLabel.TabIndex = 1;
			this.numberDecimalsLabel.Text = g.α();
			// 
			// numberDecimalsUpDown
			// 
			this.numberDecimalsUpDown.BackColor = SystemColors.Info;
			this.numberDecimalsUpDown.BorderStyle = BorderStyle.FixedSingle;
			this.numberDecimalsUpDown.Location = new Point(16, 32);
			this.numberDecimalsUpDown.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
			this.numberDecimalsUpDown.Name = g.β();
			this.numberDecimalsUpDown.ReadOnly = true;
			this.numberDecimalsUpDown.TabIndex = 0;
			this.numberDecimalsUpDown.TextAlign = HorizontalAlignment.Right;
			this.numberDecimalsUpDown.ValueChanged += new EventHandler(this.OnNumberOptionChanged);
			// 
			// percentPanel
			// 
			this.percentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.percentPanel.Controls.Add(this.percentDecimalsLabel);
			this.percentPanel.Controls.Add(this.percentDecimalsUpDown);
			this.percentPanel.Location = new Point(232, 88);
			this.percentPanel.Name = g.γ();
			this.percentPanel.Size = new Size(336, 200);
			this.percentPanel.TabIndex = 7;
			// 
			// percentDecimalsLabel
			// 
			this.percentDecimalsLabel.Location = new Point(8, 8);
			this.percentDecimalsLabel.Name = g.δ();
			this.percentDecimalsLabel.Size = new Size(120, 24);
			this.percentDecimalsLabel.TabIndex = 1;
			this.percentDecimalsLabel.Text = g.α();
			// 
			// percentDecimalsUpDown
			// 
			this.percentDecimalsUpDown.BackColor = SystemColors.Info;
			this.percentDecimalsUpDown.BorderStyle = BorderStyle.FixedSingle;
			this.percentDecimalsUpDown.Location = new Point(16, 40);
			this.percentDecimalsUpDown.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
			this.percentDecimalsUpDown.Name = g.ε();
			this.percentDecimalsUpDown.ReadOnly = true;
			this.percentDecimalsUpDown.TabIndex = 0;
			this.percentDecimalsUpDown.TextAlign = HorizontalAlignment.Right;
			this.percentDecimalsUpDown.ValueChanged += new EventHandler(this.OnPercentDecimalsChanged);
			// 
			// fixedPanel
			// 
			this.fixedPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.fixedPanel.Controls.Add(this.fixedDecimalsLabel);
			this.fixedPanel.Controls.Add(this.fixedDecimalsUpDown);
			this.fixedPanel.Location = new Point(232, 88);
			this.fixedPanel.Name = g.ζ();
			this.fixedPanel.Size = new Size(336, 200);
			this.fixedPanel.TabIndex = 8;
			// 
			// fixedDecimalsLabel
			// 
			this.fixedDecimalsLabel.Location = new Point(8, 8);
			this.fixedDecimalsLabel.Name = g.di();
			this.fixedDecimalsLabel.Size = new Size(120, 24);
			this.fixedDecimalsLabel.TabIndex = 1;
			this.fixedDecimalsLabel.Text = g.α();
			// 
			// fixedDecimalsUpDown
			// 
			this.fixedDecimalsUpDown.BackColor = SystemColors.Info;
			this.fixedDecimalsUpDown.BorderStyle = BorderStyle.FixedSingle;
			this.fixedDecimalsUpDown.Location = new Point(16, 40);
			this.fixedDecimalsUpDown.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
			this.fixedDecimalsUpDown.Name = g.η();
			this.fixedDecimalsUpDown.ReadOnly = true;
			this.fixedDecimalsUpDown.TabIndex = 0;
			this.fixedDecimalsUpDown.TextAlign = HorizontalAlignment.Right;
			this.fixedDecimalsUpDown.ValueChanged += new EventHandler(this.OnFixedDecimalsChanged);
			// 
			// dateTimePanel
			// 
			this.dateTimePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dateTimePanel.Controls.Add(this.dateTimeGroupBox);
			this.dateTimePanel.Location = new Point(232, 88);
			this.dateTimePanel.Name = g.θ();
			this.dateTimePanel.Size = new Size(336, 200);
			this.dateTimePanel.TabIndex = 9;
			// 
			// dateTimeGroupBox
			// 
			this.dateTimeGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dateTimeGroupBox.Controls.Add(this.dateTimeListBox);
			this.dateTimeGroupBox.Location = new Point(8, 8);
			this.dateTimeGroupBox.Name = g.ι();
			this.dateTimeGroupBox.Size = new Size(320, 184);
			this.dateTimeGroupBox.TabIndex = 0;
			this.dateTimeGroupBox.TabStop = false;
			this.dateTimeGroupBox.Text = g.κ();
			// 
			// dateTimeListBox
			// 
			this.dateTimeListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dateTimeListBox.BackColor = SystemColors.Info;
			this.dateTimeListBox.BorderStyle = BorderStyle.FixedSingle;
			this.dateTimeListBox.IntegralHeight = false;
			this.dateTimeListBox.ItemHeight = 16;
			this.dateTimeListBox.Location = new Point(8, 24);
			this.dateTimeListBox.Name = g.λ();
			this.dateTimeListBox.Size = new Size(304, 152);
			this.dateTimeListBox.TabIndex = 0;
			this.dateTimeListBox.SelectedIndexChanged += new EventHandler(this.OnDateTimeFormatChanged);
			// 
			// FormatDialog
			// 
			this.AutoScaleBaseSize = new Size(6, 15);
			this.ClientSize = new Size(576, 292);
			this.Controls.Add(this.dateTimePanel);
			this.Controls.Add(this.fixedPanel);
			this.Controls.Add(this.percentPanel);
			this.Controls.Add(this.numberPanel);
			this.Controls.Add(this.textPanel);
			this.Controls.Add(this.sampleGroupBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.kindListBox);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.Name = g.μ();
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = g.μ();
			this.sampleGroupBox.ResumeLayout(false);
			this.textPanel.ResumeLayout(false);
			this.numberPanel.ResumeLayout(false);
			this.negativeFormatGroupBox.ResumeLayout(false);
			((ISupportInitialize)this.numberDecimalsUpDown).EndInit();
			this.percentPanel.ResumeLayout(false);
			((ISupportInitialize)this.percentDecimalsUpDown).EndInit();
			this.fixedPanel.ResumeLayout(false);
			((ISupportInitialize)this.fixedDecimalsUpDown).EndInit();
			this.dateTimePanel.ResumeLayout(false);
			this.dateTimeGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Run once, before ShowDialog: each call appends the names again and adds another handler.
		/// isDateTime makes UpdateSamples format the DateTime sample instead of the decimals.
		/// </summary>
		internal void ShowDateTimeOptions()
		{
			kindListBox.Items.AddRange(Enum.GetNames(typeof(FormatKind)));
			kindListBox.SelectedIndexChanged += new EventHandler(OnDateTimeKindChanged);
			isDateTime = true;
			HidePanels();
		}

		/// <summary>
		/// isDateTime keeps its default false, so samples are formatted as decimals.
		/// </summary>
		internal void ShowNumberOptions()
		{
			kindListBox.Items.AddRange(Enum.GetNames(typeof(NumberKind)));
			kindListBox.SelectedIndexChanged += new EventHandler(OnNumberKindChanged);
			HidePanels();
		}

		/// <summary>
		/// Only the form's direct children are checked: group boxes, buttons and the kind list are
		/// not Panels and stay visible.
		/// </summary>
		private void HidePanels()
		{
			foreach (Control control in this.Controls)
			{
				if (control is Panel)
				{
					control.Visible = false;
				}
			}
		}

		/// <summary>
		/// On cancel or close the caller's format comes back unchanged. If OK is pressed before any
		/// kind is picked, Result still holds its initial empty string.
		/// </summary>
		internal static string PickDateTimeFormat(string format)
		{
			using (FormatDialog dialog = new FormatDialog())
			{
				dialog.ShowDateTimeOptions();
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return dialog.Result;
				}
			}
			return format;
		}

		/// <summary>
		/// Same flow as PickDateTimeFormat, in number mode.
		/// </summary>
		internal static string PickNumberFormat(string format)
		{
			using (FormatDialog dialog = new FormatDialog())
			{
				dialog.ShowNumberOptions();
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					return dialog.Result;
				}
			}
			return format;
		}

		internal string Result
		{
			get { return result; }
			// Every assignment re-renders the sample labels, so setting Result is the one place
			// where the preview is refreshed.
			set
			{
				result = value;
				UpdateSamples();
			}
		}

		/// <summary>
		/// For numbers, 1234.4321 and -1234.4321 are both formatted with Result, so a format with a
		/// separate negative section shows both. For dates only dateSample is shown and the
		/// negative label is blanked.
		/// </summary>
		private void UpdateSamples()
		{
			if (!isDateTime)
			{
				positiveSampleLabel.Text = positiveSample.ToString(Result);
				negativeSampleLabel.Text = negativeSample.ToString(Result);
			}
			else
			{
				positiveSampleLabel.Text = dateSample.ToString(Result);
				negativeSampleLabel.Text = string.Empty;
			}
		}


		private void OnDateTimeKindChanged(object sender, System.EventArgs e)
		{
			// Example: index 2 casts to DateTimeFormats, because the list holds the names in
			// declaration order.
			FormatKind kind = (FormatKind)kindListBox.SelectedIndex;
			// Cleared before refilling so labels do not pile up across kind changes.
			dateTimeListBox.Items.Clear();

			HidePanels();

			switch (kind)
			{
			case FormatKind.DateFormats:

				foreach (string[] pair in dateFormats)
				{
					dateTimeListBox.Items.Add(pair[0]);
				}
				dateTimePanel.Visible = true;
				break;

			case FormatKind.TimeFormats:

				foreach (string[] pair in timeFormats)
				{
					dateTimeListBox.Items.Add(pair[0]);
				}
				dateTimePanel.Visible = true;
				break;

			// Lists the 12 date labels followed by the 2 time labels, 14 in all.
			case FormatKind.DateTimeFormats:

				foreach (string[] datePair in dateFormats)
				{
					dateTimeListBox.Items.Add(datePair[0]);
				}
				foreach (string[] timePair in timeFormats)
				{
					dateTimeListBox.Items.Add(timePair[0]);
				}

				dateTimePanel.Visible = true;
				break;
			}
			// Every branch fills at least two entries, so index 0 exists. Setting it
			// fires OnDateTimeFormatChanged.
			dateTimeListBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Сформировать режим
		/// </summary>
		private void OnNumberKindChanged(object sender, System.EventArgs e)
		{
			// Example: index 3 casts to Percent, because the list holds the names in declaration
			// order.
			NumberKind kind = (NumberKind)kindListBox.SelectedIndex;

			HidePanels();

			switch (kind)
			{
			case NumberKind.Text:

				this.Result = g.Ζ();
				this.textPanel.Visible = true;
				break;

			case NumberKind.Percent: // процент

				// Result is set first. Setting the up-down then fires OnPercentDecimalsChanged,
				// which replaces Result, but only when the value actually differs from the current
				// one.
				this.Result = g.Η();
                percentDecimalsUpDown.Value = NumberFormatInfo.CurrentInfo.PercentDecimalDigits;
                this.percentPanel.Visible = true;
				break;

			case NumberKind.Fixed:

				this.Result = g.Θ();
				// Raises OnFixedDecimalsChanged only if the value was not already 2; otherwise the
				// Result set just above stays.
				this.fixedDecimalsUpDown.Value = 2;
				this.fixedPanel.Visible = true;
				break;

			case NumberKind.Number: // цифра
			case NumberKind.Currency: // валюта

				this.Result = (kind == NumberKind.Currency) ? g.Θ() : g.Ι();
				// While updating is true, OnNegativeFormatChanged skips ApplyNumberFormat. The
				// setters below can still raise OnNumberOptionChanged or OnSeparatorChanged, which
				// rebuild Result themselves.
				this.updating = true;

                if (kind == NumberKind.Currency)
                {
                    numberDecimalsUpDown.Value = NumberFormatInfo.CurrentInfo.CurrencyDecimalDigits;
                }
                else
                {
                    numberDecimalsUpDown.Value = NumberFormatInfo.CurrentInfo.NumberDecimalDigits;
                }
				this.separatorCheckBox.Checked = false;
				// Refreshes the five negative previews even when neither setter above changed a
				// value and raised an event.
				FillNegativeFormats();
				updating = false;

				// Done after updating is cleared. If the text changes, OnNumberOptionChanged
				// rebuilds Result, with the culture's symbol for Currency or with no symbol for
				// Number.
				currencySymbolTextBox.Visible = (kind == NumberKind.Currency);
				currencySymbolLabel.Visible = (kind == NumberKind.Currency);
				symbolAfterCheckBox.Visible = (kind == NumberKind.Currency);
				currencySymbolTextBox.Text = (kind == NumberKind.Currency) ? NumberFormatInfo.CurrentInfo.CurrencySymbol : string.Empty;

				numberPanel.Visible = true;
				break;
			}
		}

		/// <summary>
		/// Keeps five entries, one per GetNegativePattern index, each showing negativeSample
		/// formatted with the positive section plus that negative section. Blank items are added
		/// only on the first call; later calls overwrite them in place.
		/// </summary>
		private void FillNegativeFormats()
		{
			if (this.negativeFormatListBox.Items.Count == 0)
			{
				for (int i = 0; i < 5; i++)
				{
					this.negativeFormatListBox.Items.Add("");
				}
			}

			string pattern = this.BuildNumberPattern();

			for (int i = 0; i < 5; i++)
			{
				string format = pattern + GetNegativePattern(pattern, i);
				negativeFormatListBox.Items[i] = negativeSample.ToString(format);
			}
		}

		/// <summary>
		/// Builds one of five negative sections around the same positive pattern. Any index outside
		/// 0 to 4, including -1 when nothing is selected, yields an empty string.
		/// </summary>
		private string GetNegativePattern(string pattern, int index)
		{
			switch(index)
			{
				case 0: return g.Ώ() + pattern + g.ΐ();
				case 1: return g.Α() + pattern;
				case 2: return g.Β() + pattern;
				case 3: return g.Γ() + pattern + g.Δ();
				case 4: return g.Γ() + pattern + g.Ε();
			}
			return string.Empty;
		}

		/// <summary>
		/// The positive section is the separator part, then the decimal part, with the escaped
		/// currency text placed before or after it.
		/// </summary>
		private string BuildNumberPattern()
		{
			string dec_s = string.Empty;
			// Example: 3 decimals gives g.dm() followed by "000"; 0 decimals adds nothing, so
			// there is no fractional part.
			if (numberDecimalsUpDown.Value> decimal.Zero)
				dec_s = g.dm() + new string('0',(int)numberDecimalsUpDown.Value);

			string cn = string.Empty;
			if (separatorCheckBox.Checked) cn = g.Ό();
			else cn = g.Ύ();

			string pattern = cn + dec_s;
			// The characters of the currency text that a format reads as placeholders are escaped,
			// so the symbol shows as it is written.
			string symbol = Regex.Replace(currencySymbolTextBox.Text, @"[0#.,%‰Ee;\\'""]", @"\$0");
			// For the Number kind the text box is blank, so symbol is empty and the placement
			// makes no difference.
			if (symbolAfterCheckBox.Checked)
				return pattern + symbol;
			return symbol + pattern;
		}

		/// <summary>
		/// With no negative style selected the index is -1, so Result is the positive pattern
		/// alone.
		/// </summary>
		private void ApplyNumberFormat()
		{
			string pattern = this.BuildNumberPattern();

			string negativePattern = this.GetNegativePattern(pattern, negativeFormatListBox.SelectedIndex);

			this.Result = pattern + negativePattern;
		}

		/// <summary>
		/// Shared by the decimals up-down, the currency text and the symbol-position checkbox. The
		/// list is refreshed with the same pattern that ApplyNumberFormat then stores.
		/// </summary>
		private void OnNumberOptionChanged(object sender, System.EventArgs e)
		{
			this.FillNegativeFormats();
			this.ApplyNumberFormat();
		}

		private void OnSeparatorChanged(object sender, System.EventArgs e)
		{
			this.FillNegativeFormats();
			this.ApplyNumberFormat();
		}

		private void OnNegativeFormatChanged(object sender, System.EventArgs e)
		{
			// Skipped while OnNumberKindChanged is setting up the panel, or while a previous call
			// is still applying.
			if (!updating)
			{
				updating = true;
				this.ApplyNumberFormat();
				updating = false;
			}
		}

		/// <summary>
		/// Example: 2 decimals gives g.dn() + "00" + g.Ή(); 0 gives g.Ί().
		/// </summary>
		private void OnPercentDecimalsChanged(object sender, System.EventArgs e)
		{
			if (percentDecimalsUpDown.Value > decimal.Zero)
			{
				Result = g.dn() + new string('0', (int)percentDecimalsUpDown.Value) + g.Ή();
			}
			else
			{
				Result = g.Ί();
			}
		}

		/// <summary>
		/// Example: 4 decimals gives g.dn() + "0000" + g.dp(); 0 gives g.Έ().
		/// </summary>
		private void OnFixedDecimalsChanged(object sender, System.EventArgs e)
		{
			if (fixedDecimalsUpDown.Value > decimal.Zero)
			{
				Result = g.dn() + new string('0', (int)fixedDecimalsUpDown.Value) + g.dp();
			}
			else
			{
				Result = g.Έ();
			}
		}

		private void OnDateTimeFormatChanged(object sender, System.EventArgs e)
		{
			// Clearing the list for another kind raises this with no item selected.
			if (dateTimeListBox.SelectedIndex < 0)
				return;
			// Searches dateFormats, then timeFormats, and stores the paired pattern. If a label
			// appears in both tables, the dateFormats pattern wins.
			string selected = dateTimeListBox.Items[dateTimeListBox.SelectedIndex] as string;
			foreach (string[] pair in dateFormats)
			{
				if (pair[0] == selected)
				{
					this.Result = pair[1];
					return;
				}
			}
			foreach (string[] pair in timeFormats)
			{
				if (pair[0] == selected)
				{
					this.Result = pair[1];
					return;
				}
			}
		}

		private ListBox kindListBox;
		private Button okButton;
		private Button cancelButton;
		private GroupBox sampleGroupBox;
		private Panel textPanel;
		private Label positiveSampleLabel;
		private Label textHintLabel;
		private Panel numberPanel;
		private NumericUpDown numberDecimalsUpDown;
		private Label numberDecimalsLabel;
		private CheckBox separatorCheckBox;
		private GroupBox negativeFormatGroupBox;
		private ListBox negativeFormatListBox;
		private Label negativeSampleLabel;
		private Label currencySymbolLabel;
		private TextBox currencySymbolTextBox;
		private CheckBox symbolAfterCheckBox;
		private Panel percentPanel;
		private Label percentDecimalsLabel;
		private NumericUpDown percentDecimalsUpDown;
		private Label fixedDecimalsLabel;
		private NumericUpDown fixedDecimalsUpDown;
		private Panel fixedPanel;
		private Panel dateTimePanel;
		private GroupBox dateTimeGroupBox;
		private ListBox dateTimeListBox;
		private System.ComponentModel.Container components;
		
		private string result = string.Empty;
		/// <summary>
		/// 12344321 with scale 4, positive: 1234.4321.
		/// </summary>
		private decimal positiveSample = new decimal(12344321, 0, 0, false, 4);
		/// <summary>
		/// The same digits with the sign set, -1234.4321; it is used for the negative preview and
		/// for the five list entries.
		/// </summary>
		private decimal negativeSample = new decimal(12344321, 0, 0, true, 4);
		private DateTime dateSample = new DateTime(2004,10,15,12,10,30,0);
		/// <summary>
		/// Set only by ShowDateTimeOptions. It switches UpdateSamples between DateTime and decimal
		/// previews.
		/// </summary>
		private bool isDateTime;
		/// <summary>
		/// Read only by OnNegativeFormatChanged.
		/// </summary>
		private bool updating;
		/// <summary>
		/// Each entry is a string[] of {label, pattern}. The culture patterns are read from the
		/// current DateTimeFormatInfo when the dialog is created.
		/// </summary>
		private object[] timeFormats = new object[] {
			new string[]{g.ν(),System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern},
			new string[]{g.ξ(),System.Globalization.DateTimeFormatInfo.CurrentInfo.LongTimePattern}
		};
		/// <summary>
		/// Same {label, pattern} layout as timeFormats, with 12 entries; some patterns come from g,
		/// the rest from the current culture.
		/// </summary>
		private object[] dateFormats = new object[] {
			new string[]{g.ο(),g.π()},
			new string[]{g.ρ(),g.Ζ()},
			new string[]{g.ς(),System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern},
			new string[]{g.σ(),System.Globalization.DateTimeFormatInfo.CurrentInfo.LongDatePattern},
			new string[]{g.τ(),g.υ()},
			new string[]{g.φ(),System.Globalization.DateTimeFormatInfo.CurrentInfo.FullDateTimePattern},
			new string[]{g.χ(),System.Globalization.DateTimeFormatInfo.CurrentInfo.MonthDayPattern},
			new string[]{g.ψ(),System.Globalization.DateTimeFormatInfo.CurrentInfo.RFC1123Pattern},
			new string[]{g.ω(),System.Globalization.DateTimeFormatInfo.CurrentInfo.SortableDateTimePattern},
			new string[]{g.ϊ(),System.Globalization.DateTimeFormatInfo.CurrentInfo.UniversalSortableDateTimePattern},
			new string[]{g.ϋ(),System.Globalization.DateTimeFormatInfo.CurrentInfo.FullDateTimePattern},
			new string[]{g.ό(),System.Globalization.DateTimeFormatInfo.CurrentInfo.YearMonthPattern}
		};
	}
}
