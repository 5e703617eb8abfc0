/*
 * Numbers start at 1, so default(PosMovTipo), which is 0, matches no named member.
 */
namespace ObroLor.Data.Enums
{
    public enum PosMovTipo
    {
        Comissao = 1,
        VendaEmDinheiro = 2,
        BoletoPago = 3,
    }
}
