// Replacement of the Daikon Forge GUI library's dfTextbox, written for this project. The host
// types into it by setting Text.
public class dfTextbox : dfControl
{
    string text = "";

    public string Text { get { return text; } set { text = value ?? ""; } }

    /// <summary>Where the cursor stands in Text.</summary>
    public int CursorIndex { get; set; }

    public void MoveCursorToEnd() { CursorIndex = text.Length; }
}
