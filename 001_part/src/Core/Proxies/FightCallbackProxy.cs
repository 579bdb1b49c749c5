/// <summary>The game's side of the fight callbacks; the fight scripts of this part call none yet.</summary>
public class FightCallbackProxy : IFightCallbackProxy
{
}
