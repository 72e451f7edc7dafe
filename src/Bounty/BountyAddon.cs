using System;
using Nightmare.REPO.Core;
using Nightmare.REPO.Localization;

namespace Nightmare.REPO.Bounty;

/// <summary>
/// The add-on's start: the game calls Kill on an enemy's death and Frame every frame. It owns the
/// ledger, the room mirror and the HUD, and touches no game state itself; the game credits the
/// hauls that Kill returns.
/// </summary>
internal sealed class BountyAddon : IDisposable
{
    internal readonly AddonDefinition Definition = Localizer.Describe(new AddonDefinition(), "NM-Bounty", "Jagd nach der letzten Extraktion: Belohnung aus dem Orb-Wertebereich.");
    // The settings the translation table names, with their defaults; there is no settings screen.
    internal bool Enabled = true, Overlay = true;
    internal double OrbMultiplier = 1;
    internal int Threshold1 = 10_000, Threshold2 = 20_000, EnemyRows = 5;
    internal float Size = 1f, TopMargin = 20f;
    /// <summary>Set by the game when the hunt after the final extraction begins; a new level ends it.</summary>
    internal bool Hunting;
    /// <summary>Dollars below the next $1,000 haul. They are kept across levels, as the save keeps them.</summary>
    internal int Remainder { get; private set; }
    internal readonly BountyLedger Ledger = new();
    private readonly BountyDisplayLink link = new();
    private readonly BountyHud hud = new();
    private string? scene;
    private int level;

    /// <summary>
    /// Returns the whole $1,000 hauls for the game to credit, 0 outside the hunt. Input the math
    /// refuses throws before the ledger or the remainder change.
    /// </summary>
    internal int Kill(string enemy, double orbMinimum, double orbMaximum, double roll)
    {
        if (!Enabled || !Hunting) return 0;
        var dollars = BountyMath.Dollars(orbMinimum, orbMaximum, roll, OrbMultiplier);
        // The ledger's dollars before this kill decide the rate.
        var reward = BountyMath.Reward(dollars, Ledger.Dollars, Threshold1, Threshold2);
        Ledger.Add(enemy, reward);
        var (haul, remainder) = BountyMath.Split(reward, Remainder);
        Remainder = remainder;
        return haul;
    }

    internal void Frame(string scene, int level, bool host, bool inLevel)
    {
        // A new scene or level starts an empty tally and waits for its final extraction.
        if (scene != this.scene || level != this.level) { this.scene = scene; this.level = level; Ledger.Clear(); Hunting = false; }
        var rate = BountyMath.Rate(Ledger.Dollars, Threshold1, Threshold2);
        var state = !Enabled ? 3 : !Hunting ? 0 : rate == 0 ? 2 : 1;
        hud.Show(link.Exchange(Ledger.Snapshot(scene, level, state, rate), host, inLevel), Overlay, Size, TopMargin, EnemyRows);
    }

    public void Dispose() { link.Dispose(); hud.Dispose(); }
}
