using UnityEngine;

/// <summary>The equipment main screen; leaving a view releases what it holds.</summary>
public class EquipMainUIHandler : MonoBehaviour
{
    private static EquipMainUIHandler _instance;

    void Awake()
    {
        _instance = this;
    }

    public static void DestroyInstance()
    {
        if (_instance != null) Destroy(_instance.gameObject);
        _instance = null;
    }
}
