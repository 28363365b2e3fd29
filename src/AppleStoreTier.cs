/// <summary>
/// Apple price tiers; ProductDetails.ConvertTierToPrice maps each to its price.
/// </summary>
public enum AppleStoreTier {
    TIER1,
    TIER2,
    TIER3,
    TIER4,
    TIER5,
    TIER6,
    TIER7,
    TIER8,
    TIER9,
    TIER10
}
