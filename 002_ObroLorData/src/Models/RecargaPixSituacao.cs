/*
 * Payment states of a PIX charge, stored as integer values.
 */
namespace ObroLor.Data.Models
{
    public enum RecargaPixSituacao
    {
        NaoPago = 0,
        Pago = 1,
        AguardandoPagamento = 2,
    }
}
