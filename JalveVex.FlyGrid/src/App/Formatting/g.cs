/*
 * Hands out a fixed set of short text tokens through parameterless static methods with no state,
 * so each call gives the same literal and call order does not matter. The single quotes are part
 * of the returned value, so a caller showing a token outside a format string shows the quotes too.
 */
namespace App.Formatting
{
	/// <summary>
	/// The dialog's string table. Each member returns its own name in single quotes: a token
	/// that is distinct, and a literal wherever the dialog uses it in a number or date format.
	/// </summary>
	internal static class g
	{
		/// <summary>
		/// In .NET custom numeric and date and time format strings, text between single quotes is
		/// copied to the output unchanged. So placing one of these results inside a format keeps
		/// characters of the name from being read as format specifiers.
		/// </summary>
		internal static string Κ() { return "'Κ'"; }
		internal static string cv() { return "'cv'"; }
		internal static string cw() { return "'cw'"; }
		internal static string Λ() { return "'Λ'"; }
		internal static string cy() { return "'cy'"; }
		internal static string Μ() { return "'Μ'"; }
		internal static string Ξ() { return "'Ξ'"; }
		internal static string Ο() { return "'Ο'"; }
		internal static string Π() { return "'Π'"; }
		internal static string Ρ() { return "'Ρ'"; }
		internal static string Σ() { return "'Σ'"; }
		internal static string Τ() { return "'Τ'"; }
		internal static string Υ() { return "'Υ'"; }
		internal static string Φ() { return "'Φ'"; }
		internal static string Χ() { return "'Χ'"; }
		internal static string Ψ() { return "'Ψ'"; }
		internal static string Ω() { return "'Ω'"; }
		internal static string Ϊ() { return "'Ϊ'"; }
		internal static string Ϋ() { return "'Ϋ'"; }
		internal static string ά() { return "'ά'"; }
		internal static string έ() { return "'έ'"; }
		internal static string ή() { return "'ή'"; }
		internal static string ί() { return "'ί'"; }
		internal static string ΰ() { return "'ΰ'"; }
		internal static string α() { return "'α'"; }
		internal static string β() { return "'β'"; }
		internal static string γ() { return "'γ'"; }
		internal static string δ() { return "'δ'"; }
		internal static string ε() { return "'ε'"; }
		internal static string ζ() { return "'ζ'"; }
		/// <summary>
		/// A two-character name still returns both characters inside a single pair of quotes, so
		/// the token stays one literal.
		/// </summary>
		internal static string di() { return "'di'"; }
		internal static string η() { return "'η'"; }
		internal static string θ() { return "'θ'"; }
		internal static string ι() { return "'ι'"; }
		/// <summary>
		/// C# identifiers are case-sensitive, so this member and Κ above are different methods, and
		/// their tokens differ as text.
		/// </summary>
		internal static string κ() { return "'κ'"; }
		internal static string λ() { return "'λ'"; }
		internal static string μ() { return "'μ'"; }
		internal static string Ζ() { return "'Ζ'"; }
		internal static string Η() { return "'Η'"; }
		internal static string Θ() { return "'Θ'"; }
		internal static string Ι() { return "'Ι'"; }
		internal static string Ώ() { return "'Ώ'"; }
		internal static string ΐ() { return "'ΐ'"; }
		internal static string Α() { return "'Α'"; }
		internal static string Β() { return "'Β'"; }
		internal static string Γ() { return "'Γ'"; }
		internal static string Δ() { return "'Δ'"; }
		internal static string Ε() { return "'Ε'"; }
		internal static string dm() { return "'dm'"; }
		internal static string Ό() { return "'Ό'"; }
		internal static string Ύ() { return "'Ύ'"; }
		internal static string dn() { return "'dn'"; }
		internal static string Ή() { return "'Ή'"; }
		internal static string Ί() { return "'Ί'"; }
		internal static string dp() { return "'dp'"; }
		internal static string Έ() { return "'Έ'"; }
		internal static string ν() { return "'ν'"; }
		internal static string ξ() { return "'ξ'"; }
		internal static string ο() { return "'ο'"; }
		internal static string π() { return "'π'"; }
		internal static string ρ() { return "'ρ'"; }
		internal static string ς() { return "'ς'"; }
		internal static string σ() { return "'σ'"; }
		internal static string τ() { return "'τ'"; }
		internal static string υ() { return "'υ'"; }
		internal static string φ() { return "'φ'"; }
		internal static string χ() { return "'χ'"; }
		internal static string ψ() { return "'ψ'"; }
		internal static string ω() { return "'ω'"; }
		internal static string ϊ() { return "'ϊ'"; }
		internal static string ϋ() { return "'ϋ'"; }
		/// <summary>
		/// No token holds a quote or a backslash, so each literal closes where it should without
		/// any escaping.
		/// </summary>
		internal static string ό() { return "'ό'"; }
	}
}
