/*
 * Cancel-order payload for ProdataApi.CancelRechargeOrder; HmNsu is fixed at construction.
 */
namespace ObroLor.Integration.Prodata.Models
{
    public class RequestCancelRechargeOrder
    {
        public int HmNsu { get; private set; }
        public RequestCancelRechargeOrder(int hmNsu)
        {
            this.HmNsu = hmNsu;
        }
    }
}
