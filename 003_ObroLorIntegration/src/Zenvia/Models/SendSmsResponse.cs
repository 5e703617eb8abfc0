/*
 * Status and detail codes with descriptions, kept as strings so values like "00" keep their
 * leading zeros.
 */
namespace ObroLor.Integration.Zenvia.Models
{
    public class SendSmsResponse
    {
        public string statusCode { get; set; }
        public string statusDescription { get; set; }
        public string detailCode { get; set; }
        public string detailDescription { get; set; }
    }
}
