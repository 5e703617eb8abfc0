/*
 * Enumerates mobile operators, each bound to a fixed integer code.
 */
namespace ObroLor.Api.Controllers
{
    public enum Operadora
    {
        Vivo = 553097,
        Claro = 553016,
        Tim = 553102,
        Oi = 553070,
        Nextel = 553066
    }
}
