/*
 * Localizer uses German texts as keys and returns the English text when the language is "en". Keys
 * it does not know come back unchanged.
 */
using Nightmare.REPO.Core;
using Nightmare.REPO.Localization;
using Xunit;

namespace Nightmare.REPO.Tests;

public sealed class LocalizerTests
{
    [Fact]
    public void TextsFollowTheLanguageAndFallBackToTheGermanKey()
    {
        CoreApi.Language = "en";
        Assert.Equal("Invalid money amount.", Localizer.Translate("Ungültiger Geldbetrag."));
        // An unknown key is returned as it stands.
        Assert.Equal("Nicht übersetzt", Localizer.Translate("Nicht übersetzt"));
        Assert.Equal("DE: Größe\nEN: Size", Localizer.Help("Größe"));
        var count = 0;
        // The delegate is run once per language, in German first (count 1) and then in English
        // (count 2). The result then follows the current language.
        var captured = Localizer.Capture(() => Localizer.Translate("Größe") + ++count);
        Assert.Equal("en", Localizer.Language);
        Assert.Equal("Size2", captured);
        var definition = Localizer.Describe(new AddonDefinition(), "NM-Bounty", "Größe");
        // The name stays as given, while the description is translated each time it is read.
        Assert.Equal(("NM-Bounty", "Size"), (definition.NameProvider!(), definition.DescriptionProvider!()));
        CoreApi.Language = "de";
        Assert.Equal("Größe1", captured);
        // The exception passes through, and the language set before the call is kept.
        Assert.Throws<System.InvalidOperationException>(() => Localizer.Capture(() => throw new System.InvalidOperationException()));
        Assert.Equal("de", Localizer.Language);
        Assert.Equal("DE: Größe\nEN: Size", Localizer.Help("Größe"));
        Assert.Equal("Größe", definition.DescriptionProvider!());
        Assert.Equal("Ungültiger Geldbetrag.", Localizer.Translate("Ungültiger Geldbetrag."));
    }
}
