/*
 * Shipping model whose address, contact and delivery fields are all typed as object, with only
 * _type as a string.
 */
namespace ObroLor.Integration.PayZen.Models.API
{
    public class ShippingDetails
    {
        /// <summary>
        /// Because these are object rather than string, any value shape fits; a caller must check
        /// the runtime type before using one.
        /// </summary>
        public object address { get; set; }
        public object address2 { get; set; }
        public object category { get; set; }
        public object city { get; set; }
        public object country { get; set; }
        public object deliveryCompanyName { get; set; }
        public object district { get; set; }
        public object firstName { get; set; }
        public object identityCode { get; set; }
        public object lastName { get; set; }
        public object legalName { get; set; }
        public object phoneNumber { get; set; }
        public object shippingMethod { get; set; }
        public object shippingSpeed { get; set; }
        public object state { get; set; }
        public object streetNumber { get; set; }
        public object zipCode { get; set; }
        public string _type { get; set; }
    }
}
