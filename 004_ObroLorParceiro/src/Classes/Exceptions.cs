/*
 * Flattens an exception and its inner exceptions into numbered lines, outermost first.
 */
using System;
using System.Text;

namespace ObroLor.Parceiro.Classes
{
    public static class Exceptions
    {
        /// <summary>
        /// An exception "A" with inner "B" gives "1-A" and "2-B", each followed by a line break.
        /// </summary>
        public static string TratarException(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (ex != null)
            {
                sb.AppendLine(String.Format("{0}-{1}", ++i, ex.Message));
                ex = ex.InnerException;
            }
            return sb.ToString();
        }
    }

}
