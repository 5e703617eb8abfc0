using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ObroLor.Utils
{
	/// <summary>
	/// Turns values into SQL literals, hashes passwords and cleans names for the card gateway.
	/// </summary>
	public static class QuoteInject
	{
		public static String ToQuote(this String value)
		{
			return value == null ? "NULL" : "'" + value.Replace("'", "''") + "'";
		}

		public static String ToQuote(this decimal value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		public static String ToQuote(this decimal? value)
		{
			return value.HasValue ? ToQuote(value.Value) : "NULL";
		}

		public static String ToQuote(this int? value)
		{
			return value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "NULL";
		}

		/// <summary>
		/// MD5 digest of the UTF-8 text, as lower-case hex.
		/// </summary>
		public static String ToMD5(this String value)
		{
			using (MD5 md5 = MD5.Create())
				return String.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(value)).Select(b => b.ToString("x2")));
		}

		/// <summary>
		/// Plain letters, digits and spaces: accents are dropped and other signs removed.
		/// </summary>
		public static String ToClearText(this String value)
		{
			if (value == null)
				return null;
			String decomposed = value.Normalize(NormalizationForm.FormD);
			return new String(decomposed.Where(c => c < 128 && (Char.IsLetterOrDigit(c) || c == ' ')).ToArray()).Trim();
		}
	}
}
