/*
 * Connects the game to a native Android account and payment SDK. Static methods send login,
 * logout, payment, role reports, web views and quit requests through the cached Unity activity
 * object. Private methods that take one string receive the native results and write them into the
 * shared userInfo, platformFlag and PlayerPrefs state. Startup runs Create: Awake reads the
 * environment and platform number, then setDebugAndInit sends the debug flag, and a "0" answer
 * leads on to SDK initialisation. platformFlag chooses the per-channel branch in many steps, from
 * the data packed into a payment to what Escape does. An iOS receipt is sent to the game server
 * only after the role and server that started the purchase are compared with the current ones.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using CommonExtensions;

/*
 * $ThirdPartyAPI:
 * $ @describe：1. 从GS获取应用内商品的价格及金币数
 * $ @describe：2. 从支付平台获取SDK初始化、获取登陆token流水号、使用token获取用户信息、调用支付、退出、获取订单信息等;
 * $ @describe：3. java->C#传参：
 * 				  a、方法体参数不能为空；
 * 				  b、JAVA方法不能为private；
 * 				  c、参数类型需一致
 */
public class ThirdPartyAPI : MonoBehaviour {
		/// <summary>
		/// Set to true by Logout on the YYB flags and by onLogoutCallback; nothing in this class
		/// sets it back to false.
		/// </summary>
		public static bool IsChangeAccout = false;
		//用户信息实体
		public static SDKUserInfo userInfo = new SDKUserInfo ();
		//支付信息实体，用于爱贝支付的自检
		public static PayInfo lastPayInfo;
		/// <summary>
		/// Starts as VersionController.PlatformNO in Awake and is replaced by the value the native
		/// side sends to onGetFlag; the code compares it with PlatformType values throughout.
		/// </summary>
		public static int platformFlag = 0;
		// The channels whose charge screen pays its own way: the YYB balance, or the App Store.
		public enum TestPlatformFlag {
				/// <summary>
				/// Each member takes the numeric value of a PlatformType member, so it can be
				/// compared directly with platformFlag.
				/// </summary>
				YouYiBao_Android = (int)PlatformType.PLATFORM_YYB,
				YouYiBao_IOS = (int)PlatformType.PLATFORM_IOS_QQ,
				APPSTORE = (int)PlatformType.PLATFORM_DRASALIA_IOS,
		}
		//支付平台调试开关及平台静态变量
		public static bool SDK_DEBUG = false;
		/// <summary>
		/// Filled once, on the first PLATFORM_LENOVO payment, from the "lenovo_product" string
		/// table and then reused for the session; it maps the server's product ids to the ids
		/// passed to the SDK.
		/// </summary>
		private static Dictionary<string, string> productIds = null;
		/// <summary>
		/// While true, a role or server mismatch on an iOS purchase shows a confirmation box before
		/// verifying; IOSPurchaseNgoreWarning clears it, and both an order reply on DRASALIA_IOS
		/// and OnDestroy set it again.
		/// </summary>
		private static bool isRemindPurchaseWarning = true;
		//商品的的价格及单位对应的OrderItemConfig
		private static Dictionary<string, OrderItemProperty> OrderConfigList = null;
		//当前输入框
		private static dfTextbox currentInputBox;

		// -----------------------------------
		//单例模式封装类的实例
		private static WeakReference _wrInstance = null;
		/// <summary>
		/// Reads back, through the ToOrigin extension, the component that Create stored in the weak
		/// reference; in this class only TestCall uses it, because the rest of the API is static.
		/// </summary>
		public static ThirdPartyAPI Instance {
				get{ return _wrInstance.ToOrigin<ThirdPartyAPI>();}
		}
		public static void TestCall (string method, params object[] args)
		{
				// Finds a method on this component by name, public or not, static or instance, and
				// invokes it on Instance; for a static method the target is ignored. When args is
				// null the lookup is by name alone, and an overloaded name such as Purchase then
				// makes GetMethod throw AmbiguousMatchException. Otherwise the runtime types of
				// args choose the overload, so TestCall("Purchase", "p1") finds Purchase(string).
				// TestCall("Logout") passes an empty array, not null, and so matches the
				// parameterless overload.
				System.Reflection.MethodInfo methodInfo = null;
				System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static;
				if (args == null) {
						methodInfo = Instance.GetType ().GetMethod (method,Flags);
				}else{
						Type[] paramType = new Type[args.Length];
						for(int i=0;i < args.Length; i++){
								paramType[i] = args[i].GetType();
						}

						methodInfo = Instance.GetType ().GetMethod (method,Flags,null, paramType,null);
				}

				methodInfo.Invoke (Instance,args);
		}

		// ---------------------for andriod-------------------
		private static AndroidJavaClass jc = null;
		/// <summary>
		/// Both fields are created once by InitAndroid and shared by every native call; jo is the
		/// current Unity activity, and its Java methods receive every SDK request.
		/// </summary>
		private static AndroidJavaObject jo = null;

		private static void InitAndroid(){
				// The null check means the lookup happens only once per process. Every entry point
				// calls InitAndroid first, so a call made before Create still has an object to
				// call on.
				if (jc == null) {
						jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
						jo = jc.GetStatic<AndroidJavaObject> ("currentActivity");
				}
		}

		public static void OpenWebViewOnAndroid(string request_url){
				InitAndroid ();
				jo.Call ("StartWebView" , request_url);
		}

		//----------------- public --------------------------
		public static void OpenWebViewOnIOS (string request_url)
		{

		}

		/// <summary>
		/// 打开应用内webView
		/// </summary>
		public static void OpenWebView (string url)
		{
				// OpenWebView always takes the Android route; OpenWebViewOnIOS has an empty body.
				OpenWebViewOnAndroid (url);
		}
		/// <summary>
		/// Unity runs Awake inside the AddComponent call in Create, so SDK_DEBUG and platformFlag
		/// are set before setDebugAndInit reads SDK_DEBUG. Any EnvType other than "Release" turns
		/// debug on; for example, "Test" gives true.
		/// </summary>
		private void Awake(){
				Debug.Log ("-----------------------ThirdParty_EnvType:"+VersionController.Instance.EnvType);
				SDK_DEBUG = VersionController.Instance.EnvType.Equals("Release") ? false : true;
				platformFlag = VersionController.Instance.PlatformNO;
		}
		private DeviceOrientation currentOrientation;
		/// <summary>
		/// Holds the exit dialog that Update creates on Escape; it is null until the first Escape
		/// and tests as null again after Cancel destroys it.
		/// </summary>
		private GameObject exitGame;
		private void Start(){
				currentOrientation = Input.deviceOrientation;
				// OnDestroy removes this handler with a new delegate of the same static method;
				// delegates compare by method and target, so the two are equal.
				MsgHandler.RegistRequestFun(eMsgRequestType.eMRT_yuenanInviteFacebook, new MsgHandler.MsgEventHandler(ReceiveYuenanInviteFacebook));
		}

		//创建单例ThirdPartyAPI
		public static void Create(){
				// Builds the persistent "ThirdParty" object. AddComponent runs Awake first, then
				// the weak reference is stored and SDK_setDebug is sent, and DontDestroyOnLoad
				// keeps the object across scene loads.
				GameObject gameObject = new GameObject ("ThirdParty");
				ThirdPartyAPI api = gameObject.AddComponent<ThirdPartyAPI> ();
				_wrInstance = new WeakReference (api);
				setDebugAndInit ();
				DontDestroyOnLoad (gameObject);
		}

		/// <summary>
		/// 解析商品配置信息
		/// </summary>
		private static void parseOrderConfig()
		{
				// Reads the price table that the game server stored under
				// eMSG_SERVICE_ORDER_PRICE. Each key is a numeric item id and each value a field
				// map. Each call builds a new OrderConfigList keyed by product id and drops the
				// old one. Two items with the same ProductId make Dictionary.Add throw
				// ArgumentException, and a non-numeric key makes Convert.ToInt32 throw
				// FormatException.
				Dictionary<string, object> OrderConfig = (Dictionary<string, object>)GameData.ServiceData[(int)eMsgEventID.eMSG_SERVICE_ORDER_PRICE];
				
				OrderConfigList = new Dictionary<string, OrderItemProperty> ();

				foreach( KeyValuePair<string, object> kv in OrderConfig ){

						OrderItemProperty OrderConfigItem = new OrderItemProperty ();

						OrderConfigItem.ItemId = Convert.ToInt32 (kv.Key);

						Dictionary<string, object> infopart = kv.Value.ToMsg();
						
						OrderConfigItem.ItemName = infopart [OrderConfigItem.MSG_ITEM_NAME].ToString ();
						
						OrderConfigItem.GoldCount = Convert.ToInt32 (infopart [OrderConfigItem.MSG_GOLD_COUNT]);
						OrderConfigItem.PlusCount = Convert.ToInt32 (infopart [OrderConfigItem.MSG_PLUS_COUNT]);
						OrderConfigItem.OrderMode = Convert.ToInt32 (infopart [OrderConfigItem.MSG_ORDER_MODE]);
						OrderConfigItem.FirstCharge = Convert.ToInt32 (infopart [OrderConfigItem.MSG_FIRST_CHARGE]);
						OrderConfigItem.ItemPrice = Convert.ToDouble (infopart [OrderConfigItem.MSG_ITEM_PRICE]);
						OrderConfigItem.ProductId = infopart [OrderConfigItem.MSG_PRODUCT_ID].ToString ();
						OrderConfigItem.ItemType = Convert.ToInt32 (infopart [OrderConfigItem.MSG_ITEM_TYPE]);

						OrderConfigList.Add (OrderConfigItem.ProductId, OrderConfigItem);
						
				}
		}

		void OnDestroy(){
				// Removes the order and invite handlers and sets the iOS purchase warning again,
				// because isRemindPurchaseWarning is static and would otherwise carry over to a
				// new instance.
				MsgHandler.UnRegistRequestFun(eMsgRequestType.eMRT_order_back, new MsgHandler.MsgEventHandler (ReceiveGSOrderBack));

				MsgHandler.UnRegistRequestFun(eMsgRequestType.eMRT_yuenanInviteFacebook, new MsgHandler.MsgEventHandler (ReceiveYuenanInviteFacebook));
				
				isRemindPurchaseWarning = true;
		}

		//----------------- private -------------------------
		private void startInit()
		{
				// Reached only from onSetDebugCallback with code "0", so SDK_init is sent only
				// after the native side has accepted the debug setting.
				Debug.Log ("SDKInit");
				InitAndroid ();
				jo.Call ("SDK_init");
				Debug.Log ("SDKInit Finished");
		}

		private static string HOST
		{
				// Uses index 3 of the host_addr config array; openGooglePlay opens the same entry.
				get { return JSONConfigManager.GetArrayConfigData ("host_addr") [3].ToString ();}
		}

		/// <summary>
		/// 浏览应用商店进行评论
		/// </summary>
		public static void openAppStore(){

		}

		/// <summary>
		/// 打开PC应用中心更新客户端
		/// </summary>
		public static void openGooglePlay(){
				InitAndroid ();
				// Passes that configured address to the native OpenWeb method.
				jo.Call ("OpenWeb" , JSONConfigManager.GetArrayConfigData ("host_addr") [3].ToString ());
		}


		//DoSDKAction
		public static void DoSDKAction(string action){
				// Rebuilds the price table before each forwarded action, so that a later
				// dealIOSPurchaseWarning can look up item prices; this needs the server's price
				// data to be present in GameData.ServiceData.
				parseOrderConfig ();
				InitAndroid ();
				jo.Call ("DoSDKAction" , action);
		}

		/// <summary>
		/// 调用SDK的Debug接口，并在SDK初始化之前调用(sdk demo)
		/// </summary>
		public static void setDebugAndInit()
		{
				Debug.Log ("------------------------------debugMode:"+SDK_DEBUG);
				Debug.Log("------------------------------start_setDebug");

				InitAndroid ();
				// Only the debug flag is sent here; initialisation follows in onSetDebugCallback
				// once the native side answers "0".
				jo.Call ("SDK_setDebug" , SDK_DEBUG);
		}

		public static void PrepareEvents()
		{
				// Registers the game-server handlers for order and pre-buy replies;
				// ReceiveGSOrderBack is not reached until this has run.
				MsgHandler.RegistRequestFun(eMsgRequestType.eMRT_order_back, new MsgHandler.MsgEventHandler (ReceiveGSOrderBack));
				MsgHandler.RegistRequestFun(eMsgRequestType.eMRT_prebuy_back, new MsgHandler.MsgEventHandler (ReceivePrebuyBack));
		}

		/// <summary>
		/// 登录支付平台形成session信息
		/// </summary>
		public static void Login()
		{
				// Every login path first clears the role-data flags, so that OnRoleDataEnd reports
				// the role once per new session. The YYB flags make no call here. WDJ shows a wait
				// box with 20 when offline and does not call the SDK. Every other flag calls
				// SDK_login.
				ResetRoleDataEndFlags();
				Debug.Log("SDKLogin");

				switch (platformFlag) {
				case (int)PlatformType.PLATFORM_YYB:
				case (int)PlatformType.PLATFORM_YYB_APPKEY:
						//不在平台Login函数完成调用登录
						break;
				case (int)PlatformType.PLATFORM_WDJ:
						if( !userInfo.online ){
								WaitUIHandle.Start(20, "wait_server_tip_default");
						}

						break;
				default:
						InitAndroid ();
						jo.Call ("SDK_login");
						break;
				}
				Debug.Log("SDKLogin-finish");
		}

		public static void LoginAgain()
		{
				// On the YYB flags a second login is not retried: an error hint is shown, the user
				// goes offline, and Logout runs, which also marks an account change. Other flags
				// call SDK_login again.
				ResetRoleDataEndFlags();
				Debug.Log("SDKLoginAgain");
				switch(platformFlag){
				case (int)PlatformType.PLATFORM_YYB:
				case (int)PlatformType.PLATFORM_YYB_APPKEY:
						CommonUtil.DisplayHint (StrDict.GetStr("yyb_login_error"));
						//登录错误情况下将登录状态置为离线
						userInfo.online = false;
						Logout();
						break;
				default:
						InitAndroid ();
						jo.Call ("SDK_login");
						break;

				}
				Debug.Log("SDKLoginAgain-finish");
		}

	public static void LoginWX()
	{
				// LoginWX and LoginQQ skip the platformFlag switch and always call their own
				// native login method.
				ResetRoleDataEndFlags();
				Debug.Log("SDKLogin");
				InitAndroid ();
				jo.Call ("SDK_login_WX");
				Debug.Log("SDKLogin-finish");
	}

	public static void LoginQQ()
	{
			ResetRoleDataEndFlags();
			Debug.Log("SDKLogin");
			InitAndroid ();
			jo.Call ("SDK_login_QQ");
			Debug.Log("SDKLogin-finish");			
	}

		///<summary>
		///清空与离线与账户相关的数据
		///</summary>
		public static void Logout ()
		{
				// Token and online state are cleared before the native call, so the client counts
				// as offline whatever the SDK later reports. On the YYB flags a logout also means
				// an account switch. SDK_logout is sent for every flag.
				userInfo.token = null;
				userInfo.online = false;

				switch ((PlatformType)platformFlag) {
				case PlatformType.PLATFORM_YYB:
				case PlatformType.PLATFORM_YYB_APPKEY:
						// 应用宝：logout将引起切换账号的行为
						IsChangeAccout = true;
						break;
				}
				Debug.Log ("SDKLogout");
				InitAndroid ();
				jo.Call ("SDK_logout");
				Debug.Log ("SDKLogout-finish");
		}

		/// <summary>
		/// 切换账号
		/// </summary>
		public static void SwitchAccount ()
		{
				InitAndroid ();
				// Only forwards the request; userInfo changes through the callbacks that follow.
				jo.Call ("SDK_switchAccount");
		}

	/// <summary>
	/// ios内购
	/// </summary>
	public static void Purchase (string productId)
	{
				// 3.21 Tid 2096 百度内购多马甲问题的预防措施：记录下发起内购的角色ID和所在服，
				// 在发起内购验证之前比较当前角色信息和已记录的角色信息是否相同，若不同取消本次内购验证
				string lastPurchaseRoleId = PlayerPrefs.GetString("lastIOSPurchaseRoleId");
				// Role and server ids are recorded only when no role id is stored, that is, on the
				// first purchase since the last verification, because IOSPurchaseRequestToGS
				// empties them. OnIosPurchaseCallback later compares them with the current role
				// and server.
				if (lastPurchaseRoleId == null || lastPurchaseRoleId.Equals("")) {
						PlayerPrefs.SetString ("lastIOSPurchaseRoleId", GameData.roleProperty.ID.ToString ());					
						PlayerPrefs.SetString ("lastIOSPurchaseAreaID", LoginSetting.Login_Data.LoginServer.ID.ToString ());
						PlayerPrefs.Save();
				}

				Dictionary<string, object> dicOrderTipsMsg = GameData.ServiceData [(int)eMsgEventID.btn_order_tips] as  Dictionary<string, object>;
				Dictionary<string, object> dicPurchaseArea = new Dictionary<string, object>();
				
				// purchase_area is optional; without it the dictionary stays empty and
				// purchaseIdStr stays an empty string.
				if (dicOrderTipsMsg.ContainsKey ("purchase_area")) {
						dicPurchaseArea = dicOrderTipsMsg ["purchase_area"] as  Dictionary<string, object>;
				} 
				
				string purchaseIdStr = string.Empty;
				// Keys are read in order as "1" through Count, so the map must use consecutive
				// keys starting at "1"; a gap raises KeyNotFoundException. Following the two
				// patterns, areas 7 and 9 under "1" and "2" give "/7/9/".
				for (int i = 1; i <= dicPurchaseArea.Count; i++) {
						purchaseIdStr = CommonUtil.Strcat ("{0}/{1}",purchaseIdStr,dicPurchaseArea [i.ToString()].ToString ());
						if (i == dicPurchaseArea.Count) {
								purchaseIdStr = CommonUtil.Strcat ("{0}/",purchaseIdStr);
						}
				}
				
				// Opens a wait box with 120, then calls the nine-argument overload with no order,
				// name, description or callback, count 1, price 0 and server 0; purchaseIdStr is
				// passed as attach.
				WaitUIHandle.Start(120, StrDict.GetStr("wait_itunes_store"));
				Purchase(null, null, null, 1, 0, null, 0, productId, purchaseIdStr);
	}

		public static void Purchase (Dictionary<string,object> msg)
		{
				// Takes the common arguments from the game server's order reply, lets the
				// channel's case fill the attach data and sometimes replace cbUrl or productId,
				// and passes everything to the nine-argument overload. The keys order_id,
				// pf_item_name, pf_item_desc, total_price, order_cb_host and product_id must all
				// be present, or the dictionary indexer throws KeyNotFoundException.
				Debug.Log("收到的支付请求内容:");
				Print.P(msg);


				string attachMsg = string.Empty;

				// 必选参数
				string order = msg["order_id"].ToString ();  
				string productName = msg["pf_item_name"].ToString();
				string productDes = msg["pf_item_desc"].ToString();

				// The ANZHI flags take the name and description from item_name and item_desc
				// instead.
				if (platformFlag == (int)PlatformType.PLATFORM_ANZHI || platformFlag == (int)PlatformType.PLATFORM_ANZHI_AD ) {
						productName = msg["item_name"].ToString();
						productDes = msg["item_desc"].ToString();
				}
				
				
				if (platformFlag == (int)PlatformType.PLATFORM_ANZHI || platformFlag == (int)PlatformType.PLATFORM_ANZHI_AD ) {
						productName = msg["item_name"].ToString();
						productDes = msg["item_desc"].ToString();
				}

				int productCount = 1;
				double productPrice = Convert.ToDouble (msg ["total_price"]);					 
				string cbUrl = msg ["order_cb_host"].ToString();
				string productId = msg["product_id"].ToString ();
				
				int appServerId = LoginSetting.Login_Data.LoginServer.ID;
				
				PlatformType  pType = (PlatformType)platformFlag;
				// Any flag that LoginSetting.IsCpsPlatform accepts is handled as PLATFORM_CPS, so
				// the cases below treat all such channels as one.
				if (LoginSetting.IsCpsPlatform((PlatformType)platformFlag)) {
						pType = PlatformType.PLATFORM_CPS;
				}
				switch (pType) {

				case PlatformType.PLATFORM_DRASALIA_ANDROID :
				case PlatformType.PLATFORM_DRASALIA_360 :
				case PlatformType.PLATFORM_DRASALIA_ANZHI :
				case PlatformType.PLATFORM_DRASALIA_BAIDU :
				case PlatformType.PLATFORM_CPS :
				{
						Debug.Log("----------------third cburl:" + msg ["order_cb_host"].ToString ());
						Debug.Log("----------------talretec cburl:" + msg ["garsatec_cb_host"].ToString ());
						// These channels are paid through garsatec_cb_host rather than
						// order_cb_host.
						cbUrl = msg ["garsatec_cb_host"].ToString ();
				}
				break;
				case PlatformType.PLATFORM_360:
				{
						// The attach data is a JSON object with the role id and game user name,
						// plus the channel account, app name, product id and exchange rate from
						// the reply.
						JObject ksJson = new JObject ();
						ksJson.Add ("userId", GameData.roleProperty.ID.ToString ());
						ksJson.Add ("userName", LoginSetting.Login_Data.UserName);
						ksJson.Add ("appName", msg ["app_name"].ToString ());
						ksJson.Add ("pfUserId", msg ["account_id"].ToString ());
						ksJson.Add ("pfUserName", msg ["account_name"].ToString ());
						ksJson.Add ("productId", msg ["product_id"].ToString ());
						ksJson.Add ("exchangeRate", msg ["exchange_rate"].ToString ());

						attachMsg = ksJson.ToString ();
				}
				break;
				case PlatformType.PLATFORM_VIVO:
				{
						// The attach data carries vivoOrder and accessKey as a JSON object.
						JObject vivoJson = new JObject ();
						vivoJson.Add ("vivoOrder", msg ["vivoOrder"].ToString ());//自有商户的订单号，vivoAccount非空时传入
						vivoJson.Add ("accessKey", msg ["accessKey"].ToString()); 
						attachMsg = vivoJson.ToString ();
				}
				break;
				case PlatformType.PLATFORM_DRASALIA_ANZHI_AD:
				{
						// This local jo is a JObject that hides the static AndroidJavaObject field
						// only inside this block; the native call at the end of the overload still
						// uses the field. All fifteen listed fields are copied from the reply as
						// strings.
						JObject jo = new JObject ();
						jo.Add ("app_id", msg ["app_id"].ToString ());
						jo.Add ("cp_order_id", msg ["cp_order_id"].ToString ());
						jo.Add ("uid", msg ["uid"].ToString ());
						jo.Add ("product_id", msg ["product_id"].ToString ());
						jo.Add ("product_subject", msg ["product_subject"].ToString ());
						jo.Add ("product_body", msg ["product_body"].ToString ());
						jo.Add ("product_unit", msg ["product_unit"].ToString ());
						jo.Add ("buy_amount", msg ["buy_amount"].ToString ());
						jo.Add ("product_per_price", msg ["product_per_price"].ToString ());
						jo.Add ("total_price", msg ["total_price"].ToString ());
						jo.Add ("create_time", msg ["create_time"].ToString ());
						jo.Add ("pay_type", msg ["pay_type"].ToString ());
						jo.Add ("sign", msg ["sign"].ToString ());
						jo.Add ("user_info", msg ["user_info"].ToString ());
						jo.Add ("sign_type", msg ["sign_type"].ToString ());
						attachMsg = jo.ToString ();
				}
				break;
				case PlatformType.PLATFORM_PP:
				{
						// The attach data is the account id, and the cbUrl argument carries
						// app_secret from the reply instead of a callback address.
						attachMsg = msg ["account_id"].ToString ();//userId;
						cbUrl = msg ["app_secret"].ToString ();
				}
				break;
				case PlatformType.PLATFORM_DRASALIA_YYB:
				{
						attachMsg = msg ["submit_time"].ToString ();//系统时间格式yyyyMMddHHmmss
				}
				break;
				case PlatformType.PLATFORM_WDJ_AD:
				{
						// The attach data is the reply's gold count as text.
						attachMsg = msg ["gold_count"].ToString ();
				}
				break;
				case PlatformType.PLATFORM_DRASALIA_UC:
				{
						JObject ucjson = new JObject ();
						// The attach JSON holds the balance from PROP_YUANBAO, "vip" followed by
						// the VIP level (level 3 gives "vip3"), the player level, the role name
						// and id, and the server name.
						ucjson.Add ("balance", GameData.GetRoleProperty (Convert.ToInt32(RolePropertyDef.PROP_YUANBAO)).ToString());
						ucjson.Add ("vip", string.Format ("vip{0}",GameData.GetRoleProperty (Convert.ToInt32(RolePropertyDef.PROP_VIPLEVEL))));
						ucjson.Add ("lv", GameData.PlayerLevel.ToString());
						ucjson.Add ("role_name", GameData.roleProperty.Name);
						ucjson.Add ("role_id", GameData.roleProperty.ID);
						ucjson.Add ("server_name", LoginSetting.Login_Data.LoginServer.Name);
						attachMsg = ucjson.ToString ();
				}
				break;
				case PlatformType.PLATFORM_IOS_QQ:
				{
						// The attach data joins the rate and a flag that is true only when
						// order_mode is "0"; bool.ToString gives "True" or "False", so rate "10"
						// with order_mode "0" gives "10@True".
						productName = msg ["item_name"].ToString ();
						string rateStr = msg ["rate"].ToString ();
						string orderModeStr = msg["order_mode"].ToString();
						bool orderMode = orderModeStr == "0" ? true : false;
						Debug.Log("rate is: "+rateStr);
						Debug.Log("order_mode is: "+orderMode);
						attachMsg = rateStr + "@" + orderMode;
				}
				break;
				case PlatformType.PLATFORM_LENOVO:
				{
						// Lenovo Too Many Product, ChangeToLivingMumbers
						if(productIds == null)
						{
								productIds = new Dictionary<string, string>();
								StrDict.InitDic(productIds,"lenovo_product");
								foreach(KeyValuePair<string,string> kv in productIds)
								{
										Debug.Log(kv.Key+"---"+kv.Value);
								}
						}
						
						// An id missing from the table ends the purchase with a hint before
						// lastPayInfo is changed or the SDK is called; a found id is replaced by
						// its mapped value, and attach is set to "100".
						if(!productIds.ContainsKey(msg["product_id"].ToString()))
						{
								CommonUtil.DisplayHint("Error-请联系服务器人员，更换商品环境为安卓（编号1）");
								Debug.LogError("Error-请联系服务器人员，更换Lenovo商品环境为安卓（编号1）");
								return;
						}
						productId = productIds[msg["product_id"].ToString()];
						attachMsg = "100";
				}
				break;
				case PlatformType.PLATFORM_WDJ:
				{
						attachMsg = "100";
				}
				break;
				}

				Debug.Log ("======================= order: "+order + " name: " + productName + " des: " + productDes + " count: " + productCount + " price: " + productPrice + " cbUrl: " + cbUrl + " productId: " + productId + " appServerId: " + appServerId + " attach: " + attachMsg);
				Purchase (order, productName, productDes, productCount, productPrice, cbUrl, appServerId, productId, attachMsg);
		}

	/// <summary>
	/// 调起支付界面传入参数，productId、cburl、purchase_dicArea(long)、username(long) 在此函数进行Long转String
	/// </summary>
	public static void Purchase (string order, string name, string des, int count, double price, string cbUrl, int appServerId, string productId, string attach)
	{
			// lastPayInfo is replaced on every call, before SDK_payment, so it always describes
			// the latest request, even one that the SDK then rejects.
			lastPayInfo = new PayInfo();
			lastPayInfo.order = order;
			lastPayInfo.name = name;
			lastPayInfo.des = des;
			lastPayInfo.count = count;
			lastPayInfo.price = price;
			lastPayInfo.cbUrl = cbUrl;
			lastPayInfo.appServerId = appServerId;
			lastPayInfo.productId = productId;
			lastPayInfo.attach = attach;

			Debug.Log ("invoke thirdparty purchase");

			InitAndroid ();
			// The argument order and types must match the Java SDK_payment method: count and
			// appServerId are passed as int and price as double.
			jo.Call ("SDK_payment" ,order, name, des, count, price, cbUrl, appServerId, productId, attach);
	}

	/// <summary>
	/// 角色信息上报SDK
	/// </summary>
	public static void ExtendInfoSubmit (string json)
	{
			// The SendRoleData helpers call this with a JSON string.
			InitAndroid ();
			jo.Call ("SDK_extendInfoSubmit" , json);
	}

		/// <summary>
		/// 退出sdk
		/// </summary>
		public static void Quit ()
		{
				InitAndroid ();
				// Only SDK_quit is sent; this method does not call Application.Quit.
				jo.Call ("SDK_quit");
		}

		/// <summary>
		/// 用户中心
		/// </summary>
		public static void UserCenter ()
		{
				InitAndroid ();
				jo.Call ("SDK_UserCenter");
		}

		/// <summary>
		/// 进入游戏，位于自定义登录界面已经登录之后
		/// </summary>
		public static void EnterGame ()
		{
				// Only PLATFORM_WDJ does anything, sending the login server id as a string; for
				// other flags the call has no effect.
				switch (platformFlag) {
				case (int)PlatformType.PLATFORM_WDJ:
					{
							InitAndroid ();
							int appServerId = LoginSetting.Login_Data.LoginServer.ID;
							jo.Call ("SDK_enterGame" , appServerId.ToString());
						break;
					}
				}
		}

		/// <summary>
		/// Facebook邀请
		/// </summary>
		public static void InviteFacebook ()
		{
				InitAndroid ();
				jo.Call ("SDK_inviteFacebook");
		}

		/// <summary>
	/// Facebook+1
	/// </summary>
	public static void PublishFacebook ()
	{
			InitAndroid ();
			jo.Call ("SDK_publishFacebook");
	}

	/// <summary>
	/// 社交平台分享按钮
	/// </summary>
	public static void SocialButton ()
	{
			InitAndroid ();
			jo.Call ("SDK_socialButton");
	}

	/// <summary>
	/// 调出自定义输入框
	/// </summary>
	public static void ShowInputTextView (dfTextbox input)
	{
	}
	/// <summary>
	/// 报角色创建信息
	/// </summary>
	public static void CreateRole ()
	{
			Debug.Log("AndroidCreateRole");
			// As in EnterGame, only PLATFORM_WDJ reports, with the server id as text.
			switch (platformFlag) {
			case (int)PlatformType.PLATFORM_WDJ:
					{
							InitAndroid ();
							int appServerId = LoginSetting.Login_Data.LoginServer.ID;
							jo.Call ("SDK_createRole", appServerId.ToString());
					}
					break;
			}
	}

	/// <summary>
	/// 广告商跟踪报角色创建信息
	/// </summary>
	public static void AdTrackReportCreateRole() {
	}

	/// <summary>
	/// IOS---处理内购验证结果
	/// </summary>
	public static void IOSDealPurchaseResult (string receiptMd5Str)
	{
						
	}

	/// <summary>
	/// GS服务器订单下单回调，用于读取指定的金币数、用户余额等。
	/// </summary>
	public static void ReceiveGSOrderBack (Dictionary<string, object> msg)
	{	
			// The wait box closes for any reply. Only response types 134, 135 and 136 count as a
			// completed order; other types cause nothing more.
			WaitUIHandle.Stop (false);
			int responseType = Convert.ToInt32 (msg ["response_type"]);
			Debug.Log ("ReceiveGSOrderBack....." + responseType);
			if (responseType == 134 || responseType == 135 || responseType == 136) {
					// 下单完成即充值完成
					// IOS内购结算直接回调135
					if (platformFlag == (int)PlatformType.PLATFORM_DRASALIA_IOS ) {
							// Only the DRASALIA_IOS flag re-arms the purchase warning here.
							IOSDealPurchaseResult (msg ["receipt_summary"].ToString ());
							Debug.Log("receipt_summary..........");
							isRemindPurchaseWarning = true;						
					}
					if (responseType == 135) {
							// For 135 the hint depends on item_type. Type 1 appends gold plus
							// bonus, so 60 and 6 show 66. Type 2 shows the "yueka_success" hint.
							// Other types show no hint.
							int gold = Convert.ToInt32 (msg ["gold_count"]);
							int plusGoldCount = Convert.ToInt32(msg["plus_count"]);
							int type = Convert.ToInt32(msg["item_type"]);
							if(type == 1){
									CommonUtil.DisplayHint (CommonUtil.Strcat (StrDict.GetStr ("order_gold_success"), gold + plusGoldCount));
							}else if(type == 2){
									CommonUtil.DisplayHint("yueka_success");
							}
					}
					//保证充值累计页面时刷新显示为最新数据
					ChongZhiLeiJiUI.RequestChongZLJMsg ();
			} 
	}

	public static void ReceivePrebuyBack (Dictionary<string, object> msg)
	{
			// 预留
	}
		
	public static void IOSPurchaseNgoreWarning ()
	{
			// Set as ClickOK in dealIOSPurchaseWarning, so it runs only after the player confirms
			// the warning.
			IOSPurchaseRequestToGS ();
			// Once the player accepts the warning, later mismatches verify without asking, until
			// an order reply on DRASALIA_IOS or OnDestroy re-arms it.
			isRemindPurchaseWarning = false;
	}
		
	public void dealIOSPurchaseWarning ()
	{
			// The price lookup needs OrderConfigList to be built and to contain
			// userInfo.IOSproductid. The cast drops the fraction, so 6.99 shows as 6. If the
			// player never confirms, nothing is sent and the stored role and area stay.
			if (isRemindPurchaseWarning) {
					MessageBoxUIHandle.ClickOK = IOSPurchaseNgoreWarning;
					int itemPrice = (int)OrderConfigList [userInfo.IOSproductid].ItemPrice;
					string contentStr = CommonUtil.Strcat (StrDict.GetStr ("ios_purchase_warning"), itemPrice);
					MessageBoxUIHandle.ShowMessageBox (contentStr, "tip_title");
			} else {
					IOSPurchaseRequestToGS ();
			}
	}

	/// <summary>
	/// 订单下单回调，判断是否成功下单
	/// </summary>
	private void OnIosPurchaseCallback (string code)
	{
			// iPhone
			WaitUIHandle.Stop (false);
			
			// Any code other than "0" only shows the failure hint with the code appended. On
			// success there are three cases. With nothing stored, the md5 is kept and the receipt
			// is verified at once. With a stored server equal to the current one, the receipt is
			// verified when the stored role matches or is empty; otherwise the player is asked
			// first. With a different server the player is always asked first. For example, stored
			// role "1001" on server "3" and current role 1002 on server 3 lead to the warning.
			if (code.Equals ("0")) {
					Debug.Log ("------------------------------ios purchase success----------------------------------");
					// 3.21 Tid 2096 百度内购多马甲问题的预防措施：记录下发起内购的角色ID和所在服，
					// 在发起内购验证之前比较当前角色信息和已记录的角色信息是否相同，若不同取消本次内购验证
					string lastIOSRoleID = PlayerPrefs.GetString ("lastIOSPurchaseRoleId");
					string lastIOSMd5Str = PlayerPrefs.GetString ("lastIOSPurchaseMd5");
					string lastIOSArea = PlayerPrefs.GetString ("lastIOSPurchaseAreaID");

					Debug.Log("lastRoleID:"+lastIOSRoleID);
					Debug.Log("lastmd5Str:"+lastIOSMd5Str);
					Debug.Log("lastArea:"+lastIOSArea);

					Debug.Log("nowRoleID:"+GameData.roleProperty.ID);
					Debug.Log("nowArea:"+LoginSetting.Login_Data.LoginServer.ID.ToString ()); 

					if ((lastIOSMd5Str == null || lastIOSMd5Str.Equals (string.Empty))
							&& (lastIOSRoleID == null || lastIOSRoleID.Equals (string.Empty))
							&& (lastIOSArea == null || lastIOSArea.Equals (string.Empty))) {
							// The md5 is stored only in this branch; nothing in this class clears
							// lastIOSPurchaseMd5.
							PlayerPrefs.SetString ("lastIOSPurchaseMd5", userInfo.IOSreceiptMd5);
							PlayerPrefs.Save ();
							IOSPurchaseRequestToGS ();	
					} else if (lastIOSArea.Equals (string.Empty) || lastIOSArea == null || lastIOSArea.Equals (LoginSetting.Login_Data.LoginServer.ID.ToString ())) {
							// 无左参则为客户端重启，直接验证
							if (lastIOSRoleID.Equals (GameData.roleProperty.ID.ToString ()) || lastIOSRoleID.Equals (string.Empty) || lastIOSRoleID == null) {
									// 无左参则为客户端重启，直接验证
									IOSPurchaseRequestToGS ();
							} else {
									// 同一区不同角色
									dealIOSPurchaseWarning ();
							}
					} else {
							// 切换在不同区
							dealIOSPurchaseWarning ();
					}
			} else {
					// 下单失败
					Debug.Log ("------------------------------ios purchase failed  error_code=" + code + "----------------------------------");
					CommonUtil.DisplayHint (CommonUtil.Strcat (StrDict.GetStr ("purchase_failed_tip"), code));
			}
	}
	/// <summary>
	/// 获取订单小票回调
	/// </summary>
	private void OnIosReceiptCallback (string receiptStr)
	{
			// Null or empty values are ignored here and in the md5 and product id callbacks, so
			// the previous value in userInfo is kept.
			if (receiptStr != null && receiptStr.Length > 0) {
					Debug.Log ("------------------------------ios receiptStr success----------------------------------");
					userInfo.IOSreceipt = receiptStr;
			}
	}

	/// <summary>
	/// 获取订单小票Md5值回调
	/// </summary>
	private void OnIosReceiptMd5Callback (string md5Str)
	{
			if (md5Str != null && md5Str.Length > 0) {
					Debug.Log ("------------------------------ios receiptMd5Str success----------------------------------");
					Debug.Log (md5Str);
					userInfo.IOSreceiptMd5 = md5Str;
			}
	}

	/// <summary>
	/// 获取订单productid回调
	/// </summary>
	private void OnIosProductIDCallback (string productidStr)
	{
			if (productidStr != null && productidStr.Length > 0) {
					Debug.Log ("------------------------------ios productidStr success----------------------------------");
					Debug.Log (productidStr);
					userInfo.IOSproductid = productidStr;
			}
	}
	/// <summary>
	/// 收到下单支付成功的消息后，由此方法向GS提交验证请求
	/// </summary>
	public static void IOSPurchaseRequestToGS ()
	{
			// PlayerPrefs 完成使用，下一次操作需清空
			PlayerPrefs.SetString ("lastIOSPurchaseRoleId", string.Empty);
			PlayerPrefs.SetString ("lastIOSPurchaseAreaID", string.Empty);
			PlayerPrefs.Save ();
			// Role and area were emptied before this check, so even a skipped verification resets
			// the comparison for the next purchase. When both receipt and product id are present,
			// report_order goes out with order_event 2 and an order_data text with both values
			// inserted as they are, e.g. {product_id="p1",receipt_data="abc"}.
			if (userInfo.IOSreceipt.Length == 0 || userInfo.IOSproductid.Length == 0) {
					Debug.Log ("------------------------------ios purchase failed IOSreceipt or IOSproductid is null  ----------------------------------");//用户不购买
			} else {
					int pay_event = 2;
					string orderData;
					orderData = "{product_id=\"" + userInfo.IOSproductid + "\",receipt_data=\"" + userInfo.IOSreceipt + "\"}";
					Dictionary<string, object> msg = new Dictionary<string, object> ();
					msg.Add ("order_event", pay_event);
					msg.Add ("order_data", orderData);
					Network.SendCommonMsg (eMsgEventID.report_order, msg);
			}
	}

	/// <summary>
	/// SDK的DEBUG回调，在此方法确认是否初始化SDK
	/// </summary>
	private void onSetDebugCallback (string code)
	{
			// Only code "0" leads on to SDK_init; any other answer leaves the SDK uninitialised,
			// and this method does not retry.
			if (code.Equals ("0")) {
					Debug.Log ("------------------------------DebugCallback----------------------------------");
					startInit ();
			}
	}

	/// <summary>
	/// SDK的初始化回调，空实现，若有增加初始化功能，修改此方法
	/// </summary>
	private void onInitCallback (string code)
	{
			if (code.Equals ("0")) {
					Debug.Log ("------------------------------init callback----------------------------------");
			}
	}

	/// <summary>
	/// 登录成功回调，调用SDK的获取token方法获取分配的token：sessionID
	/// </summary>
	private void onLoginCallback (string code)
	{
			// Codes other than "0" are ignored and any wait box stays open. On "0" the wait box
			// closes and the user goes online. The YYB flags then show the game's own login UI on
			// the "Login(Clone)" object instead of logging in.
			if (code.Equals ("0")) {
					WaitUIHandle.Stop (false);
					Debug.Log ("------------------------------login success----------------------------------");
					userInfo.online = true;
					
					switch (platformFlag) {
					case (int)PlatformType.PLATFORM_YYB:
					case (int)PlatformType.PLATFORM_YYB_APPKEY:
							GameObject.Find("Login(Clone)").GetComponent<LoginUIHandle>().ShowLoginUI();
							break;
					default:
							// A new session: the game logs in, and the role data of its answer is reported.
							GameBoot.LogOn();
							break;
					}
			}
	}

	/// <summary>
	/// 登出成功回调，空实现，若有增加登出功能，修改此方法
	/// </summary>
	private void onLogoutCallback (string code)
	{
			if (code.Equals ("0")) {
					// On "0" an account change is marked, the token is cleared, and the player is
					// sent back to the login UI.
					IsChangeAccout = true;
					userInfo.token = null;
					Debug.Log ("------------------------------logout success----------------------------------");
					MainUIHandle.ReturnToLoginUI ();
			}
	}

	/// <summary>
	/// 登出取消回调，空实现，若有增加登出功能，修改此方法
	/// </summary>
	private void onLogCancelCallback (string code)
	{
			if (code.Equals ("0")) {
					Debug.Log ("------------------------------logout cancel----------------------------------");
					// On "0" the user goes offline and the wait box closes.
					userInfo.online = false;
					WaitUIHandle.Stop (false);
			}
	}

	/// <summary>
	/// Refresh 支付平台续期成功的回调
	/// </summary>
	private void onRefreshCallback (string code)
	{					
			if (code.Equals ("0")) {
					Debug.Log ("------------------------------refresh token----------------------------------");
					// On the YYB flags each lookup is null-checked, so a refresh while no login UI
					// is loaded is accepted with nothing shown.
					switch (platformFlag) {
					case (int)PlatformType.PLATFORM_YYB:
					case (int)PlatformType.PLATFORM_YYB_APPKEY:
							GameObject go = GameObject.Find ("Login(Clone)");
							if (go != null) {
									LoginUIHandle lUI = go.GetComponent<LoginUIHandle> ();
									if (lUI != null) {
											lUI.ShowLoginUI ();
									}
							}
							break;
					}
			}
	}

	/// <summary>
	/// 支付调用回调，支付成功，SDK调用提供给支付平台的HttpHandler返回信息到GS
	/// </summary>
	private void onPayResultCallback (string code)
	{
			if (code.Equals ("0")) {
					Debug.Log ("------------------------------pay success----------------------------------");
					// 支付成功，需要由Android代码Post数据到GS的HttpHandler：CommonConst.THIRDPARTY_GS_LOCAL_HOST+"/event/order"
			} 
			// Code "1" closes the wait box. Code "0" and other codes leave it open, so after a
			// success the wait ends elsewhere, for example when ReceiveGSOrderBack stops it.
			if (code.Equals ("1")) {
					Debug.Log ("------------------------------pay fail----------------------------------");
					WaitUIHandle.Stop (false);
			}

			Debug.Log ("------------------------------pay success----------------------------------");
	}

		public void onYuenanPaymentCallback(string result){
				Print.P ("onYuenanPaymentCallback", result);
				// For the two YUENAN flags, the SDK result is forwarded to the game server with
				// order_id "0", price "0" and payment_type "nil"; other flags ignore the callback.
				switch ((PlatformType)platformFlag) {
				case PlatformType.PLATFORM_YUENAN:
				case PlatformType.PLATFORM_YUENAN_TW:
						Dictionary<string, object> msgReq = new Dictionary<string, object> ();
						msgReq.Add ("order_id", "0");
						msgReq.Add ("price", "0");
						msgReq.Add ("payment_type", "nil");
						msgReq.Add ("result",  result);
						Network.SendCommonMsg (eMsgEventID.eMSG_YUENAN_CHARGE_CALLBACK, msgReq);
						break;
				}
		}

		public void onYuenanInviteFacebookCallback(string result){
				Print.P ("onYuenanInviteFacebookCallback", result);
				switch ((PlatformType)platformFlag) {
				case PlatformType.PLATFORM_YUENAN:
				case PlatformType.PLATFORM_YUENAN_TW:
						// 邀请成功也发送16101
						WaitUIHandle.Start (20, "wait_server_tip_default");
						Dictionary<string ,object> msg = new Dictionary<string, object> ();	
						msg.Add ("result", result);
						Network.SendCommonMsg (eMsgEventID.eMSG_YUENAN_INVITE_FACEBOOK, msg);
						break;
				}
		}

		public static void ReceiveYuenanInviteFacebook(Dictionary<string, object> msg){
				
				// The wait box closes for any reply; the success hint shows only for EEC_OK.
				WaitUIHandle.Stop(false);
				int responseType = Convert.ToInt32 (msg ["response_type"]);
				if (responseType == (int)EErrorCode.EEC_OK) {
						int rewardCount = Convert.ToInt32 (msg ["count"]);
						CommonUtil.DisplayHint ("facebook_invite_success");
				} 
		}
	/// <summary>
	/// 对取消等待进行消息回调，用于取消SDK内部的等待UI事件
	/// </summary>
	private void onCancelWaitUI (string code)
	{
			if (code.Equals ("0")) {
					Debug.Log ("------------------------------cancel waiting----------------------------------");
					// On the YYB flags, while ChargeUIHandle.yyb_canPay is false, a cancel
					// restarts the YYB balance query instead of closing the wait box; other flags
					// simply close it.
					switch (platformFlag) {
					case (int)PlatformType.PLATFORM_YYB:
					case (int)PlatformType.PLATFORM_YYB_APPKEY:
							   //当从appserver查询订单处于未处理、未下挂两个状态时取消等待
							if (ChargeUIHandle.yyb_canPay) {
									WaitUIHandle.Stop (false);
							}
							//否则重复查询
							else {
									ChargeUIHandle.queryYYBYuerCircleStart();				
							}
							break;
					default:
							WaitUIHandle.Stop (false);
							break;
					}
			}
	}
	/// <summary>
	/// 获取支付平台标记，返回此标记进入相应平台的开发流程
	/// </summary>
	private void onGetFlag (string flag)
	{
			// The native flag replaces the value that Awake took from VersionController and is
			// written back so both agree; ClientActivate.CreateOnPfType then runs for the new
			// flag. A non-numeric flag makes Convert.ToInt32 throw FormatException, and the old
			// flag stays.
			platformFlag = Convert.ToInt32 (flag);
			VersionController.Instance.PlatformNO = platformFlag;
			Debug.Log ("------------------------------onGetFlag-" + platformFlag);

			ClientActivate.CreateOnPfType ();
	}

	/// <summary>
	/// 获取平台Resume标记
	/// </summary>
	private void onGetResumeFlag (string flag)
	{
			// The flag is only logged; each resume redraws all UI.
			dfGUIManager.RefreshAll (true);
			Debug.Log ("------------------------------onGetResumeFlag-" + flag);
	}

	/// <summary>
	/// 获取用户信息接口，提交角色信息至平台SDK
	/// </summary>
	private void onGetUserInfo (string code)
	{
			// On "0" the role id, name and level and the server id and name are sent to the native
			// setUserInfo as one JSON string, the same shape that SendRoleDataUca submits.
			if (code.Equals ("0")) {
					Debug.Log ("into c# getuserinfo");
					InitAndroid ();
					RoleProperty rolePro = GameData.roleProperty;
					ServerInfo serverPro = Network.GetServerInfo ();
					JObject json = new JObject ();
					json.Add ("roleId", rolePro.ID.ToString ());
					json.Add ("roleName", rolePro.Name);
					json.Add ("roleLevel", GameData.PlayerLevel.ToString ());
					json.Add ("zoneId", serverPro.ID);
					json.Add ("zoneName", serverPro.Name);
					string result = json.ToString ();
					jo.Call ("setUserInfo" , result);
			}			
	}

		private void setServerID(string param){
				InitAndroid();
				// param is not used; the native setServerID receives the login server id as an
				// int.
				int appServerId = LoginSetting.Login_Data.LoginServer.ID;
				jo.Call("setServerID" , appServerId);
		}

		private void getPrint(string log){
			Debug.Log(log);
		}

		private void getTokenCallback(string str){
				// This and the callbacks below copy one native string each into userInfo, and each
				// new call overwrites the previous value.
				userInfo.token = str;
				Debug.Log("------------------------getUserToken");
		}

		private void getRefreshTokenCallback(string str){
				userInfo.yyb_refresh_token = str;
				Debug.Log("------------------------getRefreshToken");
		}

		private void getIdCallback(string str){
				userInfo.userId = str;
				Debug.Log("-----------------------------getUserId:"+str);
		}

		private void getNameCallback(string str){
				userInfo.userName = str;
				Debug.Log("--------------------------------getUserName:"+str);
		}

	private void getInputTextCallback(string str){
			// The text goes both to userInfo.userName and to currentInputBox, and then the caret
			// moves to the end; currentInputBox must already be set.
			userInfo.userName = str;
			currentInputBox.Text = str;
			currentInputBox.MoveCursorToEnd();
	}

	private void getPFCallback(string str){
			userInfo.yyb_pf = str;			
	}
	
	private void getPFKeyCallback(string str){
			userInfo.yyb_pf_key = str;	
	}

	private void getPayTokenCallback(string str){
			userInfo.yyb_pay_token = str;
	}

		//Role data report state
		private static bool _roleDataEnd = false;
		private static bool _roleDataFromRole = false;
		private static bool _roleDataFromCortege = false;
		/// <summary>
		/// Every login entry calls this, so each new session can report role data again.
		/// </summary>
		private static void ResetRoleDataEndFlags(){
				_roleDataEnd = false;
				_roleDataFromRole = false;
				_roleDataFromCortege = false;
		}

		public static void OnRoleDataEnd(bool isRole, bool isCortege){
				// A flag that has been set stays set until the reset. For example, (true, false)
				// sets only the role flag and sends nothing; a later (false, true) completes both
				// and sends once; any further call does nothing until the next login.
				_roleDataFromRole = isRole ? true : _roleDataFromRole;
				_roleDataFromCortege = isCortege ? true : _roleDataFromCortege;
				if (_roleDataFromRole && _roleDataFromCortege && !_roleDataEnd) {
						_roleDataEnd = true;
						SendRoleData();
				}
		}

		private static void SendRoleData(){
				// Only UC, 360 and KUGOU submit role data; for other flags this does nothing.
				switch ((PlatformType)platformFlag) {
				case PlatformType.PLATFORM_UC:
						SendRoleDataUca();
						break;
				case PlatformType.PLATFORM_360:
						SendRoleData360a();
						break;
				case PlatformType.PLATFORM_KUGOU:
						SendRoleDataKGa();
						break;
				}
		}
		private static void SendRoleDataUca(){
				RoleProperty rolePro = GameData.roleProperty;
				ServerInfo serverPro = Network.GetServerInfo();		
				JObject json = new JObject ();
				json.Add ("roleId", rolePro.ID.ToString ());
				json.Add ("roleName", rolePro.Name);
				json.Add ("roleLevel", GameData.PlayerLevel.ToString ());
				json.Add ("zoneId", serverPro.ID);
				json.Add ("zoneName", serverPro.Name);
				string result = json.ToString ();
				ExtendInfoSubmit (result);
		}

		private static void SendRoleData360a(){
				RoleProperty rolePro = GameData.roleProperty;
				JObject json = new JObject ();
				// The 360 report carries only the team fight capacity, as "score".
				json.Add ("score", rolePro.TeamFightCapacity.ToString ());
				ExtendInfoSubmit (json.ToString ());
		}

		private static void SendRoleDataKGa(){
				RoleProperty rolePro = GameData.roleProperty;
				JObject json = new JObject ();
				json.Add ("roleId", rolePro.ID.ToString ());
				json.Add ("roleName", rolePro.Name);
				// roleLevel is added as the PlayerLevel value itself, while the UC report adds it
				// as text.
				json.Add ("roleLevel", GameData.PlayerLevel);
				ExtendInfoSubmit (json.ToString ());
		}

	/// <summary>
	/// The SDK has confirmed exit, so the dialog handlers, where the dialog was made, are detached
	/// before the app quits.
	/// </summary>
	private void closeGameCallback(string str) {
		// The null check covers the case where no dialog exists, such as flags whose Escape goes
		// straight to Quit.
		if (exitGame != null) {
			exitGame.transform.Find("MessageBox/Panel_back/ButtonOk").GetComponent<dfControl>().Click -= CloseGame;
			exitGame.transform.Find("MessageBox/Panel_back/ButtonCancel").GetComponent<dfControl>().Click -= Cancel;
		}
		Application.Quit ();
	}

	public void CloseGame(dfControl control, dfMouseEventArgs mouseEvent) {
				// The three DRASALIA flags send SDK_quit and then go on to detach and close the
				// app like the default path.
				switch ((PlatformType)platformFlag) {
				case PlatformType.PLATFORM_DRASALIA_WDJ:
				case PlatformType.PLATFORM_DRASALIA_WDJ_AD:
				case PlatformType.PLATFORM_DRASALIA_360_AD:
						Quit ();
					break;
				}

				// KUGOU leaves quitting to the SDK and returns without Application.Quit. The
				// DRASALIA channels above call Quit and then also close the app.
				if (platformFlag == (int)PlatformType.PLATFORM_KUGOU) {
						Quit ();
						return;
				}
		// Detaching uses the same child paths that Update used to attach the handlers.
		exitGame.transform.Find("MessageBox/Panel_back/ButtonOk").GetComponent<dfControl>().Click -= CloseGame;
		exitGame.transform.Find("MessageBox/Panel_back/ButtonCancel").GetComponent<dfControl>().Click -= Cancel;
		Application.Quit ();
	}

	public void Cancel(dfControl control, dfMouseEventArgs mouseEvent) {
		// Handlers are removed before Destroy. After destruction exitGame compares as null under
		// Unity's null check, so the next Escape builds a new dialog.
		exitGame.transform.Find("MessageBox/Panel_back/ButtonOk").GetComponent<dfControl>().Click -= CloseGame;
		exitGame.transform.Find("MessageBox/Panel_back/ButtonCancel").GetComponent<dfControl>().Click -= Cancel;
		Destroy (exitGame.gameObject);
		dfGUIManager.RefreshAll(true);
	}
	private void Update(){
		// On Escape the five listed flags hand the exit to the SDK through Quit. Other flags open
		// the exit dialog, and the null check prevents a second copy while one is shown.
		if(Input.GetKeyDown (KeyCode.Escape)){
				bool isExecuted = false;
				switch ((PlatformType)platformFlag) {
				case PlatformType.PLATFORM_360:
				case PlatformType.PLATFORM_LENOVO:
				case PlatformType.PLATFORM_I4:
				case PlatformType.PLATFORM_WDJ:
				case PlatformType.PLATFORM_UC:
						isExecuted = true;
						break;
				}
				if(isExecuted){
						Quit ();
						return;
				}

				if(exitGame == null){
						exitGame = Instantiate(ResourceManager.Instance.LoadResource("UIPanel/CommonPanel/ExitGame"))as GameObject;
						exitGame.transform.Find("MessageBox/Panel_back/ButtonOk").GetComponent<dfControl>().Click += CloseGame;
						exitGame.transform.Find("MessageBox/Panel_back/ButtonCancel").GetComponent<dfControl>().Click += Cancel;
				}
		}
	}
}
