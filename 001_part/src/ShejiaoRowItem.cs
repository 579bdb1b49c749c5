/*
 * Detaches the row's click handler from its owning script on destroy.
 */
using UnityEngine;

public class ShejiaoRowItem : MonoBehaviour {

	public ShejiaoUIHandle script;
	void OnDestroy()
	{
		dfControl controller = gameObject.GetComponent<dfControl>();
		controller.Click -= script.ItemClick;
	}
}
