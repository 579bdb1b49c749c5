using UnityEngine;

/// <summary>The hashes of the animator parameters the game sets on character models.</summary>
public class HashIDs
{
    private static HashIDs _instance;

    public readonly int attackTrigger = Animator.StringToHash("Attack");
    public readonly int castTrigger = Animator.StringToHash("Cast");

    public static HashIDs Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HashIDs();
            }
            return _instance;
        }
    }
}
