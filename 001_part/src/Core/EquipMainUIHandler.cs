using UnityEngine;

/// <summary>The equipment main screen; leaving a view releases what it holds.</summary>
public class EquipMainUIHandler : MonoBehaviour
{
    /// <summary>Where the screen is opened from.</summary>
    public enum eOpenType
    {
        other,
    }

    private static EquipMainUIHandler _instance;

    /// <summary>
    /// Opens the equipment screen on the equipment <paramref name="typeId"/>. The screen is not in
    /// this build yet, so it only logs the request.
    /// </summary>
    public static void Create(GameObject parent, int typeId, eOpenType openType)
    {
        Debug.Log("EquipMainUIHandler.Create: equipment " + typeId + " (" + openType + ")");
    }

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
