/*
 * Property-grid editors for format strings, each opening a modal dialog through FormatDialog. The
 * base class picks number formats and the derived class picks date-time formats. The current value
 * is passed as a string, or null if it is not one, and the dialog's result becomes the new value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using App.Formatting;

namespace JalveVex.Windows.Forms.Design
{
	public class FormatStringEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return FormatDialog.PickNumberFormat( value as string );
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
	}

	/// <summary>
	/// Inherits the Modal edit style, so only the dialog it opens changes.
	/// </summary>
	public class DateTimeFormatStringEditor : FormatStringEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return FormatDialog.PickDateTimeFormat( value as string );
		}
	}

}
