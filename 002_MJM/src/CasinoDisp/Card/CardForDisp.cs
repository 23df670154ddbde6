/*
 * Displays one playing card as stacked animation players: a base player for the back or open card
 * animation, a face player with the card picture, and an optional black mask. The face and the
 * mask are pinned to the base's CARD__POS layer, so whenever the base player is rebuilt the face
 * has to be pinned again. Open, Close and the Animation methods swap the base composition, set its
 * playback range by marker, and update CardStatus either at once or, via a coroutine, after the
 * FLIP marker's duration. Dispose stops any pending status change before it frees the players.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AEU = DraveBex;

namespace CasinoDisp.Card
{
	public class CardForDisp : IDisposable
	{
		/// <summary>カードパック種別</summary>
		public enum CardPack
		{
			NORMAL = 0, DOUBLE
		}

		/// <summary>状態</summary>
		public enum Status
		{
			CLOSED = 0, CLOSED_TO_OPEN, OPEN, BLINK, OPEN_TO_CLOSED
		}


		/// <summary>カード情報</summary>
		public CardInfo Info { get; private set; }
		/// <summary>カードパック</summary>
		private CardPack m_pack;
		/// <summary>基本となる優先順位</summary>
		private readonly int m_base_priority;
		/// <summary>基本となるスクリーン</summary>
		private readonly DraveBex.AEScreens m_screen;

		/// <summary>状態IDを取得</summary>
		public Status CardStatus { get { return m_current_status; } }
		/// <summary>
		/// Set directly by setStatusChangeOnStart, or later by the delayed coroutine once a flip
		/// has run its length.
		/// </summary>
		private Status m_current_status;


		/// <param name="pack">カードパック</param>
		/// <param name="info">カード情報</param>
		/// <param name="posture">カード初期向き</param>
		/// <param name="base_priority">基本優先度</param>
		/// <param name="screen">AEマネージャ・スクリーンタイプ</param>
		/// <exception cref="Exception"/>
		public CardForDisp(CardPack pack, CardInfo info, CardDefines.Posture posture, int base_priority, DraveBex.AEScreens screen)
		{
			m_pack = pack;
			Info = info;
			m_base_priority = base_priority;
			m_screen = screen;

			// The base is built before the face so that snapFaceToBase finds both players; CLOSE
			// starts on the closed composition, and any other posture starts on the open one.
			if (posture == CardDefines.Posture.CLOSE) createBaseParts(Status.CLOSED);
			else createBaseParts(Status.OPEN);

			createFaceParts(info);

			snapFaceToBase();
		}
		public virtual void Dispose()
		{
			// The pending coroutine is stopped first so it cannot write a status into a card that
			// has already been disposed.
			deleteStateChangeTask();

			disposeBaseParts();
			disposeFaceParts();
			disposeMaskParts();
		}

		protected Rect GetBaseRect()
		{
			switch (m_current_status)
			{
				case Status.CLOSED_TO_OPEN:
				case Status.OPEN_TO_CLOSED:
				default:
					return DraveBex.Conversion.AEItemToRect(DraveBex.Misc.GetMyCamera(m_base.gameObject), m_base);
			}
		}
		public void SnapToAELayer(AEU.PlayerBase sourcePlayer, string sourceLayerName)
		{
			DraveBex.AEFunctions.SnapToAELayer(sourcePlayer, sourceLayerName, m_base);
		}

		/// <param name="info">カード情報</param>
		public void ChangeFace(CardInfo info)
		{
			// Info is assigned only after the new face is built, so if createFaceParts throws,
			// Info still holds the previous card.
			disposeFaceParts();
			createFaceParts(info);
			snapFaceToBase();

			Info = info;

			if (m_current_status == Status.BLINK) Open();	// 点滅中にカードが変わった時は表向きの状態に戻す
		}
		/// <param name="info">カード情報</param>
		/// <param name="pack">カードパック</param>
		public void ChangeFace(CardInfo info, CardPack pack)
		{
			// The pack has to be stored before the rebuild because getCardFaceCompName reads
			// m_pack to choose JOKER_D over JOKER.
			m_pack = pack;
			ChangeFace(info);
		}

		/// <summary>裏面の状態を変更</summary>
		/// <param name="status">状態</param>
		public void ChangeBase(Status status)
		{
			// createBaseParts makes a brand-new player, so the old parent and local transform are
			// saved here and copied back afterwards, which keeps the card in place on screen.
			Transform parent = m_base.transform.parent;
			Vector3 pos = m_base.transform.localPosition;
			Quaternion rot = m_base.transform.localRotation;
			Vector3 scale = m_base.transform.localScale;

			disposeBaseParts();
			createBaseParts(status);

			m_base.transform.parent = parent;
			m_base.transform.localPosition = pos;
			m_base.transform.localRotation = rot;
			m_base.transform.localScale = scale;

			// The face was pinned to the disposed base and must be pinned to the new one.
			snapFaceToBase();
		}

		/// <summary>位置を変えずにカードを裏返しに</summary>
		public void Close()
		{
			// Plays the new base from time zero and pauses it at once, so the card rests on its
			// first frame; setting the status also cancels any flip-end change that is still
			// pending.
			ChangeBase(Status.CLOSED);
			setupPlayNoMarker(m_base);
			m_base.Pause();

			setStatusChangeOnStart(Status.CLOSED);
		}
		/// <summary>位置を変えずにカードを表に</summary>
		public void Open()
		{
			ChangeBase(Status.OPEN);
			setupPlayNoMarker(m_base);
			m_base.Pause();

			setStatusChangeOnStart(Status.OPEN);
		}

		/// <summary>カードを開いた状態にして点滅させる</summary>
		public void OpenWithBlink()
		{
			// AnimationOpenWithBlink sets the LOOP range and schedules BLINK; the jump below skips
			// the flip, and setStatusChangeOnStart then cancels that schedule and sets BLINK
			// immediately.
			AnimationOpenWithBlink();

			// LOOPの最初から見せる
			AE.Marker mk_loop = m_base.composition.FindMarkerByComment("LOOP");
			m_base.currentTime = mk_loop.time;

			setStatusChangeOnStart(Status.BLINK);
		}

		/// <summary>カードを開けている状態(Face)から裏向き(Posture)になる様子をビジュアルで再生</summary>
		public void AnimationClose()
		{
			ChangeBase(Status.OPEN_TO_CLOSED);
			// Only the FLIP range is played, and ClampForever holds its last frame.
			setupPlayFlipMarker(m_base);

			// Order matters: setStatusChangeOnStart clears any pending task, so it must run before
			// addStatusChangeOnFlipEnd, or it would cancel the task that was just added.
			setStatusChangeOnStart(Status.OPEN_TO_CLOSED);
			addStatusChangeOnFlipEnd(m_base, Status.CLOSED);
		}
		/// <summary>カードを裏向き(Posture)から開けた状態(Face)になる様子をビジュアルで再生</summary>
		/// <param name="speed">再生速度</param>
		public void AnimationOpenWithoutBlink(float speed = 1f)
		{
			ChangeBase(Status.CLOSED_TO_OPEN);
			setupPlayFlipMarker(m_base);
			// The speed is set after setupPlayFlipMarker, which resets it to 1, and before
			// addStatusChangeOnFlipEnd, which reads it to scale the delay.
			m_base.speed = speed;

			setStatusChangeOnStart(Status.CLOSED_TO_OPEN);
			addStatusChangeOnFlipEnd(m_base, Status.OPEN);
		}
		/// <summary>カードを裏向き(Posture)から開けた状態(Face)になる様子をビジュアルで再生後、点滅させる</summary>
		public void AnimationOpenWithBlink()
		{
			ChangeBase(Status.CLOSED_TO_OPEN);
			// The LOOP range plays on wrap Loop, but the switch to BLINK is still timed by the
			// FLIP marker's duration.
			setupPlayLoopMarker(m_base);

			setStatusChangeOnStart(Status.CLOSED_TO_OPEN);
			addStatusChangeOnFlipEnd(m_base, Status.BLINK);
		}

		/// <summary>再生時間を同期</summary>
		public void SyncAuthTime(CardForDisp in_src)
		{
			// Copies the play position from another card so both cards run in step; each player is
			// copied only when both cards have one.
			if (m_base != null && in_src.m_base != null) { m_base.currentTime = in_src.m_base.currentTime; }
			if (m_face != null && in_src.m_face != null) { m_face.currentTime = in_src.m_face.currentTime; }
		}


		#region マスク
		public void SetBlackMask()
		{
			createMaskParts();
		}
		public void RemoveBlackMask()
		{
			disposeMaskParts();
		}
		#endregion


		#region for Face
		/// <summary>カード識別に対応したコンポジション名を取得</summary>
		/// <returns>null:対応コンポジションなし</returns>
		/// <exception cref="Exception"/>
		private string getCardFaceCompName(CardPack pack, CardInfo info)
		{
			// Builds a suit letter followed by a two-digit rank: HEART with Symbol cast to 7 gives
			// "H07", and SPADE with 12 gives "S12".
			string name = string.Empty;

			// 未定義
			if (info.Suit == CardDefines.Suit.Unknown && info.Symbol == CardDefines.Symbol.Unknown)
			{
				// A card whose suit and symbol are both Unknown gets no face player.
				return null;
			}
			// ジョーカー
			if (info.Symbol == CardDefines.Symbol.JOKER)
			{
				// Jokers ignore the suit; the pack alone picks the composition.
				if (pack == CardPack.DOUBLE) return "JOKER_D";
				else return "JOKER";
			}

			// 数字変換
			int rank = (int)info.Symbol;
			// 数字が不正
			if (rank < 1 || 13 < rank)
			{
				// The cast Symbol value must lie between 1 and 13, or no face composition is
				// named.
				return null;
			}

			// スートを追加
			switch (info.Suit)
			{
				case CardDefines.Suit.SPADE: name += "S"; break;
				case CardDefines.Suit.DIAMOND: name += "D"; break;
				case CardDefines.Suit.HEART: name += "H"; break;
				case CardDefines.Suit.CLUB: name += "C"; break;

				default:
					// Any suit outside the four listed also gives null.
					return null;
			}

			// 数字を文字列に変換して追加
			name += string.Format("{0:D02}", rank);

			return name;
		}
		#endregion

		#region for Base
		/// <summary>優先順第一 | 裏表を収めておくプレイヤー</summary>
		private DraveBex.AEPlayer m_base;
		/// <summary>
		/// Handle of the running delayed status change; null when none is pending.
		/// </summary>
		private Coroutine m_state_change_task;

		private void createBaseParts(Status status)
		{
			AEAuthScreenManager em = DraveBex.AEFunctions.GetAEManager(m_screen);
			DraveBex.AEPlayer player = null;
			switch (status)
			{
				case Status.OPEN:
				case Status.BLINK:
				case Status.OPEN_TO_CLOSED:
					// The statuses split between two base compositions: the open-side ones here
					// and the closed-side ones below. A status outside both groups leaves m_base
					// null.
					player = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.HAZURE_URA, em);
					break;

				case Status.CLOSED:
				case Status.CLOSED_TO_OPEN:
					player = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.URA_ATARI, em);
					break;

				default:
					break;
			}
			if (player != null)
			{
				// New players start paused and looping at the card's base priority; the face uses
				// base+1 and the mask uses base+2.
				player.priority = m_base_priority;
				player.wrapMode = AEU.WrapMode.Loop;
				player.Pause();
			}
			m_base = player;
		}

		private void disposeBaseParts()
		{
			if (m_base != null)
			{
				m_base.Dispose();
				m_base = null;
			}
		}
		#endregion

		#region for Face
		/// <summary>優先順第二 | 表面を収めておくプレイヤー</summary>
		private DraveBex.AEPlayer m_face;

		/// <param name="info">カード情報</param>
		/// <exception cref="Exception"/>
		private void createFaceParts(CardInfo info)
		{
			string comp_name = getCardFaceCompName(m_pack, info);

			AEAuthScreenManager em = DraveBex.AEFunctions.GetAEManager(m_screen);
			// A null name leaves m_face null, because callers dispose it first, and snapFaceToBase
			// then skips pinning.
			if (comp_name == null) return;

			DraveBex.AEPlayer face_player = DraveBex.AEItemCreator.CreateAEPlayar(comp_name, DraveBex.FileSets.CASINO.CASINO_POKER.FileSet, em);
			face_player.priority = m_base_priority + 1;
			face_player.wrapMode = AEU.WrapMode.Loop;
			face_player.Pause();

			m_face = face_player;
		}

		private void disposeFaceParts()
		{
			if (m_face != null)
			{
				m_face.Dispose();
				m_face = null;
			}
		}
		#endregion

		#region for Mask
		/// <summary>優先順第三 | マスクプレイヤー</summary>
		private DraveBex.AEPlayer m_mask;

		private void createMaskParts()
		{
			// Disposing first means repeated SetBlackMask calls replace the mask rather than stack
			// a second one.
			disposeMaskParts();

			AEAuthScreenManager em = DraveBex.AEFunctions.GetAEManager(m_screen);

			DraveBex.AEPlayer mask_player = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_POKER.CompList.CARD_BLACK, DraveBex.FileSets.CASINO.CASINO_POKER.FileSet, em);
			mask_player.priority = m_base_priority + 2;
			mask_player.wrapMode = AEU.WrapMode.Loop;
			mask_player.Pause();

			m_mask = mask_player;

			// With no base player, the mask is still created but left unpinned.
			if (m_base != null)
			{
				AE.ILayer pos_layer = m_base.composition.FindLayerByName("CARD__POS");
				DraveBex.AEFunctions.SnapToAELayerPermanent(m_base, pos_layer, m_mask, false, true);
			}
		}

		private void disposeMaskParts()
		{
			if (m_mask != null)
			{
				m_mask.Dispose();
				m_mask = null;
			}
		}
		#endregion

		#region About Layer
		private void snapFaceToBase()
		{
			if (m_face != null && m_base != null)
			{
				AE.ILayer posLayer = m_base.composition.FindLayerByName("CARD__POS");

				DraveBex.AEFunctions.SnapToAELayerPermanent(m_base, posLayer, m_face, false, true);
			}
		}
		#endregion


		#region About Time Parameter Setup
		private void setupPlayFlipMarker(DraveBex.AEPlayer player)
		{
			// Limits playback to the FLIP marker's range, then resets the speed to 1 and plays
			// from 0.
			DraveBex.AEFunctions.SetTimeRangeByMarker(player, "FLIP");
			player.wrapMode = AEU.WrapMode.ClampForever;

			player.speed = 1.0f;
			player.Seek(0.0f);
			player.Play();
		}
		private void setupPlayLoopMarker(DraveBex.AEPlayer player)
		{
			DraveBex.AEFunctions.SetTimeRangeByMarker(player, "LOOP");
			player.wrapMode = AEU.WrapMode.Loop;

			player.speed = 1.0f;
			player.Seek(0.0f);
			player.Play();
		}

		private void setupPlayNoMarker(DraveBex.AEPlayer player)
		{
			// Clears any marker range so the whole composition plays.
			DraveBex.AEFunctions.RestTimeRange(player);

			player.speed = 1.0f;
			player.Seek(0.0f);
			player.Play();
		}
		#endregion

		#region About State Change
		/// <summary>
		/// Cancelling first means a status scheduled by an earlier animation cannot later overwrite
		/// the new one.
		/// </summary>
		private void setStatusChangeOnStart(Status status)
		{
			deleteStateChangeTask();
			m_current_status = status;
		}
		private void addStatusChangeOnFlipEnd(DraveBex.AEPlayer player, Status status)
		{
			AE.Marker mk_flip = player.composition.FindMarkerByComment("FLIP");
			// The delay is the FLIP marker's length divided by the speed, with the speed floored
			// at 0.1: a 0.5 s marker at speed 2 gives 0.25 s, and at speed 0.05 it gives 5 s.
			addStateChangeTask(status, mk_flip.duration * (1 / Mathf.Max(0.1f, player.speed)));
		}

		private void addStateChangeTask(Status status, float delay_sec)
		{
			// A zero or negative delay applies the status at once without starting a coroutine.
			if (delay_sec <= 0)
			{
				m_current_status = status;
				return;
			}

			m_state_change_task = CoroutineBeh.StartCoroutine(stateChangeTask(status, delay_sec));
		}
		private System.Collections.IEnumerator stateChangeTask(Status status, float delay_sec)
		{
			yield return new WaitForSeconds(delay_sec);
			m_current_status = status;
			// Clearing the handle lets deleteStateChangeTask skip a coroutine that has already
			// finished.
			m_state_change_task = null;
		}

		private void deleteStateChangeTask()
		{
			if (m_state_change_task != null)
			{
				CoroutineBeh.StopCoroutine(m_state_change_task);
				m_state_change_task = null;
			}
		}
		#endregion
	}
}
