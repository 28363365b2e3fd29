/*
 * Checks library code outside the match. Skill formulas and store tier prices are tested by direct
 * calls. The Pay example scene is checked against an unpaid response. The loading manager is
 * checked together with the WaitForAll extension, which runs a 2 s wait and a 1 s wait and must
 * finish only after the slower one.
 */
using System.Collections;
using System.Linq;
using FENTEDOR.Extensions;
using Stubs;
using UnityEngine;
using Xunit;

public class LibraryTests
{
    [Fact]
    public void SkillMathAndTierPrices()
    {
        // Each pair of fireball levels adds one affected keeper.
        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, new[] { 1, 2, 3, 4, 5 }.Select(new Fireball().CalcAffectedNumbers));
        Assert.Equal(3, new Freeze().CalcAffectedNumbers(5));
        Assert.Equal(5, new Freeze().CalcCoolDown(5));
        // An upgrade from level 3 costs 1500.
        Assert.Equal(1500, new Fireball().CalcUpgradeCost(3));
        Assert.Equal(0.015f, new KickSpeed().CalcKickSpeed(20), 5);
        Assert.Equal(2, new Life().CalcMaxLives(2));
        Assert.Equal(10, new Life().CalcCoolDown(3));
        // Life regeneration is off at level 1 and on at level 2.
        Assert.False(new Life().CheckRegen(1));
        Assert.True(new Life().CheckRegen(2));
        // Apple tier 1 maps to 0.99 and tier 10 to 9.99.
        Assert.Equal("0.99", new ProductDetails { applePriceTier = AppleStoreTier.TIER1 }.ConvertTierToPrice());
        Assert.Equal("9.99", new ProductDetails { applePriceTier = AppleStoreTier.TIER10 }.ConvertTierToPrice());
    }

    [Fact]
    public void PayExampleShowsTheUnpaidResult()
    {
        Play.Start();
        Host.LoadScene("Pay");
        Host.Type("Product:", "gem100");
        Host.Press("Call Pay");
        Host.Run(0.1f);

        // The product is never paid here, so the logged response is the cancel result.
        Assert.True(Play.Logged("Cancelled Response: {\"error_code\":1383010"));
    }

    [Fact]
    public void LoadingIsReadyAndWaitForAllWaitsForTheSlowest()
    {
        Play.Start();
        var loading = Play.Find("Loading Manager").GetComponent<Loading_Manager>();
        bool done = false;
        loading.StartCoroutine(WaitForBoth(loading, () => done = true));

        Assert.True(loading.Loading());
        // At 1.5 s only the 1 s wait is over; by 2.1 s the 2 s wait has ended too.
        Host.Run(1.5f);
        Assert.False(done);
        Host.Run(0.6f);
        Assert.True(done);
    }

    static IEnumerator WaitForBoth(MonoBehaviour owner, System.Action done)
    {
        yield return Extensions.WaitForAll(owner.StartCoroutine(Wait(2f)), owner.StartCoroutine(Wait(1f)));
        done();
    }

    static IEnumerator Wait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }
}
