/*
 * Starts InAppPurchaseManager with the behaviour, then turns each JSON message into a PluginEvent
 * from its "event_name" field and passes it on with the decoded table.
 */
using System.Collections;
using MJM.InAppPurchase;
using MJM.InAppPurchasePlugin;
using UnityEngine;

/// <summary>
/// IAP実現用のビヘイビアです．
/// </summary>
internal class InAppPurchaseBeh : MonoBehaviour, IInAppPurchaseEventHandler
{
	void Start ()
	{
		InAppPurchaseManager.Start ();
	}
	
	public void OnDelegateHandler (string message)
	{
		Hashtable jsonObj = NewJSON.JsonDecode (message) as Hashtable;
		string eventName = MJM.JSONUtil.GetStringFromJSON(jsonObj, "event_name");
		// Enum.Parse throws when the name is missing or matches no PluginEvent member.
		PluginEvent pluginEvent = (PluginEvent)System.Enum.Parse (typeof(PluginEvent), eventName);
		InAppPurchaseManager.OnDelegateHandler (pluginEvent, jsonObj);
	}
}
