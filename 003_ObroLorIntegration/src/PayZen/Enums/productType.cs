/*
 * Sixteen product categories numbered implicitly 0 to 15 in declared order; inserting or
 * reordering members shifts every later value wherever the number rather than the name is kept.
 */
namespace ObroLor.Integration.PayZen.Enums
{
    public enum productType
    {
        FOOD_AND_GROCERY,
        AUTOMOTIVE,
        ENTERTAINMENT,
        HOME_AND_GARDEN,
        HOME_APPLIANCE,
        AUCTION_AND_GROUP_BUYING,
        FLOWERS_AND_GIFTS,
        COMPUTER_AND_SOFTWARE,
        HEALTH_AND_BEAUTY,
        SERVICE_FOR_INDIVIDUAL,
        SERVICE_FOR_BUSINESS,
        SPORTS,
        CLOTHING_AND_ACCESSORIES,
        TRAVEL,
        HOME_AUDIO_PHOTO_VIDEO,
        TELEPHONY
    }
}
