/*
 * Checks BountyDisplayLink and BountyHud. Exchange(snapshot, host, inLevel) returns the snapshot
 * to display. Offline, it returns the local one only for a host in a level. Online, the host
 * publishes the encoding once per change in its player property, and guests decode the host's
 * property instead. BountyHud builds or removes the overlay objects from a snapshot, and sizes the
 * panel from the text's line count and the scale.
 */
using System.Collections.Generic;
using Nightmare.REPO.Bounty;
using Nightmare.REPO.Core;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using Xunit;

namespace Nightmare.REPO.Tests;

public sealed class LinkHudTests
{
    /// <summary>
    /// Two kills at a full rate. The state and scene vary per test.
    /// </summary>
    private static BountySnapshot Snapshot(int state, string scene = "Level") => LedgerTests.Ledger(("Spider", 2_500), ("Ghost", 0)).Snapshot(scene, 1, state, 1);

    [Fact]
    public void OfflineOnlyAHostInALevelShowsItsOwnSnapshot()
    {
        PhotonNetwork.LeaveRoom();
        using var link = new BountyDisplayLink();
        var local = Snapshot(1);
        // Offline, the very same instance comes back without being encoded.
        Assert.Same(local, link.Exchange(local, true, true));
        Assert.Null(link.Exchange(local, false, true));
        Assert.Null(link.Exchange(local, true, false));
    }

    [Fact]
    public void HostWritesOncePerChangeGuestsReadAndDisposeClearsTheKey()
    {
        PhotonNetwork.LeaveRoom();
        Player host = new(), guest = new();
        PhotonNetwork.JoinRoom(host); PhotonNetwork.JoinRoom(guest);
        PhotonNetwork.LocalPlayer = host;
        var hostLink = new BountyDisplayLink(); using var guestLink = new BountyDisplayLink();
        var local = Snapshot(1); var encoded = local.Encode();
        var before = CoreTraffic.Total("Bounty-Overlay");
        Assert.Same(local, hostLink.Exchange(local, true, true));
        // An equal snapshot does not rewrite the property, so the counter grows by only one write.
        hostLink.Exchange(Snapshot(1), true, true);
        Assert.Equal(encoded, host.CustomProperties[BountySnapshot.Property]);
        // Each write is counted as the UTF-8 bytes of the value plus 32.
        Assert.Equal(before + System.Text.Encoding.UTF8.GetByteCount(encoded) + 32, CoreTraffic.Total("Bounty-Overlay"));

        PhotonNetwork.LocalPlayer = guest;
        var empty = new BountyLedger().Snapshot("Level", 1, 0, 1);
        // The guest ignores its own empty snapshot and shows the host's decoded one.
        Assert.Equal(encoded, guestLink.Exchange(empty, false, true)!.Encode());
        Assert.Null(guestLink.Exchange(new BountyLedger().Snapshot("Other", 1, 0, 1), false, true));
        Assert.Null(guestLink.Exchange(empty, false, false));
        // Even when called with the host flag, the guest reads the host's value and never writes a
        // property of its own.
        Assert.Equal(encoded, guestLink.Exchange(empty, true, true)!.Encode());
        Assert.Empty(guest.CustomProperties);

        PhotonNetwork.LocalPlayer = host;
        // Leaving the level clears the key, which counts as another 32-byte write.
        Assert.Null(hostLink.Exchange(local, true, false));
        Assert.Null(host.CustomProperties[BountySnapshot.Property]);
        Assert.Equal(before + System.Text.Encoding.UTF8.GetByteCount(encoded) + 64, CoreTraffic.Total("Bounty-Overlay"));
        hostLink.Exchange(local, true, true);
        // Dispose removes the key entirely rather than leaving it null.
        hostLink.Dispose();
        Assert.Empty(host.CustomProperties);
    }

    [Fact]
    public void HudShowsTheTextSizedFromItsLinesAndHidesForWaitingAndDisabled()
    {
        using var hud = new BountyHud();
        var snapshot = Snapshot(1);
        // At scale 1.5 the font size is 22 × 1.5 = 33. The height is 29 per line plus 20, for the
        // 5 lines of header, two totals lines and two rows.
        hud.Show(snapshot, true, 1.5f, 40f, 5);
        var label = GameObject.Find("Bounty Text").GetComponent<TextMeshProUGUI>();
        Assert.Equal(snapshot.Text(5), label.text);
        Assert.Same(TMP_Settings.defaultFontAsset, label.font);
        Assert.Equal(33f, label.fontSize);
        var panel = GameObject.Find("Bounty Hintergrund").GetComponent<RectTransform>();
        Assert.Equal(new Vector2(840f, (5 * 29 + 20) * 1.5f), panel.sizeDelta);
        // The offset moves the panel down from its anchor.
        Assert.Equal(new Vector2(0f, -40f), panel.anchoredPosition);
        // The waiting state, the disabled state and null each remove the whole HUD. The next Show
        // builds it again.
        foreach (var hidden in new[] { Snapshot(0), Snapshot(3), null })
        {
            hud.Show(hidden, true, 1f, 20f, 5);
            Assert.False(GameObject.Find("NM Bounty HUD"));
            hud.Show(snapshot, true, 1f, 20f, 5);
            Assert.True(GameObject.Find("NM Bounty HUD"));
        }
        hud.Show(snapshot, false, 1f, 20f, 5);
        Assert.False(GameObject.Find("NM Bounty HUD"));
    }

    [Fact]
    public void HudWaitsAfterAMissingFontTakesTheHaulFontAndIsRebuiltAfterDispose()
    {
        var fallback = TMP_Settings.defaultFontAsset; TMP_Settings.defaultFontAsset = null;
        using var hud = new BountyHud();
        // No default font exists, so nothing is built.
        hud.Show(Snapshot(2), true, 1f, 20f, 1);
        TMP_Settings.defaultFontAsset = fallback;
        // The font has returned, but the HUD still builds nothing until it is disposed.
        hud.Show(Snapshot(2), true, 1f, 20f, 1);
        Assert.False(GameObject.Find("Bounty Text"));
        hud.Dispose();
        hud.Show(Snapshot(2), true, 1f, 20f, 1);
        var label = GameObject.Find("Bounty Text").GetComponent<TextMeshProUGUI>();
        Assert.Same(fallback, label.font);
        // Text(1) shows state 2 as a header, two totals lines, one row and a "Weitere" line.
        Assert.Equal(5, label.text.Split('\n').Length);
        // At scale 1 the panel is 560 wide and 5 × 29 + 20 = 165 high.
        Assert.Equal(new Vector2(560f, 165f), GameObject.Find("Bounty Hintergrund").GetComponent<RectTransform>().sizeDelta);

        // A label named "Tax Haul" supplies the font used after the next rebuild, ahead of the
        // default font.
        var haul = new GameObject("Tax Haul"); var font = new TMP_FontAsset();
        haul.AddComponent<TextMeshProUGUI>().font = font;
        hud.Dispose();
        Assert.False(GameObject.Find("Bounty Text"));
        hud.Show(Snapshot(2), true, 1f, 20f, 1);
        Assert.Same(font, GameObject.Find("Bounty Text").GetComponent<TextMeshProUGUI>().font);
        // The label is removed so that later tests fall back to the default font.
        Object.Destroy(haul);
    }
}
