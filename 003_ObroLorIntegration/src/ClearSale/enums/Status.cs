/*
 * Explicit, gapped values 0, 9, 41 and 45; other integers cast to this type match no name.
 */
namespace ObroLor.Integration.ClearSale.enums
{
    public enum Status
    {
        Novo = 0,
        Aprovado = 9,
        Cancelado = 41,
        Reprovado = 45
    }
}
