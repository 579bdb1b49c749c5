// Replacement of the Daikon Forge GUI library's dfButton and of the font it draws with
// (dfFontBase), written for this project. The caption is localized when the button starts.
using UnityEngine;

public class dfButton : dfControl
{
    string text = "";
    dfFontBase font;

    public string Text { get { return text; } set { text = value ?? ""; } }
    public string BackgroundSprite { get; set; }
    public string PressedSprite { get; set; }
    public RectOffset Padding { get; set; } = new RectOffset();

    /// <summary>The font of the caption (created on first use).</summary>
    public dfFontBase Font
    {
        get { if (font == null) font = new dfFontBase(); return font; }
        set { font = value; }
    }

    void Start() { Text = dfLanguageManager.Localize(Text); }
}

/// <summary>A font; only its size is kept.</summary>
public class dfFontBase
{
    public int FontSize { get; set; } = 12;
}
