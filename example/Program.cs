// Plays the game's part and no more: a host and a guest in the stand-in room, one level, the hunt
// after the final extraction, and the kills read from standard input as "name;orb minimum;orb maximum;roll".
using System;
using System.Globalization;
using Nightmare.REPO.Bounty;
using Nightmare.REPO.Core;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

if (args.Length > 0) CoreApi.Language = args[0];
Player host = new(), guest = new();
PhotonNetwork.JoinRoom(host); PhotonNetwork.JoinRoom(guest);
using var addon = new BountyAddon(); using var guestAddon = new BountyAddon();
Console.WriteLine(addon.Definition.NameProvider!() + ": " + addon.Definition.DescriptionProvider!());

PhotonNetwork.LocalPlayer = host;
addon.Frame("Level", 1, true, true);
addon.Hunting = true;
for (string? line; (line = Console.ReadLine()) != null;)
{
    var f = line.Split(';');
    // A missing or malformed number becomes NaN, which the add-on refuses like any other bad range.
    double Field(int i) => i < f.Length && double.TryParse(f[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : double.NaN;
    try { Console.WriteLine($"{f[0]}: {addon.Kill(f[0], Field(1), Field(2), Field(3))} × $1,000 credited, remainder ${addon.Remainder}"); }
    catch (ArgumentException e) { Console.WriteLine($"{f[0]}: {e.Message}"); }
}

addon.Frame("Level", 1, true, true);
PhotonNetwork.LocalPlayer = guest;
guestAddon.Frame("Level", 1, false, true);
// Each HUD holds one label; the host's was made first.
var labels = UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>();
Console.WriteLine("\nHost:\n" + labels[0].text + "\n\nGuest:\n" + labels[1].text);
