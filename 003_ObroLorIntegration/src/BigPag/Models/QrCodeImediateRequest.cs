/*
 * Plain data classes for the payloads that create an immediate QR code charge and that report a
 * payment, along with nested result, error, payer and bank records. They hold no logic. A JSON
 * serializer fills or reads them through their public properties, so each property name is the
 * JSON key it stands for. QrCodeImediateResquest carries the creation input,
 * QrCodeImediateResponse returns the charge with a Responseresult, and QrCodePaidResponse nests
 * Data, Payer and Bank.
 */
using Newtonsoft.Json;

namespace ObroLor.Integration.BigPag.Models
{
    public class QrCodePaidRequest
    {
        public string txid { get; set; }
        public string integration_id { get; set; }
        public string device_serial_number { get; set; }
        public bool api { get; set; }
        public string webhookurl { get; set; }
    }
    /// <summary>
    /// Numeric fields such as expiration and original_value stay 0 when the JSON omits them, and
    /// created_at stays DateTime.MinValue, so a zero cannot be told apart from an absent value.
    /// </summary>
    public class QrCodeImediateResponse
    {
        public string txid { get; set; }
        public string integration_id { get; set; }
        public int expiration { get; set; }
        public decimal original_value { get; set; }
        public Additional_Info[] additional_info { get; set; }
        public string emv_payload { get; set; }
        public string image_base64 { get; set; }
        public System.DateTime created_at { get; set; }
        public Responseresult responseResult { get; set; }
    }

    /// <summary>
    /// Gathers every result field a reply may carry, including parallel pairs such as message and
    /// mensagem or code and codigo. Any of them may be null when the reply leaves it out, so
    /// readers may need to check more than one.
    /// </summary>
    public class Responseresult
    {
        public string key { get; set; }
        public string title { get; set; }
        public int status { get; set; }
        public Errors errors { get; set; }
        public string message { get; set; }
        public bool success { get; set; }
        public int id { get; set; }
        public string content { get; set; }
        public string code { get; set; }
        public string description { get; set; }
        public string codigo { get; set; }
        public string mensagem { get; set; }
        public Motivo_Recusa[] motivo_recusa { get; set; }
        public int provider { get; set; }
        public Error error { get; set; }
        public string myPointCode { get; set; }
        public string myPointName { get; set; }
        public int originType { get; set; }

    }

    public class Error
    {
        public string errorCode { get; set; }
        public string mensagem { get; set; }
        public string message { get; set; }
    }

    public class Motivo_Recusa
    {
        public string codigo { get; set; }
        public string nome { get; set; }
    }

    public class Additional_Info
    {
        public string key { get; set; }
        public string value { get; set; }
    }
    /// <summary>
    /// Unlike the response types, its property names are camelCase, so with default serializer
    /// settings the keys go out spelled exactly as written here, for example deviceSerialNumber.
    /// </summary>
    public class QrCodeImediateResquest
    {
        public int expiration { get; set; }
        public string deviceSerialNumber { get; set; }
        public decimal value { get; set; }
        public string message { get; set; }
        public string webhookUrl { get; set; }
        public string myPointCode { get; set; }
        public string myPointName { get; set; }
        public int originType { get; set; }
    }

    public class QrCodePaidResponse
    {
        public Data data { get; set; }
        public string integration_id { get; set; }
        public string device_serial_number { get; set; }
    }

    public class Data
    {
        public string id { get; set; }
        public string status { get; set; }
        public string status_description { get; set; }
        public string integration_id { get; set; }
        /// <summary>
        /// The amount is a decimal rather than a double, so a value like 10.10 keeps its exact
        /// cents.
        /// </summary>
        public decimal value { get; set; }
        public string end2end_id { get; set; }
        public string txid { get; set; }
        public string pix_key { get; set; }
        public Payer payer { get; set; }

    }

    /// <summary>
    /// Document, account and agency are strings, so any leading zeros in them are kept.
    /// </summary>
    public class Payer
    {
        public string name { get; set; }
        public string document { get; set; }
        public string account_type { get; set; }
        public string account { get; set; }
        public string account_digit { get; set; }
        public string agency { get; set; }
        public Bank bank { get; set; }
    }

    public class Bank
    {
        public string name { get; set; }
        public string code { get; set; }
        public string ispb { get; set; }
    }

}
