/*
 * Polls the application server for purchase status while running: it sends a request, waits for
 * the reply, waits three minutes and repeats, storing whether purchasing is open and the current
 * campaign. Start launches the loop only when it is not already running; Stop ends it at its next
 * per-frame check.
 */
using UnityEngine;
using System.Collections;
using System;
using MJM.Network.Payment;
using System.Net;
using MJM.Network;

namespace MJM.InAppPurchase
{
	internal static class InAppPurchaseSettingManager
	{

		private static bool isRunning = false;
		private static bool isReceived = false;
		public static bool IsOpen{	get;	private set;}

		public static CampaignStatus Campaign {get ; private set;}

		/// <summary>
		/// 最新の設定を受信開始
		/// </summary>
		public static void Start()
		{
			if(isRunning == false)
			{
				isRunning = true;
				GlobalSceneManager.StartGlobalCoroutine(updateTask());
			}
		}

		/// <summary>
		/// 最新の設定を受信停止
		/// </summary>
		public static void Stop()
		{
			isRunning = false;
		}

		private static IEnumerator updateTask()
		{
			// The three minutes count from the reply, so one cycle lasts reply time plus three
			// minutes.
			TimeSpan updateSpan = new TimeSpan(0,3,0);

			while(isRunning)
			{
				isReceived = false;
                ApplicationServerAPI.RequestPurchaseStatus(onReceive);

				while(isReceived == false && isRunning)
				{
					yield return new WaitForEndOfFrame();
				}
				if(isRunning == false) //isRunningのValueがfalseになった場合は停止
				{
					yield break;
				}

				DateTime waitBegin = DateTime.Now;
				while(DateTime.Now - waitBegin < updateSpan && isRunning)
				{
					yield return new WaitForEndOfFrame();
				}
				if(isRunning == false)	//isRunningのValueがfalseになった場合は停止
				{
					yield break;
				}
			}
			yield break;
		}

		private static void onReceive(bool success,HttpStatusCode stat,bool isOpen,CampaignStatus campaignStat)
		{
			// A failed request reads as closed with CAMPAIGN_NOT_BEEN, whatever the other values
			// say.
			IsOpen = success && isOpen;
			Campaign = (success) ? campaignStat : CampaignStatus.CAMPAIGN_NOT_BEEN;
			isReceived = true;
		}
		
	}
}
