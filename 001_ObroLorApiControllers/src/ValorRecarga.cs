/*
 * Plain data holder pairing an integer code, a description and a decimal price.
 */
namespace ObroLor.Api.Controllers
{
    public class ValorRecarga
    {
        public int Codigo { get; set; }

        public string Descricao { get; set; }

        public decimal Preco { get; set; }
    }
}
