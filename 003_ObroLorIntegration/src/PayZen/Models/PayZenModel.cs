/*
 * XML data shapes for a payment web service, read and written through System.Xml.Serialization. An
 * Envelope pairs a Header with a Body whose members carry the request or response of an operation.
 * Most operations come as three types: the request (for example createPayment), its XResponse
 * wrapper, and the XResult inside that wrapper. Every XResult carries a commonResponse, along with
 * shared sections such as paymentResponse and cardResponse. Requests are assembled from reusable
 * sections such as commonRequest, queryRequest, paymentRequest and cardRequest. Members are public
 * fields or auto-properties with no logic, so element names follow member names.
 */
using System;
using System.Xml.Serialization;
using ObroLor.Integration.PayZen.Enums;

namespace ObroLor.Integration.PayZen.Models
{
    /// <summary>
    /// Read as the first half of a threeDSResponse; every member is a string, so enrolment flags
    /// and the encoded request pass through as text without parsing.
    /// </summary>
    public class authenticationRequestData
    {

        public string threeDSAcctId;

        public string threeDSAcsUrl;

        public string threeDSBrand;

        public string threeDSEncodedPareq;

        public string threeDSEnrolled;

        public string threeDSRequestId;
    }

    /// <summary>
    /// Second half of threeDSResponse. Its brand, enrolled, status, eci, xid and cavv fields share
    /// names with threeDSRequest, where cavvAlgorithm appears as algorithm, so a mapping between
    /// the two must rename that one field.
    /// </summary>
    public class authenticationResultData
    {

        public string brand;

        public string enrolled;

        public string status;

        public string eci;

        public string xid;

        public string cavv;

        public string cavvAlgorithm;

        public string signValid;

        public string transactionCondition;
    }

    /// <summary>
    /// Same member layout as markResponse: amount, currency, date, number and result. Here number
    /// is a string, unlike captureResponse.number, which is an int.
    /// </summary>
    public class authorizationResponse
    {

        public string mode;

        public long amount;

        public int currency;

        /// <summary>
        /// XmlSerializer only assigns members whose elements it finds, so an absent date leaves
        /// default(DateTime), 0001-01-01T00:00:00.
        /// </summary>
        public System.DateTime date;

        public string number;

        public int result;
    }

    /// <summary>
    /// Matches billingDetailsResponse field for field, plus identityCode, which only this request
    /// side declares; an identityCode element arriving in a response has no member and is skipped
    /// on read.
    /// </summary>
    public class billingDetailsRequest
    {

        public string reference;

        public string title;

        public custStatus type;

        public string firstName;

        public string lastName;

        public string phoneNumber;

        public string email;

        public string streetNumber;

        public string address;

        public string district;

        public string zipCode;

        public string city;

        public string state;

        public string country;

        public string language;

        public string cellPhoneNumber;

        public string legalName;

        public string identityCode;
    }

    public class billingDetailsResponse
    {

        public string reference;

        public string title;

        public custStatus type;

        public string firstName;

        public string lastName;

        public string phoneNumber;

        public string email;

        public string streetNumber;

        public string address;

        public string district;

        public string zipCode;

        public string city;

        public string state;

        public string country;

        public string language;

        public string cellPhoneNumber;

        public string legalName;
    }

    public class Body
    {

        /// <summary>
        /// Null properties are left out when serialized, so a Body with only createPayment set
        /// produces a single createPayment element; on read, only the elements present are filled
        /// and the rest stay null.
        /// </summary>
        public createPayment createPayment { get; set; }

        public createToken createToken { get; set; }

        public findPayments findPayments { get; set; }

        public getPaymentDetails getPaymentDetails { get; set; }

        public createPaymentResponse createPaymentResponse { get; set; }

        public createTokenResponse createTokenResponse { get; set; }

        public findPaymentsResponse findPaymentsResponse { get; set; }

        public getPaymentDetailsResponse getPaymentDetailsResponse { get; set; }
    }

    /// <summary>
    /// Pairs a commonRequest with a queryRequest that selects the target; cancelSubscription and
    /// cancelToken have the same two members.
    /// </summary>
    public class cancelPayment
    {

        public commonRequest commonRequest;

        public queryRequest queryRequest;
    }

    /// <summary>
    /// Wrapper step of the response pattern: the XResponse element holds one XResult element, which
    /// for cancelPayment carries only commonResponse.
    /// </summary>
    public class cancelPaymentResponse
    {

        public cancelPaymentResult cancelPaymentResult;
    }

    public class cancelPaymentResult
    {

        public commonResponse commonResponse;
    }

    public class cancelSubscription
    {

        public commonRequest commonRequest;

        public queryRequest queryRequest;
    }

    public class cancelSubscriptionResponse
    {

        public cancelSubscriptionResult cancelSubscriptionResult;
    }

    public class cancelSubscriptionResult
    {

        public commonResponse commonResponse;
    }

    public class cancelToken
    {

        public commonRequest commonRequest;

        public queryRequest queryRequest;
    }

    public class cancelTokenResponse
    {

        public cancelTokenResult cancelTokenResult;
    }

    public class cancelTokenResult
    {

        public commonResponse commonResponse;
    }

    /// <summary>
    /// Unlike most requests, it has no commonRequest; the single settlementRequest is everything it
    /// sends.
    /// </summary>
    public class capturePayment
    {

        public settlementRequest settlementRequest;
    }

    public class capturePaymentResponse
    {

        public capturePaymentResult capturePaymentResult;
    }

    public class capturePaymentResult
    {

        public commonResponse commonResponse;
    }

    /// <summary>
    /// number is an int here, though authorizationResponse and markResponse hold it as a string;
    /// chargeback is a bool and reads false when the element is absent.
    /// </summary>
    public class captureResponse
    {

        public System.DateTime date;

        public int number;

        public int reconciliationStatus;

        public long refundAmount;

        public int refundCurrency;

        public bool chargeback;
    }

    /// <summary>
    /// expiryMonth and expiryYear are ints and cardHolderBirthDay is a DateTime, so XmlSerializer
    /// writes all three even when they are not set. A card given only by paymentToken still sends
    /// expiryMonth 0, expiryYear 0 and a birthday of 0001-01-01T00:00:00.
    /// </summary>
    public class cardRequest
    {

        public string number;

        public string scheme;

        public int expiryMonth;

        public int expiryYear;

        public string cardSecurityCode;

        public System.DateTime cardHolderBirthDay;

        public string cardHolderName;

        public string paymentToken;
    }

    public class cardResponse
    {

        public string number;

        public string scheme;

        public string brand;

        public string country;

        public string productCode;

        public string bankCode;

        public int expiryMonth;

        public int expiryYear;
    }

    /// <summary>
    /// productQty is an int, but productAmount and productVat are strings, so their number format
    /// is left to whoever fills them.
    /// </summary>
    public class cartItemInfo
    {

        public string productLabel;

        public productType productType;

        public string productRef;

        public int productQty;

        public string productAmount;

        public string productVat;
    }

    public class checkThreeDSAuthentication
    {

        public commonRequest commonRequest;

        public threeDSRequest threeDSRequest;
    }

    public class checkThreeDSAuthenticationResponse
    {

        public checkThreeDSAuthenticationResult checkThreeDSAuthenticationResult;
    }

    public class checkThreeDSAuthenticationResult
    {

        public commonResponse commonResponse;

        public threeDSResponse threeDSResponse;
    }

    /// <summary>
    /// submissionDate is a non-nullable DateTime and is always written; left unset, it goes out as
    /// 0001-01-01T00:00:00.
    /// </summary>
    public class commonRequest
    {

        public string paymentSource;

        public System.DateTime submissionDate;

        public string contractNumber;

        public string comment;
    }

    /// <summary>
    /// Every XResult type in this file carries one of these, so code can read responseCode and
    /// transactionStatusLabel the same way whatever the operation.
    /// </summary>
    public class commonResponse
    {

        public int responseCode;

        public string responseCodeDetail;

        public string transactionStatusLabel;

        public string shopId;

        public string paymentSource;

        public System.DateTime submissionDate;

        public string contractNumber;

        public string paymentToken;
    }

    /// <summary>
    /// The fullest request: eight sections, each omitted from the XML when null. Its
    /// shoppingCartRequest member is of the empty class below, so it adds at most an empty element;
    /// cart fields such as shippingAmount are declared on shoppintCartRequest.
    /// </summary>
    public class createPayment
    {

        public commonRequest commonRequest;

        public threeDSRequest threeDSRequest;

        public paymentRequest paymentRequest;

        public orderRequest orderRequest;

        public cardRequest cardRequest;

        public customerRequest customerRequest;

        public techRequest techRequest;

        public shoppingCartRequest shoppingCartRequest;
    }

    public class createPaymentResponse
    {

        public createPaymentResult createPaymentResult;
    }

    /// <summary>
    /// Differs from the other payment results in fraudManagementResponse, which is typed as an
    /// array of riskControl rather than as the fraudManagementResponse class.
    /// </summary>
    public class createPaymentResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public threeDSResponse threeDSResponse;

        public extraResponse extraResponse;

        public subscriptionResponse subscriptionResponse;

        /// <summary>
        /// With this attribute, the array is read and written as a fraudManagementResponse element
        /// whose children are riskControl elements, and null entries are not written. The other
        /// results type this member as the fraudManagementResponse class, where the array sits one
        /// level deeper under its own riskControl wrapper beside riskAnalysis and riskAssessments.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute("riskControl", IsNullable = false)]
        public riskControl[] fraudManagementResponse;

        public shoppingCartResponse shoppingCartResponse;
    }

    public class createSubscription
    {

        public commonRequest commonRequest;

        public orderRequest orderRequest;

        public subscriptionRequest subscriptionRequest;

        public cardRequest cardRequest;
    }

    public class createSubscriptionResponse
    {

        public createSubscriptionResult createSubscriptionResult;
    }

    public class createSubscriptionResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public threeDSResponse threeDSResponse;

        public extraResponse extraResponse;

        public subscriptionResponse subscriptionResponse;

        public fraudManagementResponse fraudManagementResponse;

        public shoppingCartResponse shoppingCartResponse;
    }

    /// <summary>
    /// Sends only commonRequest, the card and the customer, with no paymentRequest or orderRequest,
    /// yet its result declares the full set of payment sections.
    /// </summary>
    public class createToken
    {

        public commonRequest commonRequest;

        public cardRequest cardRequest;

        public customerRequest customerRequest;
    }

    public class createTokenResponse
    {

        public createTokenResult createTokenResult;
    }

    /// <summary>
    /// Sections the service does not return stay null after reading, so each must be null-checked
    /// before use.
    /// </summary>
    public class createTokenResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public threeDSResponse threeDSResponse;

        public extraResponse extraResponse;

        public subscriptionResponse subscriptionResponse;

        public fraudManagementResponse fraudManagementResponse;

        public shoppingCartResponse shoppingCartResponse;
    }

    public class customerRequest
    {

        public billingDetailsRequest billingDetails;

        public shippingDetailsRequest shippingDetails;

        public extraDetailsRequest extraDetails;
    }

    public class customerResponse
    {

        public billingDetailsResponse billingDetails;

        public shippingDetailsResponse shippingDetails;

        public extraDetailsResponse extraDetails;
    }

    /// <summary>
    /// Combines a queryRequest with fresh paymentRequest and orderRequest sections, along with
    /// commonRequest.
    /// </summary>
    public class duplicatePayment
    {

        public commonRequest commonRequest;

        public paymentRequest paymentRequest;

        public orderRequest orderRequest;

        public queryRequest queryRequest;
    }

    public class duplicatePaymentResponse
    {

        public duplicatePaymentResult duplicatePaymentResult;
    }

    /// <summary>
    /// Declares neither subscriptionResponse nor shoppingCartResponse, so such elements in a reply
    /// are skipped on read.
    /// </summary>
    public class duplicatePaymentResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public threeDSResponse threeDSResponse;

        public extraResponse extraResponse;

        public fraudManagementResponse fraudManagementResponse;
    }

    /// <summary>
    /// Root of each message: the class name gives the root element Envelope, with Header and Body
    /// as its child elements.
    /// </summary>
    public class Envelope
    {

        public Header Header;

        public Body Body;
    }

    /// <summary>
    /// One key/value pair. orderRequest, orderResponse and riskAnalysis each hold a single instance
    /// rather than a list, so each of them carries at most one pair.
    /// </summary>
    public class extInfo
    {

        public string key;

        public string value;
    }

    /// <summary>
    /// fingerPrintId exists only on this request side; extraDetailsResponse returns just ipAddress.
    /// </summary>
    public class extraDetailsRequest
    {

        public string ipAddress;

        public string fingerPrintId;
    }

    public class extraDetailsResponse
    {

        public string ipAddress;
    }

    public class extraResponse
    {

        public string paymentOptionCode;

        public int paymentOptionOccNumber;
    }

    public class findPayments
    {

        public queryRequest queryRequest;
    }

    public class findPaymentsResponse
    {

        public findPaymentsResult findPaymentsResult;
    }

    /// <summary>
    /// Holds a single transactionItem member, not an array, next to commonResponse and
    /// orderResponse.
    /// </summary>
    public class findPaymentsResult
    {

        public commonResponse commonResponse;

        public orderResponse orderResponse;

        public transactionItem transactionItem;
    }

    public class fraudManagementResponse
    {

        /// <summary>
        /// XmlArrayItem with only a type names each item after the type, so this reads as an outer
        /// riskControl element named after the field, holding one inner riskControl element per
        /// entry.
        /// </summary>
        [System.Xml.Serialization.XmlArrayItemAttribute(typeof(riskControl))]
        public riskControl[] riskControl;

        public riskAnalysis riskAnalysis;

        public riskAssessments riskAssessments;
    }

    public class getPaymentDetails
    {

        public queryRequest queryRequest;
    }

    public class getPaymentDetailsResponse
    {

        public getPaymentDetailsResult getPaymentDetailsResult;
    }

    /// <summary>
    /// Adds tokenResponse to the sections of the other payment results; since tokenResponse
    /// declares no members, any content inside that element is dropped on read.
    /// </summary>
    public class getPaymentDetailsResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public subscriptionResponse subscriptionResponse;

        public extraResponse extraResponse;

        public fraudManagementResponse fraudManagementResponse;

        public threeDSResponse threeDSResponse;

        public tokenResponse tokenResponse;
    }

    public class getPaymentUuid
    {

        public legacyTransactionKeyRequest legacyTransactionKeyRequest;
    }

    /// <summary>
    /// Breaks the naming pattern: the result element is legacyTransactionKeyResult, not
    /// getPaymentUuidResult, and it carries only commonResponse and paymentResponse.
    /// </summary>
    public class getPaymentUuidResponse
    {

        public legacyTransactionKeyResult legacyTransactionKeyResult;
    }

    public class getSubscriptionDetails
    {

        public queryRequest queryRequest;
    }

    public class getSubscriptionDetailsResponse
    {

        public getSubscriptionDetailsResult getSubscriptionDetailsResult;
    }

    public class getSubscriptionDetailsResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public subscriptionResponse subscriptionResponse;

        public extraResponse extraResponse;

        public fraudManagementResponse fraudManagementResponse;

        public threeDSResponse threeDSResponse;

        public tokenResponse tokenResponse;
    }

    public class getTokenDetails
    {

        public queryRequest queryRequest;
    }

    public class getTokenDetailsResponse
    {

        public getTokenDetailsResult getTokenDetailsResult;
    }

    public class getTokenDetailsResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public subscriptionResponse subscriptionResponse;

        public extraResponse extraResponse;

        public fraudManagementResponse fraudManagementResponse;

        public threeDSResponse threeDSResponse;

        public tokenResponse tokenResponse;
    }

    /// <summary>
    /// All five members are strings, timestamp included, so the caller formats the time and
    /// supplies authToken as ready text; null members are left out of the header.
    /// </summary>
    public class Header
    {

        public string shopId;

        public string requestId;

        public string timestamp;

        public string mode;

        public string authToken;
    }

    /// <summary>
    /// Selects a payment by transactionId, sequenceNumber and creationDate together; the int and
    /// the DateTime are always written, as 0 and 0001-01-01T00:00:00 when unset.
    /// </summary>
    public class legacyTransactionKeyRequest
    {

        public string transactionId;

        public int sequenceNumber;

        public System.DateTime creationDate;
    }

    public class legacyTransactionKeyResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;
    }

    public class markResponse
    {

        public long amount;

        public int currency;

        public System.DateTime date;

        public string number;

        public int result;
    }

    public class orderRequest
    {

        public string orderId;

        public extInfo extInfo;
    }

    public class orderResponse
    {

        public string orderId;

        public extInfo extInfo;
    }

    /// <summary>
    /// expectedCaptureDate is a string here but a DateTime in paymentResponse, so the request sends
    /// whatever text the caller builds, while the reply's value is parsed as an XML date-time.
    /// amount, currency and manualValidation are value types and go out as 0 when unset.
    /// </summary>
    public class paymentRequest
    {

        public string transactionId;

        public long amount;

        public int currency;

        public string expectedCaptureDate;

        public int manualValidation;

        public string paymentOptionCode;

        public string retryUuid;
    }

    /// <summary>
    /// Value-type members such as effectiveAmount, operationType and paymentError read 0 when their
    /// element is missing, the same as a real zero.
    /// </summary>
    public class paymentResponse
    {

        public string transactionUuid;

        public string transactionId;

        public long amount;

        public int currency;

        public long effectiveAmount;

        public int effectiveCurrency;

        public System.DateTime expectedCaptureDate;

        public int manualValidation;

        public int operationType;

        public System.DateTime creationDate;

        public string externalTransactionId;

        public string liabilityShift;

        public int sequenceNumber;

        public paymentType paymentType;

        public int paymentError;
    }

    /// <summary>
    /// Four optional selectors; any left null are omitted, so a lookup by uuid alone sends only a
    /// uuid element.
    /// </summary>
    public class queryRequest
    {

        public string uuid;

        public string orderId;

        public string subscriptionId;

        public string paymentToken;
    }

    public class reactivateToken
    {

        public queryRequest queryRequest;
    }

    public class reactivateTokenResponse
    {

        public reactivateTokenResult reactivateTokenResult;
    }

    public class reactivateTokenResult
    {

        public commonResponse commonResponse;
    }

    public class refundPayment
    {

        public commonRequest commonRequest;

        public paymentRequest paymentRequest;

        public queryRequest queryRequest;
    }

    /// <summary>
    /// Same section list as duplicatePaymentResult, with no subscriptionResponse or
    /// shoppingCartResponse.
    /// </summary>
    public class refundPaymentResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public threeDSResponse threeDSResponse;

        public extraResponse extraResponse;

        public fraudManagementResponse fraudManagementResponse;
    }

    /// <summary>
    /// extraInfo is serialized under that member name even though its type is extInfo.
    /// </summary>
    public class riskAnalysis
    {

        public string score;

        public string resultCode;

        public vadRiskAnalysisProcessingStatus status;

        public string requestId;

        public extInfo extraInfo;
    }

    public class riskAssessments
    {

        public string results;
    }

    public class riskControl
    {

        public string name;

        public string result;
    }

    public class refundPaymentResponse
    {

        public refundPaymentResult refundPaymentResult;
    }

    /// <summary>
    /// transactionUuids is one string, not an array; commission is a double and date a DateTime,
    /// both written even when unset.
    /// </summary>
    public class settlementRequest
    {

        public string transactionUuids;

        public double commission;

        public System.DateTime date;
    }

    /// <summary>
    /// Same fields as shippingDetailsResponse, identityCode included, unlike the billing pair,
    /// where only the request side has identityCode.
    /// </summary>
    public class shippingDetailsRequest
    {

        public custStatus type;

        public string firstName;

        public string lastName;

        public string phoneNumber;

        public string streetNumber;

        public string address;

        public string address2;

        public string district;

        public string zipCode;

        public string city;

        public string state;

        public string country;

        public string deliveryCompanyName;

        public deliverySpeed shippingSpeed;

        public deliveryType shippingMethod;

        public string legalName;

        public string identityCode;
    }

    public class shippingDetailsResponse
    {

        public custStatus type;

        public string firstName;

        public string lastName;

        public string phoneNumber;

        public string streetNumber;

        public string address;

        public string address2;

        public string district;

        public string zipCode;

        public string city;

        public string state;

        public string country;

        public string deliveryCompanyName;

        public deliverySpeed shippingSpeed;

        public deliveryType shippingMethod;

        public string legalName;

        public string identityCode;
    }

    /// <summary>
    /// Declares no members, so a non-null instance serializes as an empty shoppingCartRequest
    /// element and a null one is left out.
    /// </summary>
    public class shoppingCartRequest
    {
    }

    public class shoppingCartResponse
    {

        public cartItemInfo cartItemInfo;
    }

    /// <summary>
    /// Cart data with a single cartItemInfo; the long amounts are written as 0 when unset.
    /// </summary>
    public class shoppintCartRequest
    {

        public long insuranceNumber;

        public long shippingAmount;

        public long taxAmount;

        public cartItemInfo cartItemInfo;
    }

    /// <summary>
    /// amount and initialAmount are longs and initialAmountNumber is an int, all written as 0 when
    /// unset; rrule and description are free text.
    /// </summary>
    public class subscriptionRequest
    {

        public string subscriptionId;

        public System.DateTime effectDate;

        public long amount;

        public int currency;

        public long initialAmount;

        public int initialAmountNumber;

        public string rrule;

        public string description;
    }

    /// <summary>
    /// cancelDate is a non-nullable DateTime, so a reply without a cancelDate element leaves
    /// 0001-01-01T00:00:00 here; test it against DateTime.MinValue rather than null.
    /// </summary>
    public class subscriptionResponse
    {

        public string subscriptionId;

        public System.DateTime effectDate;

        public System.DateTime cancelDate;

        public long initialAmount;

        public string rrule;

        public string description;

        public int initialAmountNumber;

        public int pastPaymentNumber;

        public int totalPaymentNumber;

        public long amount;

        public int currency;
    }

    public class techRequest
    {

        public string browserUserAgent;

        public string browserAccept;
    }

    /// <summary>
    /// Carries 3-D Secure values back in one request; mode is taken from the imported Enums
    /// namespace, and the string fields are omitted when null.
    /// </summary>
    public class threeDSRequest
    {

        public threeDSMode mode;

        public string requestId;

        public string pares;

        public string brand;

        public string enrolled;

        public string status;

        public string eci;

        public string xid;

        public string cavv;

        public string algorithm;
    }

    public class threeDSResponse
    {

        public authenticationRequestData authenticationRequestData;

        public authenticationResultData authenticationResultData;
    }

    /// <summary>
    /// Declares no members, so it only records that the element was present.
    /// </summary>
    public class tokenResponse
    {
    }

    public class transactionItem
    {

        public string transactionUuid;

        public string transactionStatusLabel;

        public long amount;

        public int currency;

        public System.DateTime expectedCaptureDate;
    }

    public class updatePayment
    {

        public commonRequest commonRequest;

        public queryRequest queryRequest;

        public paymentRequest paymentRequest;
    }

    public class updatePaymentResponse
    {

        public updatePaymentResult updatePaymentResult;
    }

    public class updatePaymentResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public threeDSResponse threeDSResponse;

        public extraResponse extraResponse;

        public subscriptionResponse subscriptionResponse;

        public fraudManagementResponse fraudManagementResponse;
    }

    public class updateSubscription
    {

        public commonRequest commonRequest;

        public queryRequest queryRequest;

        public subscriptionRequest subscriptionRequest;
    }

    public class updateSubscriptionResponse
    {

        public updateSubscriptionResult updateSubscriptionResult;
    }

    public class updateSubscriptionResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public threeDSResponse threeDSResponse;

        public extraResponse extraResponse;

        public subscriptionResponse subscriptionResponse;

        public fraudManagementResponse fraudManagementResponse;
    }

    /// <summary>
    /// Combines queryRequest with new cardRequest and customerRequest sections, along with
    /// commonRequest.
    /// </summary>
    public class updateToken
    {

        public commonRequest commonRequest;

        public queryRequest queryRequest;

        public cardRequest cardRequest;

        public customerRequest customerRequest;
    }

    public class updateTokenResponse
    {

        public updateTokenResult updateTokenResult;
    }

    public class updateTokenResult
    {

        public commonResponse commonResponse;

        public paymentResponse paymentResponse;

        public orderResponse orderResponse;

        public cardResponse cardResponse;

        public authorizationResponse authorizationResponse;

        public captureResponse captureResponse;

        public customerResponse customerResponse;

        public markResponse markResponse;

        public threeDSResponse threeDSResponse;

        public extraResponse extraResponse;

        public subscriptionResponse subscriptionResponse;

        public fraudManagementResponse fraudManagementResponse;
    }

    public class validatePayment
    {

        public commonRequest commonRequest;

        public queryRequest queryRequest;
    }

    public class validatePaymentResponse
    {

        public validatePaymentResult validatePaymentResult;
    }

    public class validatePaymentResult
    {

        public commonResponse commonResponse;
    }

    /// <summary>
    /// Sends payment, card and browser data; the matching result returns commonResponse plus a
    /// threeDSResponse holding authenticationRequestData and authenticationResultData.
    /// </summary>
    public class verifyThreeDSEnrollment
    {

        public commonRequest commonRequest;

        public paymentRequest paymentRequest;

        public cardRequest cardRequest;

        public techRequest techRequest;
    }

    public class verifyThreeDSEnrollmentResponse
    {

        public verifyThreeDSEnrollmentResult verifyThreeDSEnrollmentResult;
    }

    public class verifyThreeDSEnrollmentResult
    {

        public commonResponse commonResponse;

        public threeDSResponse threeDSResponse;
    }

    public class wsResponse
    {

        public string requestId;
    }
}
