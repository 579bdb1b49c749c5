/// <summary>
/// The channel the client was published on: the flag that the platform SDK reports (onGetFlag) and
/// ThirdPartyAPI.platformFlag holds. Flag 0, the plain build with the game's own accounts, has no
/// channel rules and no name here. Flags 0 to 4 use the game's personal centre, 51 and 56 the
/// channel's user centre (PlayerInfoUIHandle, ServiceUIHandle). Flags from PLATFORM_CPS up to
/// PLATFORM_CPS + 99 are the CPS channels (LoginSetting.IsCpsPlatform). Two names of one channel
/// share a value.
/// </summary>
public enum PlatformType
{
    // The publisher's own packages.
    PLATFORM_DRASALIA_ANDROID = 1,
    PLATFORM_DRASALIA_IOS = 2,
    PLATFORM_DRASALIA_360 = 3,
    PLATFORM_DRASALIA_ANZHI = 4,
    PLATFORM_DRASALIA_BAIDU = 5,
    PLATFORM_DRASALIA_YYB = 6,
    PLATFORM_DRASALIA_WDJ = 7,
    PLATFORM_DRASALIA_WDJ_AD = 8,
    PLATFORM_DRASALIA_360_AD = 9,
    PLATFORM_DRASALIA_ANZHI_AD = 10,

    // Channel stores.
    PLATFORM_360 = 50,
    PLATFORM_UC = 51,
    UC = PLATFORM_UC,
    PLATFORM_WDJ = 52,
    WanDouJia = PLATFORM_WDJ,
    PLATFORM_WDJ_AD = 53,
    PLATFORM_ANZHI = 54,
    PLATFORM_ANZHI_AD = 55,
    PLATFORM_DRASALIA_UC = 56,
    PLATFORM_YYB = 57,
    PLATFORM_YYB_APPKEY = 58,
    PLATFORM_IOS_QQ = 59,
    PLATFORM_PP = 60,
    PLATFORM_I4 = 61,
    PLATFORM_KUGOU = 62,
    PLATFORM_LENOVO = 63,
    PLATFORM_VIVO = 64,
    AnZhuoSanXing = 65,
    HuaWei = 66,
    L9 = 67,
    JinLiYX = 68,
    SZYunWang = 69,
    PLATFORM_YUENAN = 70,
    PLATFORM_YUENAN_TW = 71,

    PLATFORM_CPS = 100,
}
