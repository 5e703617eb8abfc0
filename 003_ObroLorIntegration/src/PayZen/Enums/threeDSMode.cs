/*
 * Explicit values 0 to 4, so DISABLED is also the default value.
 */
namespace ObroLor.Integration.PayZen.Enums
{
    public enum threeDSMode
    {
        DISABLED = 0,
        ENABLED_CREATE = 1,
        ENABLED_FINALIZE = 2,
        MERCHANT_3DS = 3,
        MPI_V1_WITH_FALLBACK = 4
    }
}
