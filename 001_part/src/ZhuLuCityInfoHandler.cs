/*
 * Shows one city's details: its name, current guard, stored silver against storage_volume, base
 * and guard silver rates, and the recommended guard with a description. Create loads the prefab,
 * keeps the CityData and takes the city's entry from ZhuLuViewHandler.CityConfig. Start fills in
 * the panel, binds the buttons and registers for put-guard replies. The guard icon and the
 * ChangeGuard button open AllCortegeList for this city. A successful eResPutGuard reply updates
 * the data, calls cb and closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class ZhuLuCityInfoHandler : MonoBehaviour {
	private CityData data;
	private JObject config;
	
	private dfControl CurChooseCortege;
	private List<CortegeProperty> CortegeList;
	private dfScrollPanel ScrollPanel;	
	private Callback cb;
	public static int ShowCortegeCount = 5;//显示5个
	/// <summary>
	/// 每野主驻守增加收益
	/// </summary>
	private static Dictionary<int, int> GuardAddSilverConfig = new Dictionary<int, int>()
	{
		{1, 1250},
		{2, 1000},
		{3, 900}
	};
	/// <summary>
	/// These constants fill the guard_add and guard_add_2 labels as fixed rates instead of being
	/// read from the city config.
	/// </summary>
	private static readonly int SilverSpeed = 500;
	private static readonly int ProSilverSpeed = 2000;

	private dfControl TutorialControl;
	public static Dictionary<int , int> GuardAddRate = new Dictionary<int, int>()
	{
		{1, 50},
		{2, 30},
		{3, 20}
	};

	public static void Create(dfControl root, CityData data, Callback cb)
	{
		var view = root.AddPrefabConcentric("UIPanel/ZhuLuUI/city_info");
		ZhuLuCityInfoHandler cmp = view.AddComponent<ZhuLuCityInfoHandler>();
		cmp.data = data;
		cmp.config = ZhuLuViewHandler.CityConfig[data.CityID.ToString()] as JObject;	
		
		cmp.cb = cb;
	}
	
	private void InitCityInfo()
	{	
		gameObject.transform.Find("panel/title_bkg/city_name").GetComponent<dfLabel>().Text = StrDict.GetCityName(data.CityID);
		// A GuardID of 0 means no guard, so the guard slot keeps its prefab look. A non-zero ID
		// must exist in GameData.cortegeList.
		if(data.GuardID != 0)
		{
			var cortege = GameData.cortegeList[data.GuardID];
			var guardName = gameObject.FindCtl("panel/guard_panel/guard_icon/guard_name") as dfLabel;
			guardName.Text = CommonUtil.GetObjectName(4, cortege.typeID);
			guardName.SetQualityColor(cortege.Config.quality);
			var icon = gameObject.FindCtl("panel/guard_panel/guard_icon") as dfSprite;
			CommonUtil.SetIcon(icon, 4, cortege.typeID);
		}
		
		//default data
		string total = CommonUtil.Strcat("{0}/{1}", data.CurSilver, config["storage_volume"]);
		gameObject.transform.Find("panel/silver_panel/total_silver/value").GetComponent<dfLabel>().Text = total;
        gameObject.transform.Find("panel/silver_panel/base_silver/value").GetComponent<dfLabel>().Text = config["silver_coin_pre"].ToString();
		gameObject.transform.Find("panel/silver_panel/guard_add/value").GetComponent<dfLabel>().Text = (SilverSpeed).ToString();
        gameObject.transform.Find("panel/silver_panel/guard_add_2/value").GetComponent<dfLabel>().Text = ProSilverSpeed.ToString();

        // recommended_taishou is a cortege type id. It is used with object type 4 for the icon,
        // name and quality, and it also builds the CORTEGE_MEMOIRIST_ string key.
        int taishou = (int)config["recommended_taishou"];
		var icon1 = gameObject.FindCtl("panel/GuardInfo/icon") as dfSprite;
		CommonUtil.SetIcon(icon1, 4, taishou);
		var name = gameObject.transform.Find("panel/GuardInfo/name").GetComponent<dfLabel>();
		name.Text = CommonUtil.GetObjectName(4, taishou);
		name.SetQualityColor(CortegeProperty.GetCortegeConfig(taishou).quality);
		gameObject.transform.Find("panel/GuardInfo/desc").GetComponent<dfRichTextLabel>().Text = StrDict.GetStr(string.Format("CORTEGE_MEMOIRIST_{0}", taishou));
	}
	
	private void OnPutGuardResult (Dictionary<string, object> msg) 
	{
		WaitUIHandle.Stop(false);
		// On response_type 0 the shared CityData is changed in place, so anything else holding it
		// sees the new guard and HasGuard status. The panel is then refilled, cb runs and the
		// panel closes. Any other code only stops the wait indicator.
		if(msg["response_type"].ToInt() == 0)
		{
			data.GuardID = msg["cortege_id"].ToLong();
			data.status = CityStatus.HasGuard;
			InitCityInfo();
			cb();
			Destroy(gameObject);
		}
	}
	
	private void OnClickGuardIcon(dfControl control, dfMouseEventArgs mouseEvent)
	{
		AllCortegeList.Create(gameObject, data.CityID, AllCortegeList.OpenType.ChangeCityGuard);
	}

	private void OnClickCloseBtn(dfControl control, dfMouseEventArgs mouseEvent)
	{
		cb();
		Destroy(gameObject);
		// Unity's Destroy takes effect at the end of the frame, so this tutorial step (stage 6,
		// step 7) still runs while the object exists.
		Tutorial.GetInstance().ProcessExtra(6, 7, null, null,null);
	}

	void OnDestroy()
	{
		gameObject.transform.Find("close_2").GetComponent<dfControl>().Click -= OnClickCloseBtn;
		gameObject.transform.Find("close").GetComponent<dfControl>().Click -= OnClickCloseBtn;
		gameObject.transform.Find("panel/guard_panel/guard_icon").GetComponent<dfControl>().Click -= OnClickGuardIcon;
		gameObject.transform.Find("panel/ChangeGuard").GetComponent<dfControl>().Click -= OnClickGuardIcon;
        MsgHandler.UnRegistRequestFun(eMsgRequestType.eResPutGuard, OnPutGuardResult);
	}
	
	// Use this for initialization
	void Start () 
	{
		GetComponent<dfPanel>().ZOrder = 20;
		InitCityInfo();
		gameObject.transform.Find("close_2").GetComponent<dfControl>().Click += OnClickCloseBtn;
		gameObject.transform.Find("close").GetComponent<dfControl>().Click += OnClickCloseBtn;
		gameObject.transform.Find("panel/guard_panel/guard_icon").GetComponent<dfControl>().Click += OnClickGuardIcon;
		gameObject.transform.Find("panel/ChangeGuard").GetComponent<dfControl>().Click += OnClickGuardIcon;
		
		MsgHandler.RegistRequestFun(eMsgRequestType.eResPutGuard, OnPutGuardResult);

		Tutorial.CallbackFunc[] callbacks = new Tutorial.CallbackFunc[1];
		// Tutorial stage 6, step 4 gets a callback that clicks ChangeGuard, which opens the
		// cortege list for this city.
		callbacks[0] = (attr) =>
		{
			gameObject.transform.Find("panel/ChangeGuard").GetComponent<dfControl>().DoClick();
		};

		Tutorial.GetInstance().ProcessExtra(6, 4, callbacks, null, null);
	}
}
