/*
 * Describes one purchasable gem pack: its display text, price and currency, the product id matched
 * against platform purchases, and how many gems a purchase grants.
 */
using UnityEngine;

[System.Serializable]
public class ProductDetails
{
    public string title;
    public string description;
    public string price;
    public AppleStoreTier applePriceTier;
    public string currency;
    public Sprite image; //Not used at the time
    public string product_url;
    public string productId;
    public int gem_value;

    public string ConvertTierToPrice()
    {
        // Maps the Apple price tier to a price string: TIER1 gives "0.99", each later tier adds
        // one, and TIER10 gives "9.99"; any other value gives no price text.
        switch (applePriceTier)
        {
            case AppleStoreTier.TIER1: return "0.99";
            case AppleStoreTier.TIER2: return "1.99";
            case AppleStoreTier.TIER3: return "2.99";
            case AppleStoreTier.TIER4: return "3.99";
            case AppleStoreTier.TIER5: return "4.99";
            case AppleStoreTier.TIER6: return "5.99";
            case AppleStoreTier.TIER7: return "6.99";
            case AppleStoreTier.TIER8: return "7.99";
            case AppleStoreTier.TIER9: return "8.99";
            case AppleStoreTier.TIER10: return "9.99";
            default: return string.Empty;
        }
    }
}
