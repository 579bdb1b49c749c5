// Replacement of the Daikon Forge GUI library's container controls dfPanel and dfScrollPanel,
// written for this project. Nothing is laid out or drawn; the scroll position is kept as set.
using UnityEngine;

public class dfPanel : dfControl
{
    public Color32 BackgroundColor { get; set; } = new Color32(255, 255, 255, 255);
}

public class dfScrollPanel : dfControl
{
    Vector2 scrollPosition;

    /// <summary>Raised when ScrollPosition changes (the host scrolls by setting it).</summary>
    public event PropertyChangedEventHandler<Vector2> ScrollPositionChanged;

    public Vector2 ScrollPosition
    {
        get { return scrollPosition; }
        set
        {
            if (value.x == scrollPosition.x && value.y == scrollPosition.y) return;
            scrollPosition = value;
            if (ScrollPositionChanged != null) ScrollPositionChanged(this, value);
        }
    }

    /// <summary>Space around each child in the flow layout.</summary>
    public RectOffset FlowPadding { get; set; } = new RectOffset();
}
