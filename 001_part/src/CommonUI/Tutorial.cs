/// <summary>
/// The tutorial: screens tell it where they are (ProcessTutorial, ProcessExtra) and hand it the
/// actions a running step may press for the player. The steps and their pointer views are not in
/// this build, so no step is ever running: the calls do nothing and call nothing back.
/// </summary>
public class Tutorial
{
    /// <summary>An action a tutorial step may run on the screen, with the step's attribute.</summary>
    public delegate void CallbackFunc(int attr);

    private static Tutorial _instance;

    public static Tutorial GetInstance()
    {
        if (_instance == null)
        {
            _instance = new Tutorial();
        }
        return _instance;
    }

    /// <summary>Main tutorial <paramref name="tutorialId"/> reached on a screen.</summary>
    public void ProcessTutorial(int tutorialId, CallbackFunc[] callbacks = null)
    {
    }

    /// <summary>Step <paramref name="step"/> of the extra tutorial <paramref name="tutorialId"/> reached on a screen.</summary>
    public void ProcessExtra(int tutorialId, int step, CallbackFunc[] callbacks = null, object[] args = null, dfControl[] controls = null)
    {
    }
}
