/*
 * Checks BountyMath. The reward rate falls off linearly between a lower and an upper total, with
 * an upper of 0 meaning no falloff. Orb dollars are rolled, rounded and capped. Payouts are split
 * into whole hauls of 1,000 plus a carried remainder. Parallel runs are disabled for the whole
 * assembly because the tests share static language, culture and Photon state.
 */
using System;
using Nightmare.REPO.Bounty;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nightmare.REPO.Tests;

public sealed class MathTests
{
    [Fact]
    public void RewardFallsOffLinearlyBetweenThresholdsWithCapAndMinimum()
    {
        // Halfway between 10,000 and 20,000, the rate is 0.5.
        Assert.Equal(0.5, BountyMath.Rate(15_000, 10_000, 20_000));
        Assert.Equal(1, BountyMath.Rate(10_000, 10_000, 20_000));
        Assert.Equal(0, BountyMath.Rate(20_000, 10_000, 20_000));
        Assert.Equal(1, BountyMath.Rate(5_000_000, 10_000, 0));
        Assert.Equal(250, BountyMath.Reward(500, 15_000, 10_000, 20_000));
        // The rate is 1, but only the 200 left below the upper limit is paid.
        Assert.Equal(200, BountyMath.Reward(500, 19_800, 20_000, 20_000));
        // A tiny positive rate still pays the minimum of 1.
        Assert.Equal(1, BountyMath.Reward(1, 19_999, 10_000, 20_000));
        Assert.Equal(0, BountyMath.Reward(500, 20_000, 10_000, 20_000));
        Assert.Equal(0, BountyMath.Reward(0, 0, 10_000, 20_000));
        // With no upper limit, the full base is paid.
        Assert.Equal(1_000_000, BountyMath.Reward(1_000_000, 9_999_999, 10_000, 0));
    }

    [Fact]
    public void LimitsAndBasisOutsideTheRulesAreRefused()
    {
        // An upper limit of 0 is valid with any lower limit. Otherwise the lower limit may not
        // exceed the upper, and 10,000,000 is out of range.
        Assert.True(BountyMath.ValidLimits(30_000, 0));
        Assert.True(BountyMath.ValidLimits(20_000, 20_000));
        Assert.False(BountyMath.ValidLimits(20_001, 20_000));
        Assert.False(BountyMath.ValidLimits(-1, 0));
        Assert.False(BountyMath.ValidLimits(0, 10_000_001));
        Assert.Throws<ArgumentException>(() => BountyMath.Rate(-1, 0, 0));
        Assert.Throws<ArgumentException>(() => BountyMath.Rate(0, 2, 1));
        Assert.Throws<ArgumentException>(() => BountyMath.Reward(-1, 0, 0, 0));
        // Bases above 1,000,000 are refused.
        Assert.Throws<ArgumentException>(() => BountyMath.Reward(1_000_001, 0, 0, 0));
    }

    [Fact]
    public void OrbValueIsRolledRoundedToEvenHundredsMultipliedAndCapped()
    {
        // Rolling halfway from 200 to 300 gives 250, which rounds to the even hundred 200.
        Assert.Equal(200, BountyMath.Dollars(200, 300, 0.5, 1));
        // The rounding comes first, then the multiplier: 200 × 2 = 400.
        Assert.Equal(400, BountyMath.Dollars(200, 300, 0.5, 2));
        Assert.Equal(400, BountyMath.Dollars(300, 400, 0.5, 1));
        // 18,000,000 is capped at 1,000,000.
        Assert.Equal(1_000_000, BountyMath.Dollars(900_000, 900_000, 0, 20));
        foreach (var (min, max, roll, multiplier) in new[] { (double.NaN, 1d, 0d, 1d), (-1d, 1d, 0d, 1d), (5d, 1d, 0d, 1d), (0d, double.PositiveInfinity, 0d, 1d), (0d, 1d, 1.1d, 1d), (0d, 1d, double.NaN, 1d), (0d, 1d, 0d, -1d) })
            Assert.Throws<ArgumentException>(() => BountyMath.Dollars(min, max, roll, multiplier));
    }

    [Fact]
    public void HaulsAreWholeThousandsAndKeepEveryDollar()
    {
        // 2,700 plus the 500 carried is 3,200, which gives 3 hauls and 200 carried.
        Assert.Equal((3, 200), BountyMath.Split(2_700, 500));
        Assert.Equal((1_000, 999), BountyMath.Split(1_000_000, 999));
        Assert.Throws<ArgumentException>(() => BountyMath.Split(-1, 0));
        // A remainder of a whole 1,000 is refused.
        Assert.Throws<ArgumentException>(() => BountyMath.Split(0, 1_000));
    }
}
