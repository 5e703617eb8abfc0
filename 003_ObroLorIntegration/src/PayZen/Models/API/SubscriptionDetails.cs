/*
 * Model with an untyped subscription id and a type string.
 */
namespace ObroLor.Integration.PayZen.Models.API
{
    public class SubscriptionDetails
    {
        public object subscriptionId { get; set; }
        public string _type { get; set; }
    }
}
