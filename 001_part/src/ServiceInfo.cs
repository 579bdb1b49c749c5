/*
 * Builds two display strings for the service center from service data list 3. Sections "1" and "2"
 * each become a run of coloured titles, each followed by its content and a line break.
 * UpdateServiceInfo must run before the static properties are read; until then they are null.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServiceInfo
{
	private static ServiceInfo instance = null;

	private ServiceInfo()
	{
	}
	
	static string _serviceContent1 = null;
	public static string ServiceContent1
	{
		get
		{
			return _serviceContent1;
		}
	}
	
	static string _serviceContent2;
	public static string ServiceContent2
	{
		get
		{
			return _serviceContent2;
		}
	}
	
	public static void UpdateServiceInfo() 
	{
		int listType = 3;

		if(!(GameData.ServiceData.ContainsKey(listType))	)
		{
			// When the list is missing, the method logs and returns, leaving the previous strings
			// unchanged.
			CommonExtensions.Print.Ef("unable to find configlist:[{0}]", listType);
			return;	
		}
	
		Dictionary<string, object> settingData = GameData.ServiceData[listType] as Dictionary<string, object>;
		
		// Resetting to empty on each call keeps repeated updates from duplicating text, and a
		// missing section leaves its string empty.
		_serviceContent1 = string.Empty;
		if(settingData.ContainsKey ("1")){
			Dictionary<string,object> contentInf = settingData["1"] as  Dictionary<string,object>;;
			foreach ( KeyValuePair<string, object> kvpPair in contentInf )
			{
				Dictionary<string, object> serviceReciord = kvpPair.Value as Dictionary<string, object>;
				// In each record, field "1" is wrapped in a coloured span followed by two spaces,
				// and field "2" is followed by a line break tag. Records are appended in
				// dictionary enumeration order.
				string title = CommonUtil.Strcat( "<span style=\"color: #ECB162;\">{0}</span>  ",serviceReciord["1"] );
				string content = CommonUtil.Strcat( "{0}<br>",serviceReciord["2"] );
				_serviceContent1 = CommonUtil.Strcat( "{0}{1}{2}",_serviceContent1,title,content );				
			}	
		}
		
		_serviceContent2 = string.Empty;	
		if(settingData.ContainsKey ("2")){
			Dictionary<string,object> contentInf = settingData["2"] as  Dictionary<string,object>;;
			foreach ( KeyValuePair<string, object> kvpPair in contentInf )
			{
				Dictionary<string, object> serviceReciord = kvpPair.Value as Dictionary<string, object>;
				string title = CommonUtil.Strcat( "<span style=\"color: #ECB162;\">{0}</span>  ",serviceReciord["1"] );
				string content = CommonUtil.Strcat( "{0}<br>",serviceReciord["2"] );
				_serviceContent2 = CommonUtil.Strcat( "{0}{1}{2}",_serviceContent2,title,content );				
			}		
		}

	}
}
