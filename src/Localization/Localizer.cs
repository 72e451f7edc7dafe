/*
 * Selects German or English text for display. Translate looks up an exact German key and falls
 * back to the key itself. LocalText stores both variants and picks one each time it is converted
 * to a string. Capture renders a text once per language by temporarily overriding the language on
 * the current thread and restoring it afterwards. Describe attaches providers to an addon
 * definition so names and descriptions are translated at read time.
 */
using System;
using Nightmare.REPO.Core;

namespace Nightmare.REPO.Localization;

/// <summary>Ein fester DE/EN-Text; die Anzeige folgt der jeweils aktuellen Sprache.</summary>
internal sealed class LocalText
{
    private readonly string de;
    private readonly string en;
    internal LocalText(string german, string english) { de = german; en = english; }
    /// <summary>
    /// Length follows the current language, so it can change between calls.
    /// </summary>
    internal int Length => ToString().Length;
    /// <summary>
    /// Any language other than "de" gets the English variant.
    /// </summary>
    public override string ToString() => Localizer.Language == "de" ? de : en;
    public static implicit operator string(LocalText value) => value.ToString();
    /// <summary>
    /// A plain string converts to a text with the same value in both languages.
    /// </summary>
    public static implicit operator LocalText(string value) => new(value, value);
}

/// <summary>Uebersetzungstabelle fuer nutzersichtbare Texte.</summary>
internal static class Localizer
{
    /// <summary>
    /// Per-thread override set only during Capture. It takes precedence over the configured
    /// language.
    /// </summary>
    [ThreadStatic] private static string? captureLanguage;
    internal static string Language => captureLanguage ?? CoreApi.Language;

    /// <summary>
    /// With "de", the German key is returned without a table lookup.
    /// </summary>
    internal static string Translate(string german) =>
        Language == "de" ? german : English(german);

    internal static string English(string german) =>
        Translations.TryGetValue(german, out var value) && value != null ? value : german;

    /// <summary>
    /// Shows both languages at once, whatever the current language is.
    /// </summary>
    internal static string Help(string german) => "DE: " + german + "\nEN: " + English(german);

    /// <summary>
    /// render must build its text through Translate or Language so the override takes effect. It is
    /// invoked twice, German first.
    /// </summary>
    internal static LocalText Capture(Func<string> render)
    {
        var previous = captureLanguage;
        try
        {
            captureLanguage = "de";
            string germanText = render();
            captureLanguage = "en";
            return new LocalText(germanText, render());
        }
        finally { captureLanguage = previous; }
    }

    /// <summary>
    /// Mutates and returns the same definition instance.
    /// </summary>
    internal static AddonDefinition Describe(AddonDefinition definition, string name, string description)
    {
        // The lambdas translate on every call, so names follow later language switches.
        definition.NameProvider = () => Translate(name);
        definition.DescriptionProvider = () => Translate(description);
        return definition;
    }

    /// <summary>
    /// Ordinal lookup needs keys identical to the German text passed in, including leading line
    /// breaks and spacing, as in "\nNächster Kill: ".
    /// </summary>
    internal static readonly System.Collections.Generic.Dictionary<string, string> Translations = new(StringComparer.Ordinal)
    {
        // Allgemein
        ["Bounty aktiv"] = "Bounty enabled",
        ["Orb-Multiplikator (0–20)"] = "Orb multiplier (0–20)",
        ["Ersatzwert in Dollar (0 = keine Belohnung)"] = "Fallback value in dollars (0 = no reward)",
        ["Grenze 1: volle Prämie bis zu diesem verdienten Bounty-Betrag ($)"] = "Threshold 1: full reward up to this earned bounty amount ($)",
        ["Grenze 2: ab diesem Betrag keine Prämie ($; 0 = unbegrenzt)"] = "Threshold 2: no reward from this amount ($; 0 = unlimited)",
        ["Pro Kill zählt der Bounty-Stand vor der Vergabe. Dazwischen sinkt der Anteil linear. Beispiel: 10.000 / 20.000 → bei 15.000 gibt der nächste Kill 50 %. Gleiche Grenzen behalten das alte harte Limit."]
            = "Each kill uses the bounty total before the payout. Between thresholds, the percentage decreases linearly. Example: 10,000 / 20,000 → at 15,000 the next kill awards 50%. Equal thresholds retain the old hard cap.",
        ["Einstellungen speichern"] = "Save settings",
        ["Einstellungen gespeichert. Bereits verdientes Geld bleibt erhalten."] = "Settings saved. Previously earned money is retained.",
        ["Ungültige Werte: Grenze 1 darf nicht über Grenze 2 liegen (außer Grenze 2 = 0)."]
            = "Invalid values: threshold 1 must not exceed threshold 2 (unless threshold 2 = 0).",
        ["Wert aus dem Orb-Prefab mal Faktor."] = "Orb prefab value multiplied by this factor.",
        ["Fehlender Orb-Wertebereich: 0 = keine Belohnung. Explizit deaktivierte Orb-Drops bleiben ohne Belohnung."]
            = "Missing orb value range: 0 = no reward. Explicitly disabled orb drops remain unrewarded.",
        ["Erste Grenze: Bis zu diesem bereits verdienten Betrag volle Prämie. Danach linear weniger bis MaximumDollarProLevel. Gleiche Grenzen = bisheriges hartes Limit."]
            = "First threshold: full reward up to this earned amount, then a linear decrease until MaximumDollarProLevel. Equal thresholds retain the previous hard cap.",
        ["Zweite Grenze: Ab diesem verdienten Bounty-Betrag gibt es keine Prämie mehr. 0 = beide Grenzen aus, unbegrenzt."]
            = "Second threshold: no further rewards once this earned bounty amount is reached. 0 = both thresholds disabled, unlimited.",
        ["ANZEIGE (nur für dich)"] = "DISPLAY (only for you)",
        ["Bounty-Overlay anzeigen"] = "Show bounty overlay",
        ["Gegnerzeilen: "] = "Enemy rows: ",
        ["Bounty-Übersicht oben mittig während der Jagd. Gäste benötigen für die Übersicht einen Host mit NM-Bounty ab 0.2.0."]
            = "Bounty overview at the top center during the hunt. Guests need a host with NM Bounty 0.2.0 or later for the overview.",
        ["Größe der Übersicht."] = "Overview size.",
        ["Größe"] = "Size",
        ["Abstand vom oberen Rand bei 1920x1080."] = "Distance from the top edge at 1920x1080.",
        ["Abstand oben"] = "Top margin",
        ["Letzte 1–5 Gegnertypen; weitere werden zusammengefasst."] = "Latest 1–5 enemy types; additional types are grouped.",
        ["Weitere Gegnertypen"] = "Other enemy types",
        ["Weitere Gegner"] = "Other enemies",
        ["Unbekannt"] = "Unknown",
        ["Jagd nach der letzten Extraktion: Belohnung aus dem Orb-Wertebereich."]
            = "Hunt after the final extraction: rewards based on the orb value range.",
        ["Summen beziehen sich auf die Jagd nach der letzten Extraktion. Weitere Gegnertypen werden zusammengefasst; $0-Kills zählen mit. Gespeicherte Restbeträge zählen als verdiente Prämie, auch wenn die nächste $1.000-Gutschrift noch aussteht."]
            = "Totals cover the hunt after the final extraction. Additional enemy types are grouped; $0 kills count too. Saved remainders count as earned rewards even before the next $1,000 credit.",
        [": $0 (kein Orb-Wert / Limit erreicht)."] = ": $0 (no orb value / limit reached).",
        // Host-Overlay- und Extraktionsstatus.
        ["Bounty Hunt läuft"] = "Bounty Hunt active",
        ["Bounty Hunt · Limit erreicht"] = "Bounty Hunt · limit reached",
        ["Bounty Hunt · deaktiviert"] = "Bounty Hunt · disabled",
        ["Bounty Hunt · Auszahlung angehalten"] = "Bounty Hunt · payout stopped",
        ["Bounty Hunt · Mod-Konflikt"] = "Bounty Hunt · mod conflict",
        ["Bounty Hunt · wartet auf Extraktionen"] = "Bounty Hunt · waiting for extractions",
        [" erlegt  ·  $"] = " defeated  ·  $",
        [" verdient"] = " earned",
        ["\nNächster Kill: "] = "\nNext kill: ",
        [" % Prämie"] = " % reward",
        ["\nWeitere: "] = "\nOthers: ",
        // Fehler, Ergebnisse und Spielstandstatus.
        ["Ungültige Prämie."] = "Invalid bounty reward.",
        ["Ungültige Bounty-Grenzen."] = "Invalid bounty limits.",
        ["Ungültiger Basiswert."] = "Invalid base value.",
        ["Ungültiger Orb-Wertebereich."] = "Invalid orb value range.",
        ["Ungültiger Geldbetrag."] = "Invalid money amount.",
        ["Noch keine Belohnung."] = "No reward yet.",
        ["Nur der Host vergibt nach Abschluss aller Extraktionen Geld."] = "Only the host awards money after all extractions are completed.",
        ["Gutschrift lokal nicht bestätigt."] = "Credit not confirmed locally.",
        ["Gesamtbeute lokal nicht bestätigt."] = "Total haul not confirmed locally.",
        ["Restbetrag lokal nicht bestätigt."] = "Remainder not confirmed locally.",
        [" · Rest bis zum nächsten $1.000: $"] = " · remainder toward the next $1,000: $",
        ["Vergabe angehalten; keine automatische Wiederholung: "] = "Distribution stopped; no automatic retry: ",
        ["Original Bounty Hunters ist geladen: NM-Auszahlung pausiert. Original und Fix entfernen."]
            = "Original Bounty Hunters is loaded: NM payouts are paused. Remove the original and its fix.",
        ["Nur der Host vergibt Geld. Deine Einstellungen gelten, wenn du selbst hostest."] = "Only the host awards money. Your settings apply when you host a game.",
        ["Jagdphase aktiv"] = "Hunt phase active",
        ["Wartet auf Abschluss aller Extraktionen."] = "Waiting for all extractions to be completed.",
        ["Eigene Host-Belohnungen dieses Levels: $"] = "Your host rewards in this level: $",
        ["Orb-Wertebereich des Spiels, pro Tod neu gewürfelt. Mod-eigene Sonderdrops sind nicht automatisch auslesbar. Normale Drops bleiben unverändert. Restbeträge unter $1.000 werden angespart und mit dem Spielstand gespeichert."]
            = "The game's orb value range is rolled again for each death. Special drops from mods cannot be read automatically. Normal drops remain unchanged. Remainders below $1,000 accumulate and are stored with the save.",
    };
}
