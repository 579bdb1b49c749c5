// Replacement of the Daikon Forge GUI library's tweens (dfTweenPlayableBase, dfTweenGroup), written
// for this project. Nothing moves: a played group completes once Duration seconds of game time
// have passed, in a later frame's Update, so a handler added right after Play() is still called.

public delegate void TweenNotification(dfTweenPlayableBase sender);

public abstract class dfTweenPlayableBase : UnityEngine.MonoBehaviour
{
    public abstract void Play();
}

public class dfTweenGroup : dfTweenPlayableBase
{
    bool playing;
    float elapsed;

    public event TweenNotification TweenCompleted;

    /// <summary>Seconds from Play() to TweenCompleted (the length of the group's tweens).</summary>
    const float Duration = 1f;

    public override void Play()
    {
        playing = true;
        elapsed = 0f;
    }

    void Update()
    {
        if (!playing) return;
        elapsed += UnityEngine.Time.deltaTime;
        if (elapsed < Duration) return;
        playing = false;
        if (TweenCompleted != null) TweenCompleted(this);
    }
}
