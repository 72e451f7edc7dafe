using System.Globalization;

namespace Nightmare.REPO.Core;

/// <summary>Shared settings of the add-on host that every feature reads.</summary>
internal static class CoreApi
{
    private static string? language;
    /// <summary>
    /// "de" is German and anything else English. Until something sets it, it follows the system's
    /// UI culture, so a German system starts in German.
    /// </summary>
    internal static string Language { get => language ?? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName; set => language = value; }
}
