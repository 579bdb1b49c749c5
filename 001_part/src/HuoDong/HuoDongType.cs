/// <summary>
/// The events of the events screen, the keys of GameData.HuoDongConfig. No member is 0: 0 means
/// "none" where a screen keeps the event it shows. Two names of the faction recruit event share
/// a value.
/// </summary>
public enum HuoDongType
{
    VIP = 1,
    ChengZhangJiJin = 2,
    ZhenYingZhaoJiang = 3,
    zhenying_zhaojiang = ZhenYingZhaoJiang,
    LeiJiChongZhi = 4,
    LeiJiXiaoFei = 5,
    ShouChongLiBao = 6,
    YueKa = 7,
    Qiandao = 8,
    Dengji = 9,
    DuiHuan = 10,
    Roulette = 11,
    XingYunLunPanFirst = 12,
}
