/*
 * Builds the board's entries and drives the reach, resign and hand tile buttons. Each button has a
 * request field and a type field. Its flow coroutine records the type on entry and keeps running
 * while type equals request, so setting a new request ends the flow, and the per-frame step builds
 * the next flow from that request. Touch callbacks from the button components only set down, click
 * or select fields, which the flows read on their next step to switch animation triggers. Choosing
 * a hand tile writes the discard into mSutePaiId; the wait-animation flow then blanks that slot
 * and plays the drawn tile's arrival animation until its end state is reached.
 */
using System;
using System.Collections;
using UnityEngine;
using Selnolix.Mahjong;

namespace Selnolix
{
	/// <summary>
	/// GameManager の盤面・リーチボタン・降参ボタン・手牌ボタンの進行.
	/// ボタンはメインボタン(MainButtonFlow)と同じく, 要求(Request)が変わるたびに新しいフローを作る.
	/// </summary>
	public partial class GameManager : SingletonMonoBehaviour<GameManager>
	{
		#region 盤面

		/// <summary>
		/// 盤面(入球口・ランプ・玉・照明ナビ)と出口・降参ボタンを登録する.
		/// </summary>
		void MakeMainWindow()
		{
			SetEntry(EntryId.Board_Bg, "Board_Bg", EntryId.MainCanvas);
			SetEntry(EntryId.Board_Lamp, "LayerUp/Lamp", EntryId.Board_Bg);
			SetEntry(EntryId.Board_Ball, "LayerUp/Ball", EntryId.Board_Bg);
			// The ball layer starts hidden.
			SetActive(EntryId.Board_Ball, false);
			// 入球口の牌表示は牌IDごと
			for (int i = 0; i < JanPai.TYPE_MAX; i++)
			{
				mNameBuilder.Length = 0;
				mNameBuilder.AppendFormat("LayerUp/NyukyuNum/Null{0:D2}", i);
				// EntryId values from NyukyuNumList01 on must be consecutive, one per tile id:
				// tile id 5 gives entry NyukyuNumList01 + 5 at path LayerUp/NyukyuNum/Null05.
				SetEntry(EntryId.NyukyuNumList01 + i, mNameBuilder.ToString(), EntryId.Board_Bg);
			}
			// All markers start hidden.
			SetNyukyuBlack(null);

			SetEntry(EntryId.Arch_Navi, "Arch_Navi", EntryId.MainCanvas);
			SetEntry(EntryId.Arch_NaviTime, "LayerMiddle/NaviTime", EntryId.Arch_Navi);
			SetEntry(EntryId.Tumo_Telop, "TumoTelop", EntryId.MainCanvas);
			SetEntry(EntryId.Tehai_Effect, "TehaiEffect", EntryId.UnderCanvas);
			// This needs UI_Dora to be registered already; otherwise WS_doras is left empty.
			SetEntry(EntryId.WS_doras, "LayerMiddle/Doras", EntryId.UI_Dora);

			SetEntry(EntryId.BT_exit, "Exit", EntryId.TopCanvas);
			ExitButtonInit();

			ResignButtonInit();
		}

		/// <summary>
		/// 盤面の絵をゲームモードに合わせる.
		/// </summary>
		void BoardChange(GameMode mode)
		{
			// Any mode other than the two named below uses the first background.
			int trigger = ConstHash.SevenChallenge.BgChange1;
			if (mode == GameMode.ParenChallenge)
			{
				trigger = ConstHash.SevenChallenge.BgChange2;
			}
			else if (mode == GameMode.YakumanBonus)
			{
				trigger = ConstHash.SevenChallenge.BgChange3;
			}
			SetAnimeTrigger(EntryId.Board_Bg, trigger, true, true);
		}

		/// <summary>
		/// 入球口のうち pais に含まれる牌IDの表示(黒字)を出し, 他を消す. null ですべて消す.
		/// </summary>
		void SetNyukyuBlack(int[] pais = null)
		{
			for (int i = 0; i < JanPai.TYPE_MAX; i++)
			{
				GameObject obj = GetEntry(EntryId.NyukyuNumList01 + i);
				if (obj != null)
				{
					// A marker is visible only when its tile id appears in pais; e.g. {3, 10}
					// shows markers 3 and 10 and hides the rest.
					obj.SetActive(pais != null && Array.IndexOf(pais, i) >= 0);
				}
			}
		}

		/// <summary>
		/// 4枚揃って玉が増えた牌を記録する(BLANK_ID で解除).
		/// </summary>
		void SetPlusBallPai(PaiId pai_id)
		{
			mPlusBallPai = pai_id;
		}

		/// <summary>
		/// 残り牌の表示を元に戻す.
		/// </summary>
		void SetPaiBack()
		{
			SetNyukyuBlack(null);
			ResetPaiButtonGuide();
		}

		/// <summary>
		/// パレンチャレンジの連荘数を表示する.
		/// </summary>
		void SetParenCount(int count)
		{
			SetChildText(EntryId.UI_Right, "LayerMiddle/ParenCount", count);
		}

		/// <summary>
		/// パレンチャレンジの連荘演出(1～7連).
		/// </summary>
		void SetParenCountEffect(int count)
		{
			int[] ren = {
				ConstHash.SideUI.Challenge1ren, ConstHash.SideUI.Challenge2ren, ConstHash.SideUI.Challenge3ren,
				ConstHash.SideUI.Challenge4ren, ConstHash.SideUI.Challenge5ren, ConstHash.SideUI.Challenge6ren,
				ConstHash.SideUI.Challenge7ren,
			};
			if (0 < count)
			{
				// Counts above the table are clamped to the last effect, so 9 gives index 6, the
				// seventh; zero or less triggers nothing.
				SetAnimeTrigger(EntryId.UI_Right, ren[Math.Min(count, ren.Length) - 1], true, true);
			}
		}

		/// <summary>
		/// 役満ボーナスの総獲得枚数を表示する.
		/// </summary>
		void SetBonusCount(int coins)
		{
			SetChildText(EntryId.UI_Right, "LayerMiddle/BonusCoin", coins);
		}

		/// <summary>
		/// 役満ボーナスの連荘演出(1～5連).
		/// </summary>
		void SetBonusCountEffect(int count)
		{
			int[] ren = {
				ConstHash.SideUI.Bonus1ren, ConstHash.SideUI.Bonus2ren, ConstHash.SideUI.Bonus3ren,
				ConstHash.SideUI.Bonus4ren, ConstHash.SideUI.Bonus5ren,
			};
			if (0 < count)
			{
				// With five entries, a count of 8 plays the fifth effect.
				SetAnimeTrigger(EntryId.UI_Right, ren[Math.Min(count, ren.Length) - 1], true, true);
			}
		}

		void SetChildText(EntryId id, string path, int num)
		{
			GameObject obj = GetEntry(id);
			if (obj == null)
			{
				return;
			}
			// Does nothing when the entry or the child path is missing.
			Transform child = obj.transform.Find(path);
			if (child != null)
			{
				SetText(child.gameObject, num.ToString());
			}
		}

		/// <summary>
		/// 手牌のドラ(ura なら裏ドラ)に演出を出し, 演出の間待つ.
		/// </summary>
		IEnumerator SetDoraEffectAll(bool ura = false)
		{
			PaiId dora = ura ? mUraDraPaiId.mPaiId : mDraPaiId.mPaiId;
			bool found = false;
			// Only slots that have a button are checked, up to the shorter of the button list and
			// the tile array.
			for (int i = 0; i < mButtons.Count && i < mPais.Length; i++)
			{
				if (!mPais[i].IsBlank() && mPais[i].mPaiId == dora)
				{
					found = true;
					if (mButtons[i].mAnimater != null)
					{
						mButtons[i].SetAnime(ConstHash.PaiButton.DoraOn, ConstHash.PaiButton.DoraOn);
					}
				}
			}
			if (!found)
			{
				// With no dora tile in hand, the coroutine ends at once without waiting.
				yield break;
			}
			float wait = 1.0f;
			// Waits one second of frame time, cut short when mEffectSkip is set; e.g. at 30 fps
			// about 30 frames.
			while (0.0f < wait && !mEffectSkip)
			{
				wait -= Time.deltaTime;
				yield return null;
			}
		}

		/// <summary>
		/// 九蓮宝燈ナビの対象: 手牌に一番多い数牌の種類 (JanPai.TYPE_*).
		/// </summary>
		int ChurenNaviType()
		{
			int[] count = new int[3];
			foreach (Pai pai in mPais)
			{
				int id = (int)pai.mPaiId;
				// Only ids below TON count, and each block of nine ids is one suit: id 12 falls in
				// block 1.
				if (0 <= id && id < (int)PaiId.TON)
				{
					count[id / 9]++;
				}
			}
			// 牌IDは萬子・索子・筒子の順
			int[] types = { JanPai.TYPE_MANZU, JanPai.TYPE_SOZU, JanPai.TYPE_PINZU };
			int best = 0;
			for (int i = 1; i < count.Length; i++)
			{
				// The strict comparison keeps the earlier suit on ties, so a hand with no suited
				// tiles gives the first type.
				if (count[best] < count[i])
				{
					best = i;
				}
			}
			return types[best];
		}

		#endregion

		#region リーチ

		/// <summary>
		/// リーチ状態を表示する(復帰・ボーナスでの強制リーチ).
		/// </summary>
		void ForcedReach()
		{
			SetReachButton(ReachButtonType.Reach);
			SetAnimeTrigger(EntryId.Tehai_Hold, (int)AnimeName.Tehai_ShibariSet_Parent, true, true);
		}

		/// <summary>
		/// リーチの手牌固定表示を終える.
		/// </summary>
		void ExitReach()
		{
			if (IsAnimeState(EntryId.Tehai_Hold, -1149999042, 0))
			{
				SetAnimeTrigger(EntryId.Tehai_Hold, -2119750791);
			}
			mReachViewIndex = -1;
		}

		void ReachButtonInit()
		{
			GameObject ico = GetEntry(EntryId.BT_reach);
			ReachButton scr = ico.GetComponent<ReachButton>();
			if (scr == null)
			{
				scr = ico.AddComponent<ReachButton>();
			}
			// The returned collider is what the reach flows enable and disable.
			mReachButtonCollider = scr.Init(this);
			// Starting from None means the first flow, if it is the None flow, skips its out
			// trigger.
			mReachButtonType = ReachButtonType.None;
			mReachButtonController = ReachButtonChange(mReachButtonRequest);
		}

		public void SetReachButton(ReachButtonType button)
		{
			mReachButtonRequest = button;
		}

		private void ReachButtonFlow()
		{
			if (mReachButtonController != null && !mReachButtonController.MoveNext())
			{
				// A finished flow is replaced by one for the current request; the new flow's first
				// step runs on the next frame.
				mReachButtonController = ReachButtonChange(mReachButtonRequest);
			}
		}

		IEnumerator ReachButtonChange(ReachButtonType mode)
		{
			if (mode == ReachButtonType.ReachOff)
			{
				return ReachButtonFlow(mode, ConstHash.SideUI.ReachOffWait, ConstHash.SideUI.ReachOffPress, ConstHash.SideUI.ReachOffPush);
			}
			else if (mode == ReachButtonType.ReachOn)
			{
				return ReachButtonFlow(mode, ConstHash.SideUI.ReachOnWait, ConstHash.SideUI.ReachOnPress, ConstHash.SideUI.ReachOnPush);
			}
			else if (mode == ReachButtonType.Reach)
			{
				return ReachButtonFlowFix(mode);
			}
			return ReachButtonFlowNone(mode);
		}

		/// <summary>
		/// 押せるリーチボタン. 押すとオン/オフが入れ替わる.
		/// </summary>
		IEnumerator ReachButtonFlow(ReachButtonType mode, int wait, int press, int push)
		{
			// The slide-in trigger plays only when coming from a state without the button, so
			// toggling between on and off skips it and adds no frame.
			if (mReachButtonType != ReachButtonType.ReachOff && mReachButtonType != ReachButtonType.ReachOn)
			{
				SetAnimeTrigger(EntryId.UI_Reach, ConstHash.SideUI.ReachIn, true, true);
				yield return null;
			}
			mReachButtonType = mode;
			mReachButtonDown = false;
			mReachButtonPushType = ReachButtonType.None;

			SetAnimeTrigger(EntryId.UI_Reach, wait, true, true);
			mReachButtonCollider.enabled = true;

			// down holds the pressed flag seen on the previous step, so a trigger is sent only
			// when it changes.
			bool down = mReachButtonDown;
			// The loop ends when the request changes or a click records a push type;
			// ReachButtonClick does both at once.
			while (mReachButtonType == mReachButtonRequest && mReachButtonPushType == ReachButtonType.None)
			{
				yield return null;
				if (down != mReachButtonDown)
				{
					SetAnimeTrigger(EntryId.UI_Reach, mReachButtonDown ? press : wait, true, true);
				}
				down = mReachButtonDown;
			}
			mReachButtonCollider.enabled = false;

			// After a click, the push animation gets one frame before this flow ends and the
			// toggled request starts its own flow.
			if (mReachButtonPushType != ReachButtonType.None)
			{
				SetAnimeTrigger(EntryId.UI_Reach, push, true, true);
				yield return null;
			}
		}

		/// <summary>
		/// リーチ確定の表示. 押せない.
		/// </summary>
		IEnumerator ReachButtonFlowFix(ReachButtonType mode)
		{
			mReachButtonType = mode;
			mReachButtonDown = false;
			mReachButtonPushType = ReachButtonType.None;
			mReachButtonCollider.enabled = false;
			SetAnimeTrigger(EntryId.UI_Reach, ConstHash.SideUI.ReachFix, true, true);

			while (mReachButtonType == mReachButtonRequest)
			{
				yield return null;
			}
		}

		IEnumerator ReachButtonFlowNone(ReachButtonType mode)
		{
			if (mReachButtonType != ReachButtonType.None)
			{
				SetAnimeTrigger(EntryId.UI_Reach, 876292912, true, true);
			}
			mReachButtonType = mode;
			mReachButtonDown = false;
			mReachButtonPushType = ReachButtonType.None;
			mReachButtonCollider.enabled = false;

			while (mReachButtonType == mReachButtonRequest)
			{
				yield return null;
			}
		}

		public void ReachButtonDown(bool down)
		{
			mReachButtonDown = down;
		}

		public void ReachButtonClick()
		{
			if (mReachButtonType != ReachButtonType.ReachOff && mReachButtonType != ReachButtonType.ReachOn)
			{
				return;
			}
			// The push is recorded and the request flips, e.g. from ReachOff the next flow is
			// ReachOn.
			mReachButtonPushType = mReachButtonType;
			mReachButtonNext = (mReachButtonType == ReachButtonType.ReachOff) ? ReachButtonType.ReachOn : ReachButtonType.ReachOff;
			SetReachButton(mReachButtonNext);
		}

		#endregion

		#region 降参

		void ResignButtonInit()
		{
			SetEntry(EntryId.BT_end, "Resign", EntryId.UI_Right);
			SetEntry(EntryId.Resign_Ok, "LayerMiddle/Ok", EntryId.BT_end);
			SetEntry(EntryId.Resign_Ng, "LayerMiddle/Ng", EntryId.BT_end);

			// InitResignButton adds a ResignButton component when one is missing and gives it this
			// manager and the entry id.
			mResignButtonCollider = InitResignButton(EntryId.BT_end);
			mResignButtonColliderOk = InitResignButton(EntryId.Resign_Ok);
			mResignButtonColliderNg = InitResignButton(EntryId.Resign_Ng);
			mResignButtonType = ResignButtonType.None;
			mResignButtonController = ResignButtonChange(mResignButtonRequest);
		}

		BoxCollider2D InitResignButton(EntryId id)
		{
			GameObject ico = GetEntry(id);
			ResignButton scr = ico.GetComponent<ResignButton>();
			if (scr == null)
			{
				scr = ico.AddComponent<ResignButton>();
			}
			return scr.Init(this, id);
		}

		public void SetResignButton(ResignButtonType button)
		{
			mResignButtonRequest = button;
		}

		private void ResignButtonFlow()
		{
			if (mResignButtonController != null && !mResignButtonController.MoveNext())
			{
				mResignButtonController = ResignButtonChange(mResignButtonRequest);
			}
		}

		IEnumerator ResignButtonChange(ResignButtonType mode)
		{
			if (mode == ResignButtonType.Resign)
			{
				return ResignButtonFlow(mode);
			}
			else if (mode == ResignButtonType.Disable)
			{
				return ResignButtonFlowDisable(mode);
			}
			return ResignButtonFlowNone(mode);
		}

		/// <summary>
		/// 押せる降参ボタン. 押された後は確認(ResignSelect)が終わるまで待つ.
		/// </summary>
		IEnumerator ResignButtonFlow(ResignButtonType mode)
		{
			mResignButtonType = mode;
			mResignButtonDown = false;
			mResignButtonPushType = ResignButtonType.None;

			SetAnimeTrigger(EntryId.BT_end, ConstHash.ResignButton.Wait, true, true);
			mResignButtonCollider.enabled = true;

			bool down = mResignButtonDown;
			while (mResignButtonType == mResignButtonRequest && mResignButtonPushType == ResignButtonType.None)
			{
				yield return null;
				if (down != mResignButtonDown)
				{
					SetAnimeTrigger(EntryId.BT_end, mResignButtonDown ? ConstHash.ResignButton.PressOn : ConstHash.ResignButton.PressOff, true, true);
				}
				down = mResignButtonDown;
			}
			mResignButtonCollider.enabled = false;

			// After a push the flow stays alive with the collider off until ResignSelect clears
			// the push type or the request changes.
			if (mResignButtonPushType != ResignButtonType.None)
			{
				SetAnimeTrigger(EntryId.BT_end, ConstHash.ResignButton.Push, true, true);
				// 確認の結果が出るまで
				while (mResignButtonType == mResignButtonRequest && mResignButtonPushType != ResignButtonType.None)
				{
					yield return null;
				}
			}
		}

		IEnumerator ResignButtonFlowDisable(ResignButtonType mode)
		{
			mResignButtonType = mode;
			mResignButtonDown = false;
			mResignButtonPushType = ResignButtonType.None;
			mResignButtonCollider.enabled = false;
			// Disabled shows the button's waiting look but leaves it unclickable.
			SetAnimeTrigger(EntryId.BT_end, ConstHash.ResignButton.ButtonWait, true, true);

			while (mResignButtonType == mResignButtonRequest)
			{
				yield return null;
			}
		}

		IEnumerator ResignButtonFlowNone(ResignButtonType mode)
		{
			if (mResignButtonType != ResignButtonType.None)
			{
				SetAnimeTrigger(EntryId.BT_end, ConstHash.ResignButton.Out, true, true);
			}
			mResignButtonType = mode;
			mResignButtonDown = false;
			mResignButtonPushType = ResignButtonType.None;
			mResignButtonCollider.enabled = false;

			while (mResignButtonType == mResignButtonRequest)
			{
				yield return null;
			}
		}

		/// <summary>
		/// 降参の確認. はい/いいえを mResignButtonSelect に入れ, 押下状態を戻して終わる.
		/// </summary>
		IEnumerator ResignSelect()
		{
			// The selection is reset first; the loop below ends only when ResignButtonClick sets
			// Ok or Ng.
			mResignButtonSelect = ResignButtonType.None;
			mResignButtonDownOk = false;
			mResignButtonDownNg = false;

			SetActive(EntryId.Resign_Ok, true);
			SetActive(EntryId.Resign_Ng, true);
			SetAnimeTrigger(EntryId.BT_end, ConstHash.ResignButton.ButtonPush, true, true);
			mResignButtonColliderOk.enabled = true;
			mResignButtonColliderNg.enabled = true;
			// IsPointClick rejects every click while this flag is false.
			mPointClickOk = true;

			bool ok = false;
			bool ng = false;
			while (mResignButtonSelect == ResignButtonType.None)
			{
				yield return null;
				if (ok != mResignButtonDownOk)
				{
					SetAnimeTrigger(EntryId.Resign_Ok, mResignButtonDownOk ? ConstHash.ResignButton.PressYes : ConstHash.ResignButton.Yes, true, true);
				}
				if (ng != mResignButtonDownNg)
				{
					SetAnimeTrigger(EntryId.Resign_Ng, mResignButtonDownNg ? ConstHash.ResignButton.PressNo : ConstHash.ResignButton.No, true, true);
				}
				ok = mResignButtonDownOk;
				ng = mResignButtonDownNg;
			}
			mResignButtonColliderOk.enabled = false;
			mResignButtonColliderNg.enabled = false;

			// Any selection other than ResignOk is shown as No.
			SetAnimeTrigger(EntryId.BT_end, (mResignButtonSelect == ResignButtonType.ResignOk) ? ConstHash.ResignButton.Yes : ConstHash.ResignButton.No, true, true);
			yield return null;

			// Clearing the push type last releases ResignButtonFlow from its waiting loop.
			mResignButtonPushType = ResignButtonType.None;
		}

		public void ResignButtonDown(EntryId button, bool down)
		{
			if (button == EntryId.Resign_Ok)
			{
				mResignButtonDownOk = down;
			}
			else if (button == EntryId.Resign_Ng)
			{
				mResignButtonDownNg = down;
			}
			else
			{
				// Any other id is treated as the main resign button.
				mResignButtonDown = down;
			}
		}

		public void ResignButtonClick(EntryId button)
		{
			if (button == EntryId.Resign_Ok)
			{
				mResignButtonSelect = ResignButtonType.ResignOk;
			}
			else if (button == EntryId.Resign_Ng)
			{
				mResignButtonSelect = ResignButtonType.ResignNg;
			}
			else if (mResignButtonType == ResignButtonType.Resign)
			{
				mResignButtonPushType = ResignButtonType.Resign;
			}
		}

		/// <summary>
		/// 降参のテロップ.
		/// </summary>
		IEnumerator TelopResign()
		{
			mEffectSkip = false;
			AssetBundle commonAsset = GetAssetBundle(AssetBundlePath.E000Common);
			// SetEntry then looks the instance up by the name ResultTelop under MainCanvas, so the
			// prefab must carry that name.
			InstantiatePrefab(commonAsset, DataLoadId.ResultTelop, EntryId.MainCanvas, true);
			SetEntry(EntryId.Telop_Resign, "ResultTelop", EntryId.MainCanvas);
			SetAnimeTrigger(EntryId.Telop_Resign, 536730749);
			// The end state is first checked one frame after the trigger.
			yield return null;
			while (!IsAnimeStateEnd(EntryId.Telop_Resign, 1517197805, 4) && !mEffectSkip)
			{
				// A touch skips the rest; mEffectSkip is cleared afterwards so it cannot cut later
				// effects short.
				if (IsTouch())
				{
					mEffectSkip = true;
				}
				yield return null;
			}
			mEffectSkip = false;
		}

		#endregion

		#region 手牌ボタン

		public bool IsPaiPointerEnter(int pointerId, int index)
		{
			if (!IsPointerEnter(pointerId))
			{
				return false;
			}
			if (mPaiButtonType == PaiButtonType.Sute)
			{
				// リーチ中はツモ牌しか選べない
				return !mIsReach || index == mReachSuteIndex;
			}
			// In Shoot mode every tile accepts the pointer; all other modes accept none.
			return mPaiButtonType == PaiButtonType.Shoot;
		}

		public void ResetPaiPointerId(int pointerId)
		{
			ResetPointerId(pointerId);
		}

		public void OnPaiEnter(Animator anime, int index)
		{
			mPaiSelectAnime = anime;
			mPaiSelectIndex = index;
			mPaiUpSelectIndex = index;
		}

		public void SetPaiZoomObject(MyPaiButton button, int index)
		{
			mPaiZoomObject = button;
			mPaiEnterFrame = PaiZoomObjectWait;
		}

		public void ResetPaiZoomObject()
		{
			mPaiZoomObject = null;
		}

		public void OnPaiClick(Animator anime, int index)
		{
			if (mPaiButtonType == PaiButtonType.Sute)
			{
				// Only the first choice per Sute flow counts, because mIsPaibuttonSute stays set
				// until the wait-animation flow clears it.
				if (!mIsPaibuttonSute && (!mIsReach || index == mReachSuteIndex))
				{
					PaiButtonFlowSuteClick(anime, ConstHash.PaiButton.Tap1, index);
				}
			}
			else if (mPaiButtonType == PaiButtonType.Shoot)
			{
				mPaiUpSelectIndex = index;
			}
		}

		public void OnPaiFlick(Animator anime, int index)
		{
			if (mPaiButtonType == PaiButtonType.Sute && !mIsPaibuttonSute && (!mIsReach || index == mReachSuteIndex))
			{
				PaiButtonFlowSuteClick(anime, ConstHash.PaiButton.Swipe, index);
			}
		}

		/// <summary>
		/// index の牌を今回捨てる牌にする.
		/// </summary>
		void PaiButtonFlowSuteClick(Animator anime, int hash, int index)
		{
			// Blank or out-of-range slots are ignored, so tapping an empty slot does nothing.
			if (index < 0 || mPais.Length <= index || mPais[index].IsBlank())
			{
				return;
			}
			mSutePaiId.Set(mPais[index]);
			// The index is stored as well, so PaiButtonFlowWaitAnime can blank that slot.
			mSutePaiId.SetIndex(index);
			mPaiSuteIndex = index;
			mIsPaibuttonSute = true;
			if (anime != null && anime.isActiveAndEnabled)
			{
				anime.ResetTriggerAll();
				anime.SetTrigger(hash);
			}
		}

		/// <summary>
		/// 手牌ボタンの演出が終わっているか.
		/// </summary>
		bool AnimePaiButtonEnd()
		{
			// True only when no arrival animation is pending and the hand flow matches its
			// request.
			return mWaitPaiAnime == 0 && mPaiButtonType == mPaiButtonRequest;
		}

		/// <summary>
		/// 手牌を待機表示にする.
		/// </summary>
		void SetPaiWait()
		{
			foreach (MyPaiButton button in mButtons)
			{
				if (button != null && button.mAnimater != null)
				{
					button.SetAnime(ConstHash.PaiButton.StateTehaiOn, ConstHash.PaiButton.TehaiOn);
				}
			}
		}

		void SetPaiButtonCollider(bool sute)
		{
			for (int i = 0; i < mButtons.Count; i++)
			{
				// A slot is clickable when enabling, when it holds a tile, and, during reach in
				// Sute mode, when it is the reach discard slot; e.g. in reach with mReachSuteIndex
				// 13 only slot 13 is enabled.
				bool enable = sute && !mPais[i].IsBlank() && (!mIsReach || mPaiButtonType != PaiButtonType.Sute || i == mReachSuteIndex);
				mButtons[i].SetCollider(enable);
			}
		}

		/// <summary>
		/// 捨て牌を選ぶ.
		/// </summary>
		IEnumerator PaiButtonFlowSute(PaiButtonType mode)
		{
			mPaiButtonType = mode;
			mIsPaibuttonSute = false;
			mPaiUpSelectIndex = -1;
			mPointClickOk = true;
			// The type is set before this call because SetPaiButtonCollider reads mPaiButtonType
			// for the reach rule.
			SetPaiButtonCollider(true);

			while (mPaiButtonType == mPaiButtonRequest)
			{
				yield return null;
			}
			// Leaving the flow turns all colliders off and clears the zoom object and the
			// selection.
			SetPaiButtonCollider(false);
			ResetPaiZoomObject();
			mPaiUpSelectIndex = -1;
		}

		/// <summary>
		/// 打ち出し待ちの間, 手牌を選んで見られる.
		/// </summary>
		IEnumerator PaiButtonFlowSet(PaiButtonType mode)
		{
			mPaiButtonType = mode;
			mPaiUpSelectIndex = -1;
			SetPaiButtonCollider(true);

			while (mPaiButtonType == mPaiButtonRequest)
			{
				yield return null;
			}
			SetPaiButtonCollider(false);
			ResetPaiZoomObject();
			mPaiUpSelectIndex = -1;
		}

		/// <summary>
		/// 捨てた牌を手牌から外し, ツモ牌の演出(SetTsumoHai)が終わるまで進める.
		/// </summary>
		IEnumerator PaiButtonFlowWaitAnime(PaiButtonType mode)
		{
			mPaiButtonType = mode;
			SetPaiButtonCollider(false);
			ResetPaiZoomObject();

			// The chosen discard slot is blanked once, on entry, and its button plays the off
			// animation.
			if (mIsPaibuttonSute)
			{
				mIsPaibuttonSute = false;
				int index = mSutePaiId.mIndex;
				if (0 <= index && index < mPais.Length)
				{
					mPais[index].SetBlank();
					if (index < mButtons.Count && mButtons[index].mAnimater != null)
					{
						mButtons[index].SetAnime(ConstHash.PaiButton.StateTehaiOff, ConstHash.PaiButton.TehaiOff);
					}
				}
			}

			while (mPaiButtonType == mPaiButtonRequest)
			{
				// A nonzero mWaitPaiAnime means an arrival animation is pending: the first pass
				// starts it on the drawn tile's button, and later passes watch for
				// mWaitPaiAnimeState.
				if (mWaitPaiAnime != 0)
				{
					if (mPaiAnime == null)
					{
						Animator anime = null;
						if (0 <= mWaitPaiTusmoIndex && mWaitPaiTusmoIndex < mButtons.Count)
						{
							// ツモ牌の枠は空きとして隠れているので, 絵を入れて出す
							UpdatePaiImageDirect(mWaitPaiTusmoIndex);
							anime = mButtons[mWaitPaiTusmoIndex].mAnimater;
						}
						if (anime == null || !anime.isActiveAndEnabled)
						{
							// 演出できる牌が無い
							mWaitPaiAnime = 0;
						}
						else
						{
							mPaiAnime = anime;
							mPaiAnime.ResetTriggerAll();
							mPaiAnime.SetTrigger(mWaitPaiAnime);
						}
					}
					else if (!mPaiAnime.isActiveAndEnabled || mPaiAnime.GetCurrentAnimatorStateInfo(0).shortNameHash == mWaitPaiAnimeState)
					{
						mWaitPaiAnime = 0;
						mPaiAnime = null;
					}
				}
				yield return null;
			}
		}

		/// <summary>
		/// 局の終わり. 手牌を終了表示にする.
		/// </summary>
		IEnumerator PaiButtonFlowEnd(PaiButtonType mode)
		{
			mPaiButtonType = mode;
			SetPaiButtonCollider(false);
			ResetPaiZoomObject();
			foreach (MyPaiButton button in mButtons)
			{
				if (button != null && button.mAnimater != null)
				{
					button.SetAnime(ConstHash.PaiButton.StateGameEnd, ConstHash.PaiButton.GameEnd);
				}
			}

			while (mPaiButtonType == mPaiButtonRequest)
			{
				yield return null;
			}
		}

		IEnumerator PaiButtonFlowNone(PaiButtonType mode)
		{
			mPaiButtonType = mode;
			SetPaiButtonCollider(false);
			ResetPaiZoomObject();

			while (mPaiButtonType == mPaiButtonRequest)
			{
				yield return null;
			}
		}

		#endregion
	}
}
