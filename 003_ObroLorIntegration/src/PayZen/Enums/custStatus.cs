/*
 * Customer status with two unnumbered members, so PRIVATE is 0 and COMPANY is 1.
 */
namespace ObroLor.Integration.PayZen.Enums
{
    public enum custStatus
    {
        PRIVATE,
        COMPANY
    }
}
