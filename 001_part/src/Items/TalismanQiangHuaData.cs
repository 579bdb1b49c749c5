using System;

/// <summary>
/// A talisman that can feed another's upgrade, in the order materials are offered: the lowest
/// quality first (the largest quality number), then the lowest level, then the least exp.
/// </summary>
public class TalismanQiangHuaData : IComparable
{
    public long fangruId;
    private int _quality;
    private int _level;
    private int _exp;

    public TalismanQiangHuaData(ItemProperty ip)
    {
        fangruId = ip.ID;
        _quality = ip.Config.quality;
        _level = ip.Level;
        _exp = HorseAndBookInfoUIHandle.GetTotalExp(ip);
    }

    public int CompareTo(object obj)
    {
        TalismanQiangHuaData other = (TalismanQiangHuaData)obj;
        if (_quality != other._quality) return other._quality.CompareTo(_quality);
        if (_level != other._level) return _level.CompareTo(other._level);
        return _exp.CompareTo(other._exp);
    }
}
