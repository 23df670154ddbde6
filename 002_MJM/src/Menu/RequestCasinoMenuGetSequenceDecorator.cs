/*
 * Holds back a casino menu sequence until its data has been fetched from the server. OnEntry
 * starts a coroutine instead of entering the target. The coroutine waits for the casino menu
 * response under a busy indicator and converts it into modes, limits, casino level and fundage. It
 * passes these to the onSuccess callback and only then enters the target. Until then updates are
 * not forwarded and IsFinish stays false; on failure the decorator finishes at once and leads to
 * an error dialog followed by the main menu.
 */
using System;
using System.Linq;
using MJM.Sequence;
using MJM.Network;
using MJM.Network.Internal;
using UnityEngine;
using MJM.SystemUI;
using MJM;
using System.Collections.Generic;
using System.Collections;

namespace Menu
{
	/// <summary>
	/// カジノメニュー情報取得シーケンスデコレータ
	/// </summary>
	internal class RequestCasinoMenuGetSequenceDecorator : SequenceDecorator<MenuSequenceManager>
	{
		// 通信が成功したかどうか
		private bool isTargetBegin;

		// メインメニューへ戻るかどうか
		private bool needReturnMainMenu;

		// 通信成功時に呼ぶコールバック
		Action<List<CasinoModeMenu.ModeData>, CasinoModeMenu.Limit, int, CasinoDisp.Defines.Fundage> onSuccess;

		public RequestCasinoMenuGetSequenceDecorator(SequenceBase<MenuSequenceManager> target, Action<List<CasinoModeMenu.ModeData>, CasinoModeMenu.Limit, int, CasinoDisp.Defines.Fundage> onSuccess, MenuSequenceManager parent)
			: base(target, parent)
		{
			this.onSuccess = onSuccess;
		}

		//-----------------------------------------------------------------------
		public override void OnEntry()
		{
			// The target's OnEntry is deferred to the coroutine, which runs it after the data
			// arrives.
			this.parent.StartCoroutine(this.task());
		}
		public override void OnUpdate()
		{
			if (needReturnMainMenu)
			{
				return;
			}

			if (isTargetBegin)
			{
				base.OnUpdate();
			}
		}

		public override bool IsFinish()
		{
			if(needReturnMainMenu)
			{
				return true;
			}

			// Keeps the sequence alive while the request is still pending.
			if (!isTargetBegin)
			{
				return false;
			}

			return base.IsFinish();
		}

		private IEnumerator task()
		{
			var success = false;
			var modes = new List<CasinoModeMenu.ModeData>();
			CasinoModeMenu.Limit limit = null;
			int casinoLevel = 0;
			CasinoDisp.Defines.Fundage fundage = null;

			var received = false;
			ApplicationServerAPI.RequestCasinoMenuGet((success_, statusCode_, receiveData_) =>
			{
				received = true;
				success = success_;

				if (success_)
				{
					var getData = receiveData_.modeDataList;
					var playLimit = receiveData_.playLimit;

					var chipGoldData = receiveData_.chipGoldData;

					var playdata = receiveData_.playdata;

					// Each server entry becomes a ModeData with its id, game rule and config hash,
					// in the server's order.
					modes = getData.Select(it => new CasinoModeMenu.ModeData(it.ID, it.GameRule, it.ConfigHash)).ToList();

					// The rank limit integer is cast to DaniLevel.
					limit = new CasinoModeMenu.Limit(playLimit.PlayerNumLimitMessage, new DaniData((DaniLevel)playLimit.DaniLimit));
					casinoLevel = playdata.CasinoLevel;
					fundage = new CasinoDisp.Defines.Fundage(chipGoldData.MJChip, chipGoldData.Gold, chipGoldData.CasinoChip);
				}
			});

			// The busy indicator lasts only while the response is awaited; the request callback
			// sets received.
			using (new BusyAuth(this.GetType().Name))
			{
				while (!received)
				{
					yield return null;
				}
			}

			if (success)
			{
				// The callback runs before base.OnEntry, so the target already has its data when
				// it enters.
				this.onSuccess(modes, limit, casinoLevel, fundage);

				base.OnEntry();
				isTargetBegin = true;
			}
			else
			{
				// On failure the target is never entered.
				needReturnMainMenu = true;
			}
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			if(needReturnMainMenu)
			{
				return new MessageDialogSequence<MenuSequenceManager>("サーバーと通信できません。", MainMenu.Create(parent), parent);
			}

			return base.CreateNextSequence();
		}
	}
}
