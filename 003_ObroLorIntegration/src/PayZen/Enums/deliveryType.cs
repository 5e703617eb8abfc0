/*
 * Five delivery types numbered 0 to 4 in declared order; reordering them changes their values.
 */
namespace ObroLor.Integration.PayZen.Enums
{
    public enum deliveryType
    {
        RECLAIM_IN_SHOP,
        RELAY_POINT,
        RECLAIM_IN_STATION,
        PACKAGE_DELIVERY_COMPANY,
        ETICKET
    }
}
