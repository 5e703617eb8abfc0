/*
 * Exception carrying only a message, for errors in the PayZen integration.
 */
using System;

namespace ObroLor.Integration.PayZen.Exceptions
{
    public class PayZenException : Exception
    {
        public PayZenException(string message) : base(message)
        {
        }
    }
}
