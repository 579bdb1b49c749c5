/// <summary>Object types by the config table they are read from: a hero (hero config).</summary>
public enum eFeatureTableType
{
    Cortege = 4,
}
