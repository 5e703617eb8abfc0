/*
 * One entry of the GetRecharges array; both descriptions stay empty rather than null when the JSON
 * omits them.
 */
namespace ObroLor.Integration.CuiabaCard.Models
{
    public class RechargeModel
    {
        public int PP_CODE { get; set; }
        public string PP_SHORTDESC { get; set; } = string.Empty;
        public string PP_LONGDESC { get; set; } = string.Empty;
        public decimal PP_PRICE { get; set; }
        public int DAYS { get; set; }
    }
}
