/*
 * Model for one risk check: its name, its result and a type string.
 */
namespace ObroLor.Integration.PayZen.Models.API
{
    public class RiskControl
    {
        public string name { get; set; }
        public string result { get; set; }
        public string _type { get; set; }
    }
}
