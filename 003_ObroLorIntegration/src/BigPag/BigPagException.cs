/*
 * Defines a serializable exception that can carry a BigPag error response alongside the usual
 * message and inner-exception constructors.
 */
using ObroLor.Integration.BigPag.Models;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace ObroLor.Integration.BigPag
{
    [Serializable]
    public class BigPagException : Exception
    {
        public BigPagErrorResponse BigPagErrorResponse;

        public BigPagException() : base()
        {
        }

        /// <summary>
        /// Only this constructor sets BigPagErrorResponse, and it passes no message to the base, so
        /// Message keeps the framework default text.
        /// </summary>
        public BigPagException(BigPagErrorResponse bigPagErrorResponse)
        {
            this.BigPagErrorResponse = bigPagErrorResponse;
        }

        public BigPagException(string message) : base(message)
        {
        }

        public BigPagException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected BigPagException(SerializationInfo info, StreamingContext context) : base(info, context)
        {

        }
    }
}
