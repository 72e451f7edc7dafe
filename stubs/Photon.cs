// Plain in-process stand-in for the Photon network library: one room in the process that a host and
// its guests share. Setting LocalPlayer switches which client the calling code acts as.
using System.Collections.Generic;
using Photon.Realtime;

namespace ExitGames.Client.Photon
{
    /// <summary>Reading a missing key gives null instead of throwing.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon.Realtime
{
    public sealed class Player
    {
        public ExitGames.Client.Photon.Hashtable CustomProperties { get; } = new();
        /// <summary>Merges the given keys; a key set to null is removed.</summary>
        public void SetCustomProperties(ExitGames.Client.Photon.Hashtable properties)
        {
            foreach (var entry in properties)
                if (entry.Value is null) CustomProperties.Remove(entry.Key); else CustomProperties[entry.Key] = entry.Value;
        }
    }

    public sealed class Room
    {
        public readonly List<Player> Players = new();
        /// <summary>The first player to join hosts the room.</summary>
        public Player MasterClient => Players.Count > 0 ? Players[0] : null;
    }
}

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static Room CurrentRoom { get; private set; }
        public static Player LocalPlayer { get; set; } = new();
        public static bool InRoom => CurrentRoom != null;
        public static bool IsMasterClient => InRoom && CurrentRoom.MasterClient == LocalPlayer;
        public static Player MasterClient => CurrentRoom?.MasterClient;
        /// <summary>Adds the player to the process's room, opening it if none is open, and acts as that player.</summary>
        public static void JoinRoom(Player player) { (CurrentRoom ??= new Room()).Players.Add(player); LocalPlayer = player; }
        /// <summary>Closes the process's room, which takes every client offline.</summary>
        public static void LeaveRoom() => CurrentRoom = null;
    }
}
