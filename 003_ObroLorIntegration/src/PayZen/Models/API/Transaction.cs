/*
 * Payment-gateway reply classes with a few typed members: transaction uuid and card details,
 * authorization number and date, and billing names and phone.
 */
using System;

namespace ObroLor.Integration.PayZen.Models.API
{
    public class Transaction
    {
        public string uuid { get; set; }
        /// <summary>
        /// transactionDetails and its cardDetails are both references, so code that reaches card
        /// data must allow for either being null.
        /// </summary>
        public TransactionDetails transactionDetails { get; set; }
    }

    public class TransactionDetails
    {
        public PaymentMethodDetails cardDetails { get; set; }
    }

    public class AuthorizationResponse
    {
        public string authorizationNumber { get; set; }
        /// <summary>
        /// authorizationDate is not nullable, so it always holds a DateTime value.
        /// </summary>
        public DateTime authorizationDate { get; set; }
    }

    public class BillingDetails
    {
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string cellPhoneNumber { get; set; }
    }

    /// <summary>
    /// Reply parts that nothing reads; declared only as property types.
    /// </summary>
    public class ExtraDetails { }
    public class CaptureResponse { }
    public class AuthenticationResponse { }
    public class MarkAuthorizationResponse { }
    public class AuthenticationResultData { }
    public class AuthenticationId { }
    public class AuthenticationValue { }
    public class Extension { }
}
