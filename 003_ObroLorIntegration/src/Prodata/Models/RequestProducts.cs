/*
 * Products-query payload that ProdataApi.RequestProducts wraps; the card number is fixed at
 * construction.
 */
namespace ObroLor.Integration.Prodata.Models
{
    public class RequestProducts
    {
        public string CardNumber { get; private set; }

        public RequestProducts(string cardNumber)
        {
            CardNumber = cardNumber;
        }
    }
}
