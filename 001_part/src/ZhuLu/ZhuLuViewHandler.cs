using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The elite city (ZhuLu) map: one button per city of the city config, with its name and how it
/// stands for the player. A held city opens its info panel, any other its attack panel; the map
/// follows the answers to city fights.
/// </summary>
public class ZhuLuViewHandler : MonoBehaviour
{
    public const string ViewPath = "UIPanel/ZhuLuUI/ZhuLuView";
    public const string CityItemPath = "UIPanel/ZhuLuUI/city_item";

    /// <summary>The city config (elite_tollgate_city_config), keyed by city id.</summary>
    public static JObject CityConfig
    {
        get { return JSONConfigManager.GetConfigData("elite_tollgate_city_config"); }
    }

    /// <summary>Opened for the first (tutorial) attack, which no fight count limits.</summary>
    private bool _isFirst;
    private dfControl _root;
    private Dictionary<int, dfControl> _cityItems = new Dictionary<int, dfControl>();

    public static void Create(bool isFirst)
    {
        GameObject view = ViewController.CreateView(ViewPath, null);
        view.AddComponent<ZhuLuViewHandler>()._isFirst = isFirst;
    }

    void Start()
    {
        _root = GetComponent<dfControl>();
        gameObject.FindCtl("CloseButton").Click += OnClickClose;
        dfControl cityPanel = gameObject.FindCtl("CityPanel");
        foreach (JProperty city in CityConfig.Properties())
        {
            int cityId = int.Parse(city.Name);
            dfControl item = cityPanel.AddPrefab(CityItemPath);
            item.name = "city_" + cityId;
            item.Click += (control, args) => OpenCity(cityId);
            _cityItems[cityId] = item;
        }
        MsgHandler.RegistRequestFun(eMsgRequestType.eResEliteFightEnd, OnFightEnd);
        Refresh();
    }

    private void Refresh()
    {
        foreach (KeyValuePair<int, dfControl> city in _cityItems)
        {
            city.Value.gameObject.FindCtl("Name").SetText(StrDict.GetCityName(city.Key));
            city.Value.gameObject.FindCtl("Status").SetText("zhulu_city_status_" + (int)GameData.cityList[city.Key].status);
        }
    }

    private void OpenCity(int cityId)
    {
        CityData city = GameData.cityList[cityId];
        if (city.status == CityStatus.NotHeld)
        {
            ZhuLuAttackHandler.Create(_root, cityId, _isFirst, Refresh);
        }
        else
        {
            ZhuLuCityInfoHandler.Create(_root, city, Refresh);
        }
    }

    /// <summary>The answer to elite_fight_end: the city as it stands after the fight.</summary>
    private void OnFightEnd(Dictionary<string, object> msg)
    {
        if (msg["response_type"].ToInt() == 0)
        {
            int cityId = msg["city_id"].ToInt();
            GameData.cityList[cityId] = CityData.FromMsg(cityId, msg["city"].ToMsg());
            Refresh();
        }
    }

    private void OnClickClose(dfControl control, dfMouseEventArgs mouseEvent)
    {
        ViewController.DestroyView();
    }

    void OnDestroy()
    {
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eResEliteFightEnd, OnFightEnd);
    }
}
