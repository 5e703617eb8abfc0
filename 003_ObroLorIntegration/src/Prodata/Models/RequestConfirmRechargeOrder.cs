/*
 * Confirm-order payload for ProdataApi.ConfirmRechargeOrder; HmNsu is fixed at construction.
 */
namespace ObroLor.Integration.Prodata.Models
{
    public class RequestConfirmRechargeOrder
    {
        public int HmNsu { get; private set; }

        public RequestConfirmRechargeOrder(int hmNsu)
        {
            this.HmNsu = hmNsu;
        }
    }
}
