/*
 * Builds the modal window shown before joining a private-match table: room key, owner, a rule
 * icon, up to four detail lines, OK and cancel buttons, and a password field when the table
 * requires one. Everything is created in the constructor and placed by snapping to named layers of
 * the window's player, which is itself snapped to a layer of the caller's base image. A
 * full-screen mask is created with priority 13 beside the window's 14. Callers subscribe through
 * OnPushOKButton and OnPushCancelButton, read Password, and call Dispose to release every widget.
 */
#region Using Namespace
using System;
using UnityEngine;

using MJM;
using MJM.Internal;
using MJM.Network;
using MJM.Network.Playdata;
using MJM.OfficialInfo;
using MJM.Sequence;
using MJM.SystemUI;

using AEIF = AE;
using AEWF = AEWidget.Footage;
using AEU = DraveBex;
#endregion

namespace Menu.PV
{
	internal class GroupInfoWindow : IDisposable
	{
		#region Defines
		/// <summary>
		/// Shared by both buttons' labels.
		/// </summary>
		private static readonly int fontSize = 24;						//!< デフォルトフォントサイズ.
		/// <summary>
		/// Subtracted from the composition width to get the widest a detail line may be before it
		/// is squeezed.
		/// </summary>
		private static readonly int detailTextMargin = 40;				//!< 詳細テキストに適用されているマージン.
		#endregion


		#region Variables
		private PVGroupMatchInfo info;			//!< 管理対象の卓情報.
		private DraveBex.AEPlayer basePlayer = null;		//!< ベースとなるプレイヤー.
		private CommonButton okButton = null;			//!< OKボタン.
		private CommonButton cancelButton = null;		//!< キャンセルボタン.
		private AEWF.FontFootage roomName = null;		//!< ルーム名表示用テキスト.
		private AEWF.FontFootage ownerName = null;		//!< 設定者名表示用テキスト.
		private AEWidget.AEWidgetTextField passTextField = null;	//!< パスワード入力用テキストフィールド.
		private FullScreenMaskSprite mask = null;		//!< 画面マスク.
		#endregion


		#region Properties
		/// <summary>
		/// Both button properties dereference the buttons, so they are only usable before Dispose
		/// nulls them.
		/// </summary>
		public AEWidget.EventHandlerObject OnPushOKButton { get { return this.okButton.OnDown; } }
		public AEWidget.EventHandlerObject OnPushCancelButton { get { return this.cancelButton.OnDown; } }
		/// <summary>
		/// True exactly when the constructor created a field, which follows groupInfo.NeedPassword.
		/// </summary>
		public bool NeedPassword { get { return (this.passTextField != null); } }
		public string Password { get { return (this.NeedPassword) ? this.passTextField.WriteTargetText : string.Empty; } }
		#endregion


		#region Methods
		public GroupInfoWindow(PVGroupMatchInfo groupInfo, DraveBex.AEPlayer baseImagePlayer)
		{
			this.info = groupInfo;

			this.basePlayer = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.GAME_ONLINE.CompList.ROOM_WIN, DraveBex.FileSets.MENU.GAME_ONLINE.FileSet, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
			this.basePlayer.priority = 14;
			this.basePlayer.wrapMode = AEU.WrapMode.Loop;
			DraveBex.AEFunctions.SnapToAELayer(baseImagePlayer, DraveBex.FileSets.MENU.GAME_ONLINE.CompList.ROOM_WIN + "__POS", this.basePlayer.transform);
			GroupInfoWindow.SetVisibleRuleLayer(this.info.Mode, this.basePlayer);
			this.basePlayer.Play();

			// 卓情報テキストの更新.
			this.roomName = this.basePlayer.FindTextLayer("ROOM__TEXT");
			if(this.roomName != null)
			{
				this.roomName.Text = info.Key;
			}
			this.ownerName = this.basePlayer.FindTextLayer("NAME__TEXT");
			if(this.ownerName != null)
			{
				this.ownerName.Text = info.Owner;
			}
			// All four layers must exist, because they are written below without null checks; they
			// are cleared first so unused lines show nothing.
			var detailTexts = new AEWF.FontFootage[]{
				this.basePlayer.FindTextLayer("NAIYO1__TEXT"),
				this.basePlayer.FindTextLayer("NAIYO2__TEXT"),
				this.basePlayer.FindTextLayer("NAIYO3__TEXT"),
				this.basePlayer.FindTextLayer("NAIYO4__TEXT")
			};
			foreach(var text in detailTexts)
			{
				text.Text = string.Empty;
			}

			int detailMaxWidth = (int)this.basePlayer.composition.width - detailTextMargin;
			// Null details give no lines, leaving all four layers empty.
			var detailStrings = (groupInfo.Details == null) ? new string[0] : groupInfo.Details.Split('\n');

			// index walks the detail strings while i walks the layers, and the first layer is
			// skipped when a password is needed. For "a\nb\nc\nd" with a password, layers 2–4 get
			// a, b and c and d is dropped; without one all four fit, and any fifth line is
			// dropped.
			int index = 0;
			for(int i = 0; i < detailTexts.Length; ++i)
			{
				if(groupInfo.NeedPassword && i == 0)
				{
					continue;
				}
				if(index >= detailStrings.Length)
				{
					break;
				}
				detailTexts[i].Text = detailStrings[index++];
				AdjustTextScale(detailTexts[i], detailMaxWidth);
			}

			// OKボタンの設定.
			this.okButton = new CommonButton(CommonButton.Color.Green, "\u3000 入る \u3000", fontSize, 15);
			this.okButton.MarginLeft = this.okButton.MarginRight = 15;
			this.okButton.MarginTop = this.okButton.MarginBottom = 15;
			this.okButton.OnDown.AddEventListener(sender =>
			{
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);
			});
			this.okButton.SetAnchorPoint(AEU.LayoutPivot.MiddleCenter);
			DraveBex.AEFunctions.SnapToAELayer(this.basePlayer, "OK_BTN__POS", this.okButton.transform);

			// キャンセルボタンの設定.
			this.cancelButton = new CommonButton(CommonButton.Color.Red, "キャンセル", fontSize, 15);
			this.cancelButton.MarginLeft = this.cancelButton.MarginRight = 15;
			this.cancelButton.MarginTop = this.cancelButton.MarginBottom = 15;
			this.cancelButton.OnDown.AddEventListener(sender =>
			{
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1);
			});
			this.cancelButton.SetAnchorPoint(AEU.LayoutPivot.MiddleCenter);
			DraveBex.AEFunctions.SnapToAELayer(this.basePlayer, "CANCEL_BTN__POS", this.cancelButton.transform);

			// パスワード入力フィールドの設定.
			if (groupInfo.NeedPassword)
			{
				this.passTextField = new AEWidget.AEWidgetTextField(DraveBex.FileSets.MENU.GAME_ONLINE.FileSet, DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PASSFIELD, 16, Menu.Internal.MenuAEManager.Instance.UserScreenManager);
				this.passTextField.Secure = true;
				this.passTextField.TargetKeyboardType = KeyboardWrapperLib.KeyboardType.Default;
				this.passTextField.WriteTargetText = string.Empty;
				this.passTextField.aePlayer.FindTextLayer("DEF__TEXT").Text = string.Empty;
				DraveBex.AEFunctions.SnapToAELayer(this.basePlayer, DraveBex.FileSets.MENU.GAME_ONLINE.CompList.PASSFIELD + "__POS", this.passTextField.transform);
			}
			else
			{
				// Without a password the PASS_WIN layer is hidden, if the composition has one.
				AE.ILayer passwinLayer = DraveBex.AEFunctions.FindLayer(this.basePlayer, "PASS_WIN");
				if(passwinLayer != null)
				{
					passwinLayer.videoActive = false;
				}
			}

			this.mask = new FullScreenMaskSprite(13, DraveBex.AEScreens.User);
		}


		/// <summary>
		/// Each member is null-checked and then nulled, so calling Dispose a second time does
		/// nothing.
		/// </summary>
		public void Dispose()
		{
			if(this.passTextField != null)
			{
				this.passTextField.Dispose();
				this.passTextField = null;
			}
			if(this.okButton != null)
			{
				this.okButton.Dispose();
				this.okButton = null;
			}
			if(this.cancelButton != null)
			{
				this.cancelButton.Dispose();
				this.cancelButton = null;
			}
			if(this.basePlayer != null)
			{
				this.basePlayer.Dispose();
				this.basePlayer = null;
			}
			if(this.mask != null)
			{
				this.mask.Dispose();
				this.mask = null;
			}
		}

		/// <summary>
		/// Exactly one of the three layers is left visible, and all three must exist. Sanma is
		/// tested first, so a mode that is both sanma and hanchan shows ROOM_3MA; any other mode
		/// shows ROOM_TON.
		/// </summary>
		private static void SetVisibleRuleLayer(GameMode mode, DraveBex.AEPlayer windowPlayer)
		{
			AEIF.ILayer ton = DraveBex.AEFunctions.FindLayer(windowPlayer, "ROOM_TON");
			AEIF.ILayer han = DraveBex.AEFunctions.FindLayer(windowPlayer, "ROOM_HAN");
			AEIF.ILayer ma3 = DraveBex.AEFunctions.FindLayer(windowPlayer, "ROOM_3MA");
			if(MJM.GameModeUtil.IsSanma(mode))
			{
				ton.videoActive = false;
				han.videoActive = false;
				ma3.videoActive = true;
			}
			else if(MJM.GameModeUtil.IsHanchan(mode))
			{
				ton.videoActive = false;
				han.videoActive = true;
				ma3.videoActive = false;
			}
			else
			{
				ton.videoActive = true;
				han.videoActive = false;
				ma3.videoActive = false;
			}
		}


		/// <summary>
		/// Squeezes only horizontally. For example, with a maxWidth of 560 and a text width of 700,
		/// scaleX becomes 0.8; text that already fits is reset to 1, undoing any earlier squeeze.
		/// </summary>
		private static void AdjustTextScale(AEWF.FontFootage fontFootage, int maxWidth)
		{
			if(fontFootage.Width > maxWidth)
			{
				fontFootage.Layer.scaleX = (float)maxWidth / fontFootage.Width;
			}
			else
			{
				fontFootage.Layer.scaleX = 1;
			}
		}
		#endregion
	}
}
