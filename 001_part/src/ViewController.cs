/*
 * Keeps a static stack of open views. Pushing hides the current top view; popping destroys the top
 * view, reactivates the one beneath it and runs that view's optional Reactive callback. Both paths
 * notify FightPower.changeView. DestroyView also unloads unused assets and disposes the equip main
 * UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ViewController : MonoBehaviour {
	public delegate void Reactive();

	private class ViewProperty {
		public GameObject view;
		public Reactive reactive;
		
		public ViewProperty(GameObject v, Reactive r){
			view = v;
			reactive = r;
		}
	}
	
	private static Stack<ViewProperty> viewStack = new Stack<ViewProperty>();
	private static int stackLength = 0;
	
	public static void pushStack(GameObject go, Reactive r = null){
		if(viewStack.Count != 0) {
				viewStack.Peek().view.SetActive(false);
		}
		
		FightPower.changeView();
		
		ViewProperty p = new ViewProperty(go, r);
		viewStack.Push(p);
	}
	
	private static void popStack(){
		if(viewStack.Count == 0) {
			return ;
		}
		ViewProperty res = viewStack.Pop();
		if(res.view != null){
			Object.Destroy(res.view);
		}
		
		FightPower.changeView();
		
		if(viewStack.Count != 0){
			viewStack.Peek().view.SetActive(true);	
			if(viewStack.Peek().view.name == "MainView")
			{
				MainUIHandle.MeriHotDot();
				MainUIHandle.MainHotDot();
			}
			// This runs after the view below is set active again, so the callback acts on a
			// visible screen.
			if(viewStack.Peek().reactive != null) viewStack.Peek().reactive();
		}
		
	}
	
	public static GameObject CreateView(string name, Reactive r){
		Object o = ResourceManager.Instance.LoadResource(name);
		
		GameObject go = Object.Instantiate(o) as GameObject;
		o  = null;
		
		pushStack(go, r);
		
		return go;
	}
		
	/// <summary>
	/// Only empties the stack; it neither destroys nor reactivates any view.
	/// </summary>
	public static void ClearStack()
	{
		viewStack.Clear();	
	}
	
	public static void DestroyView(){
		popStack();	
		Resources.UnloadUnusedAssets();
		
		//析构装备主界面相关ui元素
		EquipMainUIHandler.DestroyInstance();
	}
	
}
