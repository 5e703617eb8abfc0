/*
 * Implicit values run 0 to 3 in declaration order; reordering the members changes their numeric
 * values.
 */
namespace ObroLor.Data.Models
{
    public enum RecargaSituacao
    {
        Aguardando,

        Pago,

        Recusado,

        Processando
    }
}
