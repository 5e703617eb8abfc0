/*
 * Authentication record with type, status and commerce indicator as strings, while id, value and
 * extension are separate model objects, plus a type string.
 */
namespace ObroLor.Integration.PayZen.Models.API
{
    public class Value
    {
        public string authenticationType { get; set; }
        public AuthenticationId authenticationId { get; set; }
        public AuthenticationValue authenticationValue { get; set; }
        public string status { get; set; }
        public string commerceIndicator { get; set; }
        public Extension extension { get; set; }
        public string _type { get; set; }
    }
}
