/*
 * Cart model whose amounts and item info are untyped objects, plus a type string; cast before use.
 */
namespace ObroLor.Integration.PayZen.Models.API
{
    public class ShoppingCart
    {
        public object insuranceAmount { get; set; }
        public object shippingAmount { get; set; }
        public object taxAmount { get; set; }
        public object cartItemInfo { get; set; }
        public string _type { get; set; }
    }
}
