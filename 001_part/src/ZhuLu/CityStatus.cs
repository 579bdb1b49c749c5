/// <summary>Where an elite city stands for the player: held by nobody of the player's, held without a guard, or held with one.</summary>
public enum CityStatus
{
    NotHeld = 0,
    NoGuard = 1,
    HasGuard = 2,
}
