using System;
using Nightmare.REPO.Localization;

namespace Nightmare.REPO.Bounty;
/// <summary>Preisberechnung und Ganzzahlzerlegung ohne Unity-, Zeit- oder Zufallszugriffe.</summary>
internal static class BountyMath
{
    /// <summary>
    /// maximum 0 turns both thresholds off, and then any full in range is accepted.
    /// </summary>
    internal static bool ValidLimits(int full, int maximum) =>
        full >= 0 && maximum >= 0 && full <= 10_000_000 && maximum <= 10_000_000 && (maximum == 0 || full <= maximum);
    /// <summary>Linearer Abfall zwischen einstellbarer erster und optionaler zweiter Bounty-Grenze.</summary>
    internal static double Rate(long earned, int full, int maximum)
    {
        if (earned < 0 || !ValidLimits(full, maximum)) throw new ArgumentException(Localizer.Translate("Ungültige Bounty-Grenzen."));
        if (maximum == 0) return 1;
        if (earned >= maximum) return 0;
        if (earned <= full) return 1;
        // Example: thresholds 10,000 / 20,000 with 15,000 earned → 5,000 / 10,000 = 0.5.
        return (double)(maximum - earned) / (maximum - full);
    }
    internal static int Reward(int basis, long earned, int full, int maximum)
    {
        if (basis is < 0 or > 1_000_000) throw new ArgumentException(Localizer.Translate("Ungültiger Basiswert."));
        var rate = Rate(earned, full, maximum); if (basis == 0 || rate == 0) return 0;
        // Any nonzero rate pays at least $1, and the cap keeps the total from passing maximum.
        // Example: thresholds 20,000 / 20,000, 19,800 earned, basis 500 → rate 1, capped to 200.
        var amount = Math.Max(1, (int)Math.Round(basis * rate, MidpointRounding.AwayFromZero));
        return maximum == 0 ? amount : (int)Math.Min(amount, maximum - earned);
    }
    /// <summary>Bestimmt den gewürfelten Wert im Orb-Wertebereich, rundet ihn auf volle Hundert und wendet den Faktor an (höchstens 1.000.000).</summary>
    internal static int Dollars(double minimum, double maximum, double roll, double multiplier)
    {
        if (double.IsNaN(minimum) || double.IsInfinity(minimum) || double.IsNaN(maximum) || double.IsInfinity(maximum) || minimum < 0 || maximum < minimum || roll is < 0 or > 1 || double.IsNaN(roll) || double.IsNaN(multiplier) || double.IsInfinity(multiplier) || multiplier < 0) throw new ArgumentException(Localizer.Translate("Ungültiger Orb-Wertebereich."));
        // The roll is rounded to whole dollars, then to hundreds with ties to even. Example:
        // 200–300 with roll 0.5 → 250 → 200; multiplier 2 → 400.
        var dollars = Math.Round(Math.Round(minimum + (maximum - minimum) * roll) / 100.0, MidpointRounding.ToEven) * 100;
        // The result stays within 0–1,000,000, the range Reward and Add accept.
        return (int)Math.Min(1_000_000, Math.Max(0, Math.Round(dollars * multiplier)));
    }
    /// <summary>Returns the number of full $1,000 hauls and the new remainder; both are nonnegative and conserve every dollar.</summary>
    internal static (int Haul, int Remainder) Split(int dollars, int remainder)
    {
        if (dollars is < 0 or > 1_000_000 || remainder is < 0 or >= 1000) throw new ArgumentException(Localizer.Translate("Ungültiger Geldbetrag."));
        // Example: 2,700 plus remainder 500 → 3 hauls and remainder 200. The largest possible
        // total is 1,000,999, so the sum cannot overflow.
        var total = dollars + remainder; return (total / 1000, total % 1000);
    }
}
