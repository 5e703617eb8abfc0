using System;
using ObroLor.Integration.ClearSale.Models;

namespace ObroLor.Integration.ClearSale.Exceptions
{
    /// <summary>
    /// Raised when the fraud review rejects the order; carries the whole reply.
    /// </summary>
    public class ClearSaleException : Exception
    {
        public ResponseOrder ResponseOrder { get; private set; }

        public ClearSaleException(string message, ResponseOrder responseOrder) : base(message)
        {
            ResponseOrder = responseOrder;
        }
    }
}
