/*
 * Data-only reply shape for a card check. It holds a ValorMin–ValorMax pair, an optional
 * IdParceiro, operator details and whether a token is required.
 */
namespace ObroLor.Api.Controllers
{
    public class ValidarCartaoResponse
    {
        public string CartaoTransporte { get; set; }
        public int Tipo { get; set; }
        public decimal ValorMin { get; set; }
        public decimal ValorMax { get; set; }
        public int? IdParceiro { get; set; }
        public string NmOperador { get; set; }
        public string SenhaOperador { get; set; }
        public bool RequerToken { get; set; }
    }
}
