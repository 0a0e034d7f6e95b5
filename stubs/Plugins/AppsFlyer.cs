// Stand-in for the AppsFlyer analytics SDK: keeps the ids it is given and logs the start of tracking.
using UnityEngine;

public class AppsFlyer
{
	private static string _customerUserID;
	private static string _appID;

	public static void setCustomerUserID(string id)
	{
		_customerUserID = id;
	}

	public static void setAppID(string appID)
	{
		_appID = appID;
	}

	public static void init(string devKey)
	{
		Debug.Log("AppsFlyer init: app " + _appID + ", customer " + _customerUserID);
	}
}
