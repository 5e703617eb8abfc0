/*
 * Two values with implicit numbers: Nenhum is 0 and also the default, Boleto is 1.
 */
namespace ObroLor.Data.Enums
{
    public enum FormaPagamento
    {
        Nenhum,
        Boleto,
    }
}
