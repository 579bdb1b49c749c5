// Replacement of the Daikon Forge GUI library's localisation (dfLanguageManager), written for this
// project. The library cannot reference the game, so the game's boot sets the look-up function.
using System;

public static class dfLanguageManager
{
    /// <summary>
    /// Set by the game's boot: returns the localized text of a key, or null when the key is not in
    /// the game's text table. When a dfLabel, dfButton or dfRichTextLabel starts, its Text is
    /// replaced by Lookup(Text) if that is not null.
    /// </summary>
    public static Func<string, string> Lookup;

    public static string Localize(string text)
    {
        if (Lookup == null || string.IsNullOrEmpty(text)) return text;
        string localized = Lookup(text);
        return localized ?? text;
    }
}
