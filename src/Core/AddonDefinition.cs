using System;

namespace Nightmare.REPO.Core;

/// <summary>
/// What the add-on list shows. Providers instead of strings, so the texts are made on every read
/// and follow the current language.
/// </summary>
internal sealed class AddonDefinition
{
    internal Func<string>? NameProvider;
    internal Func<string>? DescriptionProvider;
}
