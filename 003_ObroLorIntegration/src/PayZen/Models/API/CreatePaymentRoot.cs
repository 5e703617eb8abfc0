/*
 * Plain data shapes for a JSON payment call: CreatePaymentRoot is the outgoing request and
 * CreatePaymentReturn is the reply, whose answer member holds the result. The request nests card
 * entries in paymentForms, a Customer, and authenticationDetails with its Protocol. The reply
 * nests order totals, the customer and the transactions under Answer. Property names are lower
 * camel case, so a serializer that uses member names as they stand reads and writes keys spelled
 * exactly that way. No type here holds logic.
 */
using System;
using System.Collections.Generic;
using ObroLor.Integration.PayZen.Enums;

namespace ObroLor.Integration.PayZen.Models.API
{
    public class CreatePaymentRoot
    {
        /// <summary>
        /// Held as text, while Answer.amount is an int, so the caller writes the number as a string
        /// when building the request and reads the reply's amount back as an integer.
        /// </summary>
        public string amount { get; set; }
        public string currency { get; set; }
        public string orderId { get; set; }

        /// <summary>
        /// A list, so one request can carry several card entries, each with the card number, expiry
        /// and security code as strings.
        /// </summary>
        public List<PaymentForm> paymentForms { get; set; }
        public Customer customer { get; set; }
        public AuthenticationDetails authenticationDetails { get; set; }
    }

    public class PaymentForm
    {
        public string paymentMethodType { get; set; }
        public string pan { get; set; }
        public string expiryMonth { get; set; }
        public string expiryYear { get; set; }
        public string securityCode { get; set; }
    }

    public class AuthenticationDetails
    {
        /// <summary>
        /// Resolves to the Protocol class declared below: C# finds types in the enclosing namespace
        /// before those brought in by the using directive for the Enums namespace.
        /// </summary>
        public Protocol protocol { get; set; }
        public string status { get; set; }
        public string authenticationType { get; set; }
        public string commerceIndicator { get; set; }
        public string authenticationValue { get; set; }
        public string dsTransID { get; set; }
        public string exemption { get; set; }
    }

    public class Protocol
    {
        public string name { get; set; }
        public string version { get; set; }
        public string directoryServer { get; set; }
        public string network { get; set; }
        public string challengePreference { get; set; }
        /// <summary>
        /// A bool, so it reads false unless it is set explicitly.
        /// </summary>
        public bool simulation { get; set; }
        public string _type { get; set; }
    }

    public class CreatePaymentReturn
    {
        public string webService { get; set; }
        public string version { get; set; }
        public string applicationVersion { get; set; }
        public string status { get; set; }
        public Answer answer { get; set; }
        public string ticket { get; set; }
        /// <summary>
        /// A non-nullable DateTime: if the reply has no such key, it keeps default(DateTime),
        /// 0001-01-01T00:00:00.
        /// </summary>
        public DateTime serverDate { get; set; }
        public string applicationProvider { get; set; }
        public object metadata { get; set; }
        public string mode { get; set; }
        public string serverUrl { get; set; }
        public string _type { get; set; }
    }

    public class Answer
    {
        public string shopId { get; set; }
        public string uuid { get; set; }
        public string paymentMethodType { get; set; }
        public object paymentMethodToken { get; set; }
        public string detailedStatus { get; set; }
        public string status { get; set; }
        /// <summary>
        /// An int here but a string in CreatePaymentRoot, so a reply amount must be a whole number
        /// to be read.
        /// </summary>
        public int amount { get; set; }
        public string currency { get; set; }
        public DateTime creationDate { get; set; }
        /// <summary>
        /// errorCode and the three error members after it are typed object, so no shape is assumed;
        /// code reading them must check the runtime value before using it.
        /// </summary>
        public object errorCode { get; set; }
        public object errorMessage { get; set; }
        public object detailedErrorCode { get; set; }
        public object detailedErrorMessage { get; set; }
        public string effectiveStrongAuthentication { get; set; }
        public string orderCycle { get; set; }
        public string orderStatus { get; set; }
        public DateTime serverDate { get; set; }
        public OrderDetails orderDetails { get; set; }
        public Customer customer { get; set; }
        public List<Transaction> transactions { get; set; }
        public TransactionDetails transactionDetails { get; set; }
        public object subMerchantDetails { get; set; }
        public string operationType { get; set; }
        public object metadata { get; set; }

        public string paymentId { get; set; }
        public string _type { get; set; }

    }
    public class OrderDetails
    {
        public int orderTotalAmount { get; set; }
        public int orderEffectiveAmount { get; set; }
        public int orderPaidAmount { get; set; }
        public string orderCurrency { get; set; }
        public string mode { get; set; }
        /// <summary>
        /// Typed object here, although CreatePaymentRoot sends orderId as a string.
        /// </summary>
        public object orderId { get; set; }
        public object metadata { get; set; }
        public object updatedDna { get; set; }
        public string _type { get; set; }
    }

    public class Customer
    {
        public string email { get; set; }
        public BillingDetails billingDetails { get; set; }
        public string ipAddress { get; set; }
        public object reference { get; set; }
        public ShippingDetails shippingDetails { get; set; }
        public ExtraDetails extraDetails { get; set; }
        public ShoppingCart shoppingCart { get; set; }
        public string _type { get; set; }
    }
}
