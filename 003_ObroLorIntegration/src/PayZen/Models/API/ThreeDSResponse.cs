/*
 * Wraps 3-D Secure authentication result data together with a type string.
 */
namespace ObroLor.Integration.PayZen.Models.API
{
    public class ThreeDSResponse
    {
        public AuthenticationResultData authenticationResultData { get; set; }
        public string _type { get; set; }
    }
}
