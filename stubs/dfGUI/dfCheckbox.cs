// Replacement of the Daikon Forge GUI library's dfCheckbox, written for this project. A click
// toggles it; every change of IsChecked raises CheckChanged.
public class dfCheckbox : dfControl
{
    bool isChecked;

    public event PropertyChangedEventHandler<bool> CheckChanged;

    public bool IsChecked
    {
        get { return isChecked; }
        set
        {
            if (value == isChecked) return;
            isChecked = value;
            if (CheckChanged != null) CheckChanged(this, value);
        }
    }

    protected override void OnClick(dfMouseEventArgs args)
    {
        IsChecked = !IsChecked;
        base.OnClick(args);
    }
}
