/*
 * Model holding a single order identifier in a lowercase-named property.
 */
namespace ObroLor.Integration.PayZen.Models.API
{
    public class GetOrder
    {
        public string orderId { get; set; }
    }
}
