// Replacement of the Daikon Forge GUI library's dfTabstrip (its child controls are the tabs) and
// dfTabContainer (its child controls are the pages), written for this project.
public class dfTabstrip : dfControl
{
    int selectedIndex;
    dfTabContainer tabPages;

    public event PropertyChangedEventHandler<int> SelectedIndexChanged;

    /// <summary>The pages shown for the tabs: only the page at SelectedIndex is visible.</summary>
    public dfTabContainer TabPages
    {
        get { return tabPages; }
        set { tabPages = value; ShowPage(); }
    }

    /// <summary>
    /// The selected tab; 0 at the start, as in the library. Setting a different index shows its
    /// page and raises SelectedIndexChanged; setting the current one raises nothing. Clicking a
    /// tab selects it.
    /// </summary>
    public int SelectedIndex
    {
        get { return selectedIndex; }
        set
        {
            if (value == selectedIndex) return;
            selectedIndex = value;
            ShowPage();
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, value);
        }
    }

    void ShowPage()
    {
        if (tabPages == null || selectedIndex < 0) return;
        var pages = tabPages.Controls;
        for (int i = 0; i < pages.Count; i++) pages[i].IsVisible = i == selectedIndex;
    }

    protected override void OnChildClick(dfControl child)
    {
        int index = Controls.IndexOf(child);
        if (index >= 0) SelectedIndex = index;
    }
}

public class dfTabContainer : dfControl
{
}
