using UnityEngine;

/// <summary>The notice view: the game's notice text and a close button.</summary>
public class BulletinUIHandle : MonoBehaviour
{
    public const string ViewPath = "UIPanel/MainUI/BulletinPanel";

    private dfControl _btnClose;

    void Awake()
    {
        _btnClose = gameObject.FindCtl("CloseButton");
        _btnClose.Click += OnClose;
    }

    void OnDestroy()
    {
        _btnClose.Click -= OnClose;
    }

    private void OnClose(dfControl ctl, dfMouseEventArgs mouseEvent)
    {
        gameObject.Destroy();
    }

    /// <summary>Opens the notice under <paramref name="rootGo"/>, or centred under the UI root when it is null.</summary>
    public static void Create(GameObject rootGo)
    {
        dfControl ui = rootGo == null ? CommonUtil.GetDfControl(ViewPath) : rootGo.GetdfControl().AddPrefabConcentric(ViewPath);
        ui.AddComponent<BulletinUIHandle>();
    }
}
