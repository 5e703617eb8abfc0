/*
 * Model holding a single transaction uuid in a lowercase-named property.
 */
namespace ObroLor.Integration.PayZen.Models.API
{
    public class GetTransaction
    {
        public string uuid { get; set; }
    }
}
