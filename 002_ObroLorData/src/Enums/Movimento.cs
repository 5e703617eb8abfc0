/*
 * D is 0 and C is 1, so default(Movimento) is D.
 */
namespace ObroLor.Data.Enums
{
    public enum Movimento
    {
        D,
        C,
    }
}
