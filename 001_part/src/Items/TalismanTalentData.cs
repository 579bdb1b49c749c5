/// <summary>One talent of a treasure: its text, and the property (config name) it adds to and by how much.</summary>
public class TalismanTalentData
{
    public string talentDesName;
    public string effectProperty;
    public float effectValue;
}
