using UnityEngine;

/// <summary>Hands the fight side's UI calls on to the game's view stack and common UI.</summary>
public class CommonProxy : ICommonProxy
{
    public GameObject CreateView(string path)
    {
        return ViewController.CreateView(path, null);
    }

    public void DestroyView()
    {
        ViewController.DestroyView();
    }
}
