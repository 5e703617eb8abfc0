using System;
using System.Text;

namespace ObroLor.Utils
{
	public static class Function
	{
		/// <summary>
		/// Each '#' of the mask takes the next character of the value; other characters are copied.
		/// </summary>
		public static String Mask(String mask, String value)
		{
			StringBuilder result = new StringBuilder();
			int position = 0;
			foreach (char c in mask)
			{
				if (c != '#')
					result.Append(c);
				else if (position < value.Length)
					result.Append(value[position++]);
				else
					break;
			}
			return result.ToString();
		}

		public static String OnlyNumber(String value)
		{
			return OnlyNumberInject.ToOnlyNumber(value);
		}
	}
}
