/*
 * Two delivery speeds numbered implicitly from 0, so STANDARD is the default.
 */
namespace ObroLor.Integration.PayZen.Enums
{
    public enum deliverySpeed
    {
        STANDARD,
        EXPRESS
    }
}
