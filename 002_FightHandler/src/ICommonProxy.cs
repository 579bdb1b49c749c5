using UnityEngine;

/// <summary>The game's common UI as the fight-side scripts use it.</summary>
public interface ICommonProxy
{
	GameObject CreateView(string path);

	void DestroyView();
}
