/*
 * Publishes the host's bounty snapshot as an encoded custom property on the master client's Photon
 * player, and returns the snapshot each caller should display. Exchange is meant to run repeatedly
 * and remembers what it last wrote in the current room, so it sends only changes. Dispose clears
 * the key, but only if this instance wrote it.
 */
using System;
using ExitGames.Client.Photon;
using Nightmare.REPO.Core;
using Photon.Pun;

namespace Nightmare.REPO.Bounty;

/// <summary>Host-owned mod property that mirrors the authoritative bounty snapshot read-only to guests.</summary>
internal sealed class BountyDisplayLink : IDisposable
{
    private object? room;
    private string? published;
    private bool wrote;

    internal BountySnapshot? Exchange(BountySnapshot local, bool host, bool inLevel)
    {
        // A new room reference resets the cache, so the next host call rewrites the key even when
        // the encoding is null.
        if (room != PhotonNetwork.CurrentRoom) { room = PhotonNetwork.CurrentRoom; published = null; wrote = false; }
        if (!PhotonNetwork.InRoom) return host && inLevel ? local : null;
        // A caller that claims host but is not master client falls through to the guest read
        // below.
        if (host && PhotonNetwork.IsMasterClient)
        {
            var encoded = inLevel ? local.Encode() : null;
            if (encoded != published || !wrote)
            {
                PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { [BountySnapshot.Property] = encoded });
                // The recorded size is the UTF-8 byte count plus 32, or just 32 when the key is
                // cleared.
                CoreTraffic.Record("Bounty-Overlay", encoded is null ? 32 : System.Text.Encoding.UTF8.GetByteCount(encoded) + 32);
                published = encoded;
                wrote = true;
            }
            return inLevel ? local : null;
        }
        // Guests never write this key and discard values tagged for another scene or level.
        return inLevel ? BountySnapshot.Decode(PhotonNetwork.MasterClient?.CustomProperties[BountySnapshot.Property] as string, local.Scene, local.Level) : null;
    }

    public void Dispose()
    {
        if (wrote && PhotonNetwork.InRoom)
            PhotonNetwork.LocalPlayer.SetCustomProperties(new Hashtable { [BountySnapshot.Property] = null });
        published = null; room = null; wrote = false;
    }
}
