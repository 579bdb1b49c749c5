/// <summary>Callbacks from the fight to the game; the scripts of this part call none yet.</summary>
public interface IFightCallbackProxy
{
}
