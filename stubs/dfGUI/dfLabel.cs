// Replacement of the Daikon Forge GUI library's text controls dfLabel and dfRichTextLabel, written
// for this project. A text that is a key of the game's text table is localized when it is set and
// when the control starts (see dfLanguageManager).
using UnityEngine;

public class dfLabel : dfControl
{
    string text = "";

    public string Text { get { return text; } set { text = dfLanguageManager.Localize(value ?? ""); } }
    public Color32 BackgroundColor { get; set; } = new Color32(255, 255, 255, 255);

    void Start() { Text = dfLanguageManager.Localize(Text); }
}

public class dfRichTextLabel : dfControl
{
    string text = "";

    public string Text { get { return text; } set { text = dfLanguageManager.Localize(value ?? ""); } }

    void Start() { Text = dfLanguageManager.Localize(Text); }
}
