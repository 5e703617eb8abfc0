/*
 * Product offered under a credit type, with its code, description, quantity bounds, unit value and
 * quota flag.
 */
namespace ObroLor.Integration.Prodata.Models
{
    public class Products
    {
        public int Code { get; set; }
        public string Description { get; set; }
        public int MaximumQuantity { get; set; }
        public int MinimumQuantity { get; set; }
        public int UnitValue { get; set; }
        public bool IsQuotaProduct { get; set; }
    }
}
