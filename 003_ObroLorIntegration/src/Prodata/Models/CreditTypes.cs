/*
 * Credit type entry with a numeric code, a description and its available products.
 */
namespace ObroLor.Integration.Prodata.Models
{
    public class CreditTypes
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public Products[] Products { get; set; }
    }
}
