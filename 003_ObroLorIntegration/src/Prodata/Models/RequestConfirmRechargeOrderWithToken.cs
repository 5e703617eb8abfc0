/*
 * Payload type with no members; Newtonsoft serializes it as an empty JSON object.
 */
namespace ObroLor.Integration.Prodata.Models
{
    public class RequestConfirmRechargeOrderWithToken
    {
        public RequestConfirmRechargeOrderWithToken()
        {
        }
    }
}
