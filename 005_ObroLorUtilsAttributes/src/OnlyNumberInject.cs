using System;
using System.Linq;

namespace ObroLor.Utils
{
	public static class OnlyNumberInject
	{
		/// <summary>
		/// Keeps only the digits 0-9.
		/// </summary>
		public static String ToOnlyNumber(String value)
		{
			return value == null ? null : new String(value.Where(c => c >= '0' && c <= '9').ToArray());
		}
	}
}
