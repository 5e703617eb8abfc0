/*
 * Message-only exception that ZenviaAPI throws when the SMS endpoint answers non-200.
 */
using System;

namespace ObroLor.Integration.Zenvia.Exceptions
{
    public class ZenviaException : Exception
    {
        public ZenviaException(String message) : base(message)
        {
        }
    }
}
