/*
 * Mirrors the field names of an OAuth 2.0 token response, with expires_in as an integer.
 */
namespace ObroLor.Integration.BancoBrasil.Models
{
    public class Token
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
    }
}
