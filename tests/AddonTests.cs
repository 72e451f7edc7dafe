/*
 * Runs the bounty addon end to end on a host and a guest that share one room, so that host payouts
 * and the overlay mirrored to the guest can be checked together. Kill pays only while Hunting is
 * on and Enabled is true. Frame on the host publishes the snapshot, and Frame on the guest shows
 * it. Starting a new level clears the tally but keeps the dollars carried below a whole haul.
 */
using System;
using System.Globalization;
using Nightmare.REPO.Bounty;
using Nightmare.REPO.Core;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using Xunit;

namespace Nightmare.REPO.Tests;

public sealed class AddonTests
{
    [Fact]
    public void KillsArePaidInHaulsAndTheOverlayIsMirroredToTheGuest()
    {
        // The overlay text is compared literally, so the language and the number culture are
        // pinned to English and en-US.
        CoreApi.Language = "en"; CultureInfo.CurrentCulture = new CultureInfo("en-US");
        // Leaves any room that an earlier test left open, because the Photon state is static and
        // shared.
        PhotonNetwork.LeaveRoom();
        Player host = new(), guest = new();
        PhotonNetwork.JoinRoom(host); PhotonNetwork.JoinRoom(guest);
        using var addon = new BountyAddon(); using var guestAddon = new BountyAddon();
        PhotonNetwork.LocalPlayer = host;
        addon.Frame("Level", 1, true, true);
        // Hunting is still off, so the kill is not paid.
        Assert.Equal(0, addon.Kill("Spider", 2_000, 3_000, 0.5));
        addon.Hunting = true;
        // The roll of 0.5 gives $2,500 (rounded to even hundreds), which makes 2 hauls with $500
        // carried.
        Assert.Equal(2, addon.Kill("Spider", 2_000, 3_000, 0.5));
        // Fails because the minimum of 5 is above the maximum of 1.
        Assert.Throws<ArgumentException>(() => addon.Kill("Bad", 5, 1, 0));
        // $9,000 plus the $500 carried gives $9,500, which is 9 hauls with $500 carried.
        Assert.Equal(9, addon.Kill("Ghost", 9_000, 9_000, 1));
        // 11,500 earned: 8,500 of the 10,000 between the thresholds are left, so the next pays 85 %.
        Assert.Equal(1, addon.Kill("Slime", 1_000, 1_000, 0));
        // Slime pays 85 % of $1,000, which is $850. Added to the $500 carried that gives $1,350,
        // so 1 haul is paid and $350 is kept. The total is 2,500 + 9,000 + 850 = 12,350.
        Assert.Equal((3L, 12_350L, 350), (addon.Ledger.Kills, addon.Ledger.Dollars, addon.Remainder));
        addon.Frame("Level", 1, true, true);
        PhotonNetwork.LocalPlayer = guest;
        guestAddon.Frame("Level", 1, false, true);
        var labels = UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>();
        Assert.Equal(2, labels.Length);
        // Rows are listed newest first. $12,350 earned leaves 7,650 of the 10,000 between the
        // thresholds, so the next kill pays 76.5 %.
        Assert.Equal("Bounty Hunt active\n3 defeated  ·  $12,350 earned\nNext kill: 76.5 % reward\nSlime ×1  ·  +$850\nGhost ×1  ·  +$9,000\nSpider ×1  ·  +$2,500", labels[0].text);
        Assert.Equal(labels[0].text, labels[1].text);

        // A new level empties the tally and ends the hunt; the remainder stays, as the save keeps it.
        PhotonNetwork.LocalPlayer = host;
        addon.Frame("Level", 2, true, true);
        Assert.Equal((0L, false, 350), (addon.Ledger.Kills, addon.Hunting, addon.Remainder));
        // With the hunt ended the state is back to waiting, and that state hides the HUD.
        Assert.False(labels[0].gameObject.activeInHierarchy);
        addon.Hunting = true; addon.Enabled = false;
        Assert.Equal(0, addon.Kill("Spider", 2_000, 3_000, 0.5));
        addon.Frame("Level", 2, true, true);
        // The fields are the format marker 1, the scene, level 2, state 3 (disabled), 0 kills, $0
        // and 10000 basis points, which is a 100 % rate.
        Assert.Equal("1\nLevel\n2\n3\n0\n0\n10000", host.CustomProperties[BountySnapshot.Property]);
    }
}
