/*
 * Seven processing states numbered implicitly 0 to 6, with P_TO_SEND as the default value.
 */
namespace ObroLor.Integration.PayZen.Enums
{
    public enum vadRiskAnalysisProcessingStatus
    {
        P_TO_SEND,
        P_SEND_KO,
        P_PENDING_AT_ANALYZER,
        P_SEND_OK,
        P_MANUAL,
        P_SKIPPED,
        P_SEND_EXPIRED
    }
}
