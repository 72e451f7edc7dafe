/*
 * Accumulates kills and dollars per enemy name and turns them into a size-limited snapshot. The
 * snapshot is encoded as newline-separated text with pipe-separated rows for the room property.
 * Decode accepts only text whose header matches the expected scene and level and whose row sums
 * equal the totals. It is the counterpart of Encode, and row names must already be in the form
 * Clean produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nightmare.REPO.Localization;

namespace Nightmare.REPO.Bounty;

internal sealed class BountyRow { internal string Name = ""; internal long Kills, Dollars; }

/// <summary>Pure aggregation and snapshot construction. It performs no Unity, Photon, or payment access, and callers must provide synchronization.</summary>
internal sealed class BountyLedger
{
    internal long Kills { get; private set; }
    internal long Dollars { get; private set; }
    internal readonly List<BountyRow> Rows = new();
    internal void Clear() { Kills = Dollars = 0; Rows.Clear(); }
    internal void Add(string name, int dollars)
    {
        // Checked additions below throw OverflowException rather than wrap, leaving the totals
        // untouched only if the first check fails.
        if (dollars is < 0 or > 1_000_000) throw new ArgumentException(Localizer.Translate("Ungültige Prämie."));
        name = Clean(name);
        var r = Rows.FirstOrDefault(row => row.Name == name);
        // Once 32 distinct names exist, new names fold into one overflow row, so the list holds at
        // most 33 rows.
        if (r == null && Rows.Count >= 32) { name = "Weitere Gegnertypen"; r = Rows.FirstOrDefault(row => row.Name == name); }
        if (r == null) { r = new BountyRow { Name = name }; Rows.Add(r); }
        r.Kills = checked(r.Kills + 1); r.Dollars = checked(r.Dollars + dollars);
        Kills = checked(Kills + 1); Dollars = checked(Dollars + dollars);
        // The touched row moves to the front, so Rows stays ordered from most recently killed, and
        // Snapshot's Take(5) picks the latest five types.
        Rows.Remove(r); Rows.Insert(0, r);
    }
    internal static string Clean(string value)
    {
        var sb = new System.Text.StringBuilder();
        foreach (var c in value)
        {
            // Control characters and the '|' field separator used by Encode are dropped, along
            // with angle brackets.
            if (char.IsControl(c) || c is '<' or '>' or '|') continue;
            // The cap of 48 applies before trimming, so the result can be shorter than 48.
            sb.Append(c); if (sb.Length == 48) break;
        }
        var text = sb.ToString().Trim();
        return text.Length == 0 ? "Unbekannt" : text;
    }
    internal BountySnapshot Snapshot(string scene, int level, int state, double rate)
    {
        // Additional enemy types are grouped without losing the overall totals.
        var list = Rows.Take(5).Select(r => new BountyRow { Name = r.Name, Kills = r.Kills, Dollars = r.Dollars }).ToList();
        // The rest row appears only when kills remain outside the first five. Row sums then equal
        // the totals, which Decode requires.
        long rk = Kills - list.Sum(r => r.Kills), rd = Dollars - list.Sum(r => r.Dollars);
        if (rk > 0) list.Add(new BountyRow { Name = "Weitere Gegner", Kills = rk, Dollars = rd });
        // The rate becomes basis points, so 0.5 is stored as 5000 and Text shows it as 50 %.
        return new(scene, level, state, Kills, Dollars, (int)Math.Round(rate * 10000), list);
    }
}

/// <summary>Immutable host-authored display. Every client may read the host's latest tagged snapshot; guests never write it.</summary>
internal sealed class BountySnapshot
{
    /// <summary>
    /// Room property key under which the master client publishes Encode output.
    /// </summary>
    internal const string Property = "nm.bounty.hud.v1";
    internal readonly string Scene;
    internal readonly int Level, State, BasisPoints;
    internal readonly long Kills, Dollars;
    internal readonly List<BountyRow> Rows;
    internal BountySnapshot(string scene, int level, int state, long kills, long dollars, int basisPoints, List<BountyRow> rows)
    { Scene = scene; Level = level; State = state; Kills = kills; Dollars = dollars; BasisPoints = basisPoints; Rows = rows; }
    internal string Header => State switch
    { 1 => Localizer.Translate("Bounty Hunt läuft"), 2 => Localizer.Translate("Bounty Hunt · Limit erreicht"), 3 => Localizer.Translate("Bounty Hunt · deaktiviert"),
      4 => Localizer.Translate("Bounty Hunt · Auszahlung angehalten"), 5 => Localizer.Translate("Bounty Hunt · Mod-Konflikt"), _ => Localizer.Translate("Bounty Hunt · wartet auf Extraktionen") };
    internal string Text(int maxRows)
    {
        var sb = new System.Text.StringBuilder(Header).Append('\n').Append(Kills.ToString("N0")).Append(Localizer.Translate(" erlegt  ·  $")).Append(Dollars.ToString("N0")).Append(Localizer.Translate(" verdient"));
        // Basis points are divided by 100 with up to two decimals. For example, 3333 prints as
        // 33.33.
        sb.Append(Localizer.Translate("\nNächster Kill: ")).Append((BasisPoints / 100.0).ToString("0.##")).Append(Localizer.Translate(" % Prämie"));
        long shownKills = 0, shownDollars = 0;
        foreach (var row in Rows.Take(maxRows))
        { var name = row.Name is "Weitere Gegner" or "Weitere Gegnertypen" or "Unbekannt" ? Localizer.Translate(row.Name) : row.Name; var shown = name.Length > 24 ? name[..23] + "…" : name; sb.Append('\n').Append(shown).Append(" ×").Append(row.Kills.ToString("N0")).Append("  ·  +$").Append(row.Dollars.ToString("N0")); shownKills += row.Kills; shownDollars += row.Dollars; }
        // Kills and dollars in rows beyond maxRows are summed into one closing line.
        if (Kills > shownKills) sb.Append(Localizer.Translate("\nWeitere: ")).Append((Kills - shownKills).ToString("N0")).Append("  ·  +$").Append((Dollars - shownDollars).ToString("N0"));
        return sb.ToString();
    }
    internal string Encode()
    {
        // Layout: version 1, scene, level, state, kills, dollars, basis points, then one line per
        // row as name|kills|dollars.
        var values = new System.Text.StringBuilder("1\n").Append(Scene).Append('\n').Append(Level).Append('\n').Append(State).Append('\n').Append(Kills).Append('\n').Append(Dollars).Append('\n').Append(BasisPoints);
        foreach (var row in Rows) values.Append('\n').Append(row.Name).Append('|').Append(row.Kills).Append('|').Append(row.Dollars);
        return values.ToString();
    }
    internal static BountySnapshot? Decode(string? value, string scene, int level)
    {
        if (value == null || value.Length > 1600) return null;
        // Seven header fields plus at most six rows allow 7 to 13 lines. Any mismatch of version,
        // scene or level, or an out-of-range state or basis point, rejects the whole value.
        var p = value.Split('\n'); if (p.Length < 7 || p.Length > 13 || p[0] != "1" || p[1] != scene || !Number(p[2], out var pLevel) || pLevel != level || !Number(p[3], out var state) || state > 5 || !Number(p[4], out var kills) || !Number(p[5], out var dollars) || !Number(p[6], out var bp) || bp > 10000) return null;
        var rows = new List<BountyRow>(); long rowKills = 0, rowDollars = 0;
        foreach (var item in p.Skip(7))
        { var f = item.Split('|'); if (f.Length != 3 || f[0].Length == 0 || f[0] != BountyLedger.Clean(f[0]) || !Number(f[1], out var k) || k == 0 || !Number(f[2], out var d)) return null; rowKills += k; rowDollars += d; rows.Add(new BountyRow { Name = f[0], Kills = k, Dollars = d }); }
        return rowKills == kills && rowDollars == dollars ? new BountySnapshot(scene, level, (int)state, kills, dollars, (int)bp, rows) : null;
    }
    /// <summary>
    /// NumberStyles.None rejects signs, spaces and separators. Values must lie between 0 and one
    /// trillion.
    /// </summary>
    private static bool Number(string s, out long n) => long.TryParse(s, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out n) && n >= 0 && n <= 1_000_000_000_000;
}
