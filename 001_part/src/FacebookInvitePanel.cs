/*
 * Shows a panel with close and invite buttons: Create instantiates the prefab under the parent and
 * attaches this component with MainPanel set, then Start finds the buttons and binds their clicks.
 */
using UnityEngine;
using CommonExtensions;
using MuGame;

public class FacebookInvitePanel : MonoBehaviour
{
	public dfControl CloseButton, InviteButton,MainPanel;
	
	public static void Create(GameObject parent)
	{
		dfControl root = parent.GetComponent<dfControl>();
		dfControl MainControl = root.AddPrefabWithPosition("UIPanel/CommonPanel/FacebookInvitePanel",Vector3.zero);
		FacebookInvitePanel pui = MainControl.gameObject.AddComponent<FacebookInvitePanel>();
		// MainPanel must be set here because Start uses it to look up the buttons.
		pui.MainPanel = MainControl;
	}

	void Start()
	{
		InitControl();
		CloseButton.Click += CloseClickHandle;
		InviteButton.Click += InviteClickHandle;
	}
	
	void OnDestroy()
	{
		CloseButton.Click -= CloseClickHandle;
		InviteButton.Click -= InviteClickHandle;
	}
	
	public void InitControl()
	{
		// Buttons are found by child name inside the instantiated prefab, overwriting the public
		// fields each time Start runs.
		CloseButton = MainPanel.Find("CloseButton");
		InviteButton = MainPanel.Find("InviteButton");
	}
	
	public void CloseClickHandle(dfControl control, dfMouseEventArgs args) 
	{
		GameObjectExtensions.Destroy(this.gameObject, false);
	}
	
	public void InviteClickHandle(dfControl control, dfMouseEventArgs args) 
	{
		ThirdPartyAPI.InviteFacebook();
	}
}
