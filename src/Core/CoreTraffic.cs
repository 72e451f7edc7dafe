using System.Collections.Concurrent;

namespace Nightmare.REPO.Core;

/// <summary>Running byte totals per network channel, so a feature's share of room traffic can be read back.</summary>
internal static class CoreTraffic
{
    private static readonly ConcurrentDictionary<string, long> totals = new();
    internal static void Record(string channel, int bytes) => totals.AddOrUpdate(channel, bytes, (_, total) => total + bytes);
    internal static long Total(string channel) => totals.TryGetValue(channel, out var total) ? total : 0;
}
