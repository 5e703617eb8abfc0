/*
 * NaoPago is 0, so a fresh or default value reads as NaoPago.
 */
namespace ObroLor.Data.Models
{
    public enum AtmTransacaoPixSituacao
    {
        NaoPago = 0,
        Pago = 1,
        AguardandoPagamento = 2
    }
}
