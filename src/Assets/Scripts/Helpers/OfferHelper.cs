// An offer's startDate/endDate of 0 means it has no such bound.
public static class OfferHelper
{
    public static bool IsValidOffer(OfferBaseObj offer, long currentUnixTimestamp)
    {
        // The start is inclusive and the end exclusive: at endDate the offer is no longer valid.
        return (offer.startDate <= 0 || offer.startDate <= currentUnixTimestamp)
            && (offer.endDate <= 0 || currentUnixTimestamp < offer.endDate);
    }

    public static bool HasExpiry(OfferBaseObj offer, long currentUnixTimestamp)
    {
        // Only an offer with an end that hasn't passed yet has an expiry.
        return offer.endDate > 0 && currentUnixTimestamp < offer.endDate;
    }
}
