/*
 * Plain property bag for the payment-method part of a PayZen transaction. It holds card brand,
 * expiry, issuer and cardholder data, plus the authorization, capture and authentication
 * sub-responses. It has no logic, only public auto-properties.
 */
using System;
namespace ObroLor.Integration.PayZen.Models.API
{
    public class PaymentMethodDetails
    {
        public string id { get; set; }
        public string paymentSource { get; set; }
        public string manualValidation { get; set; }
        /// <summary>
        /// Non-nullable, so when nothing is assigned it stays DateTime.MinValue instead of null;
        /// check for that value.
        /// </summary>
        public DateTime expectedCaptureDate { get; set; }
        public string effectiveBrand { get; set; }
        /// <summary>
        /// Plain ints stay 0 when unset, unlike the nullable cardholder expiry fields further down,
        /// which can hold null.
        /// </summary>
        public int expiryMonth { get; set; }
        public int expiryYear { get; set; }
        public string country { get; set; }
        public int? issuerCode { get; set; }
        public string issuerName { get; set; }
        public string effectiveProductCode { get; set; }
        public string legacyTransId { get; set; }
        public DateTime? legacyTransDate { get; set; }
        public string paymentMethodSource { get; set; }
        public AuthorizationResponse authorizationResponse { get; set; }
        public CaptureResponse captureResponse { get; set; }
        public AuthenticationResponse authenticationResponse { get; set; }
        public int? installmentNumber { get; set; }
        public string installmentCode { get; set; }
        public MarkAuthorizationResponse markAuthorizationResponse { get; set; }
        public string cardHolderName { get; set; }
        public string cardHolderPan { get; set; }
        public int? cardHolderExpiryMonth { get; set; }
        public int? cardHolderExpiryYear { get; set; }
        /// <summary>
        /// Typed as object, so the runtime type depends on whatever is assigned; cast before
        /// reading.
        /// </summary>
        public object identityDocumentNumber { get; set; }
        public object identityDocumentType { get; set; }
        public object initialIssuerTransactionIdentifier { get; set; }
        public string _type { get; set; }
    }
}
