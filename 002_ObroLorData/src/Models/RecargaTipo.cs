/*
 * Implicit values run 0 to 2 in declaration order; reordering the members changes their numeric
 * values.
 */
namespace ObroLor.Data.Models
{
    public enum RecargaTipo
    {
        CartaoCredito,

        Boleto,

        Transferencia
    }
}
