/// <summary>A row showing the hero HeroInfo.</summary>
public class HeroInfoSlot : InfoSlotBase
{
    public CortegeProperty HeroInfo;

    public void InitOneHero(bool showLevel)
    {
        Show((int)ItemType.eTypeCortege, HeroInfo.typeID, HeroInfo.Level, showLevel);
    }
}
