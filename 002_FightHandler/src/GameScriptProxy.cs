/*
 * Keeps one scene-independent component that other code reaches through Instance. The getter first
 * looks for an existing GameScriptProxy in the scene, and only creates a persistent GameObject if
 * none is found. The five proxy properties are plain settable references that callers must assign.
 * LoadResource forwards to resourceProxy, so that property has to be set before anything loads
 * through it.
 */
using UnityEngine;
using System;

public class GameScriptProxy : MonoBehaviour
{
	private static GameScriptProxy _instance;

	public delegate void LoadingProcessEventHandler(float process);

	public static GameScriptProxy Instance
	{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<GameScriptProxy>();
				
				if (_instance != null) {
					return _instance;
				}
				
				// The created holder survives scene loads, so later Instance calls keep returning
				// this component.
				var managerHandle = new GameObject("GameScriptProxy");
				DontDestroyOnLoad(managerHandle);
				_instance = managerHandle.AddComponent<GameScriptProxy>();
			}
			
			return _instance;
		}
	}

	public IResourceProxy resourceProxy { get; set; }

	public ICommonProxy commonProxy { get; set; }

	public INetProxy netProxy { get; set; }

	public IGameDataProxy gameDataProxy { get; set; }

	public IFightCallbackProxy fightCallBackProxy { get; set; }

	public UnityEngine.Object LoadResource(string path) 
	{
		return resourceProxy.LoadResource(path);
	}

	void OnApplicationQuit()
	{
		// Destroys the holder on quit along with the component.
		DestroyImmediate(gameObject);
	}
}
