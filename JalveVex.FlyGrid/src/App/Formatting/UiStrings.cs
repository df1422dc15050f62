namespace App.Formatting
{
	/// <summary>
	/// Format strings that Generate Columns gives to the number columns of Decimal and Single fields.
	/// </summary>
	internal static class UiStrings
	{
		internal static string DecimalFormatString() { return "N2"; }

		internal static string SingleFormatString() { return "G7"; }
	}
}
