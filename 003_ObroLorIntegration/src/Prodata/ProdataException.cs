/*
 * A serializable exception type whose constructors only forward their arguments to the matching
 * Exception constructors, adding no state of its own.
 */
using System;

namespace ObroLor.Integration.Prodata
{
    [Serializable]
    class ProdataException : Exception
    {
        public ProdataException()
        {
        }

        public ProdataException(string message) : base(message)
        {
        }

        public ProdataException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Called during deserialization, where the base constructor restores the message and inner
        /// exception from info.
        /// </summary>
        protected ProdataException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
