/*
 * Checks BountyLedger and BountySnapshot. The ledger tallies kills per cleaned enemy name, with
 * the most recently killed type first, and folds new types into one grouped row after 32 types. A
 * snapshot keeps five rows and groups the rest. It renders localized overlay text and round-trips
 * through a line-based encoding whose decoder refuses anything malformed or meant for another
 * scene or level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Nightmare.REPO.Bounty;
using Nightmare.REPO.Core;
using Xunit;

namespace Nightmare.REPO.Tests;

public sealed class LedgerTests
{
    /// <summary>
    /// Adds the kills in the given order. LinkHudTests also uses it.
    /// </summary>
    internal static BountyLedger Ledger(params (string Name, int Dollars)[] kills)
    {
        var ledger = new BountyLedger();
        foreach (var (name, dollars) in kills) ledger.Add(name, dollars);
        return ledger;
    }

    [Fact]
    public void KillsAreTalliedPerCleanedNameNewestFirst()
    {
        // " Sli<me>\n" loses its markup and whitespace and becomes "Slime". Spider comes first
        // because its second kill is the newest.
        var ledger = Ledger(("Spider", 100), (" Sli<me>\n", 0), ("Spider", 50));
        Assert.Equal(new[] { "Spider", "Slime" }, ledger.Rows.Select(r => r.Name));
        Assert.Equal((2L, 150L), (ledger.Rows[0].Kills, ledger.Rows[0].Dollars));
        Assert.Equal((3L, 150L), (ledger.Kills, ledger.Dollars));
        // A negative payout throws and does not count as a kill.
        Assert.Throws<ArgumentException>(() => ledger.Add("Spider", -1));
        Assert.Equal(3, ledger.Kills);
        ledger.Clear();
        Assert.Empty(ledger.Rows);
        Assert.Equal((0L, 0L), (ledger.Kills, ledger.Dollars));
    }

    [Fact]
    public void CleanDropsSeparatorsCutsAt48AndIsStable()
    {
        // Nothing is left once the separators and whitespace are gone, so the German placeholder
        // key is used. It is translated only when shown.
        Assert.Equal("Unbekannt", BountyLedger.Clean(" <|>\t "));
        Assert.Equal("a b", BountyLedger.Clean("a|\r\n b"));
        // This is 52 characters. The cut at 48 ends on the space, and trimming leaves 47.
        var cut = BountyLedger.Clean(new string('x', 47) + " tail");
        Assert.Equal(new string('x', 47), cut);
        Assert.Equal(cut, BountyLedger.Clean(cut));
    }

    [Fact]
    public void After32TypesNewNamesShareOneGroupedRow()
    {
        // 34 distinct names are added, then "Enemy 0" again. 32 types get their own rows, "Enemy
        // 32" and "Enemy 33" share the grouped row, and all 35 × $10 are kept.
        var ledger = Ledger(Enumerable.Range(0, 34).Select(i => ("Enemy " + i, 10)).Append(("Enemy 0", 10)).ToArray());
        Assert.Equal(33, ledger.Rows.Count);
        Assert.Equal(new[] { "Enemy 0", "Weitere Gegnertypen" }, ledger.Rows.Take(2).Select(r => r.Name));
        Assert.Equal(2, ledger.Rows[1].Kills);
        Assert.Equal(350, ledger.Rows.Sum(r => r.Dollars));
    }

    [Fact]
    public void SnapshotKeepsFiveTypesAndGroupsTheRestIntoTheTotals()
    {
        // Payouts run from $0 to $600. E1 and E0 fall into the grouped row ($100 + $0). The total
        // is $2,100, and a rate of 0.5 is stored as 5,000 basis points.
        var snapshot = Ledger(Enumerable.Range(0, 7).Select(i => ("E" + i, 100 * i)).ToArray()).Snapshot("Level", 3, 1, 0.5);
        Assert.Equal(new[] { "E6", "E5", "E4", "E3", "E2", "Weitere Gegner" }, snapshot.Rows.Select(r => r.Name));
        Assert.Equal((2L, 100L), (snapshot.Rows[5].Kills, snapshot.Rows[5].Dollars));
        Assert.Equal((7L, 2_100L, 5_000), (snapshot.Kills, snapshot.Dollars, snapshot.BasisPoints));
        // Basis points are hundredths of a percent, so 0.0005 becomes 5.
        Assert.Equal(5, Ledger(("A", 1)).Snapshot("Level", 3, 1, 0.0005).BasisPoints);
        Assert.Single(Ledger(("A", 1)).Snapshot("Level", 3, 1, 1).Rows);
    }

    [Fact]
    public void OverlayTextFollowsStateLanguageAndCulture()
    {
        // The empty name is shown as Unknown or Unbekannt. The rate 0.855 is rendered as 85.5 % or
        // 85,5 % depending on the culture.
        var snapshot = Ledger(("Spider", 1_500), ("", 0), ("Ghost", 9_000)).Snapshot("Level", 1, 1, 0.855);
        CoreApi.Language = "de"; CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Text(2) shows two rows and sums the rest into a "Weitere" line.
        Assert.Equal("Bounty Hunt läuft\n3 erlegt  ·  $10.500 verdient\nNächster Kill: 85,5 % Prämie\nGhost ×1  ·  +$9.000\nUnbekannt ×1  ·  +$0\nWeitere: 1  ·  +$1.500", snapshot.Text(2));
        CoreApi.Language = "en"; CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Assert.Equal("Bounty Hunt active\n3 defeated  ·  $10,500 earned\nNext kill: 85.5 % reward\nGhost ×1  ·  +$9,000\nUnknown ×1  ·  +$0\nSpider ×1  ·  +$1,500", snapshot.Text(5));
        // States 0 to 5 each have a header. The unknown state 9 falls back to the waiting header.
        var headers = new[] { 0, 1, 2, 3, 4, 5, 9 }.Select(state => new BountySnapshot("L", 1, state, 0, 0, 0, new List<BountyRow>()).Header);
        Assert.Equal(new[] { "Bounty Hunt · waiting for extractions", "Bounty Hunt active", "Bounty Hunt · limit reached", "Bounty Hunt · disabled", "Bounty Hunt · payout stopped", "Bounty Hunt · mod conflict", "Bounty Hunt · waiting for extractions" }, headers);
        var longName = new BountySnapshot("L", 1, 1, 1, 0, 0, new List<BountyRow> { new() { Name = new string('n', 25), Kills = 1 } });
        // Names longer than the display width are cut to 23 characters plus an ellipsis.
        Assert.EndsWith("\n" + new string('n', 23) + "… ×1  ·  +$0", longName.Text(5));
    }

    [Fact]
    public void EncodeDecodesToTheSameSnapshotAndMalformedValuesAreRefused()
    {
        var snapshot = Ledger(Enumerable.Range(0, 7).Select(i => ("E" + i, 100 * i)).ToArray()).Snapshot("Level", 3, 2, 0.25);
        var encoded = snapshot.Encode();
        // The encoding is the marker, scene, level, state, kills, dollars and basis points,
        // followed by rows of name|kills|dollars.
        Assert.StartsWith("1\nLevel\n3\n2\n7\n2100\n2500\nE6|1|600\n", encoded);
        var decoded = BountySnapshot.Decode(encoded, "Level", 3)!;
        Assert.Equal(encoded, decoded.Encode());
        Assert.Equal(snapshot.Text(5), decoded.Text(5));
        Assert.NotNull(BountySnapshot.Decode("1\nLevel\n3\n0\n0\n0\n0", "Level", 3));
        // Each variant is refused: null, marker 2, a changed row sum, markup in a name, a row with
        // zero kills, state 6, basis above 10000, negative kills, an extra row, a doubled value
        // and a 1,601-character string.
        foreach (var bad in new[] { null, encoded.Replace("1\nLevel", "2\nLevel"), encoded.Replace("|600", "|601"), encoded.Replace("E6|", "E<6|"), encoded.Replace("E6|1", "E6|0"),
            encoded.Replace("\n2\n7\n", "\n6\n7\n"), encoded.Replace("\n2500", "\n10001"), encoded.Replace("\n7\n", "\n-7\n"), encoded + "\nX|0|0", string.Join("\n", Enumerable.Repeat(encoded, 2)), new string('1', 1601) })
            Assert.Null(BountySnapshot.Decode(bad, "Level", 3));
        // A snapshot is accepted only for the scene and level the caller expects.
        Assert.Null(BountySnapshot.Decode(encoded, "Other", 3));
        Assert.Null(BountySnapshot.Decode(encoded, "Level", 4));
    }
}
