/// <summary>Loads the game's resources for the fight-side scripts.</summary>
public interface IResourceProxy
{
	UnityEngine.Object LoadResource(string path);
}
