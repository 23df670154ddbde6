/*
 * Shows the character window for choosing one of the default avatar images in data.SelectionData,
 * with one numbered button per entry. Each button carries an AvatarPlate showing its image. In the
 * CHRINFO layer, the children for normal characters other than data.CharaType are hidden. When a
 * button's push animation ends, its position in the list is stored in Index and OnButtonDown fires
 * with this window as sender. Dispose releases every button, each with its plate, and then the
 * window player.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MJM.Avatar;
using AEU = DraveBex;

using MJM;

namespace Regist
{
	class DefaultItemSelectWindow : IDisposable
	{
		DraveBex.AEPlayer windowAuthPlayer;

		class DefaultItemButton : AEWidget.LoopPushMarkerButton
		{
			MJM.Avatar.AvatarPlate avatar;

			/// <summary>
			/// Composition and position names are one-based and two digits wide. Index 0 uses
			/// BUTTON_COORD01 and snaps to BUTTON_COORD01__POS.
			/// </summary>
			public DefaultItemButton(string nickname, int index, Texture2D image)
				: base(RegistAEManager.Instance.RegistAeFileSet, string.Format("BUTTON_COORD{0,2:D2}", index + 1), 2, RegistAEManager.Instance.UserScreenManager)
			{
				Index = index;

				avatar = new MJM.Avatar.AvatarPlate("Avatar" + (index + 1), RegistAEManager.Instance.UserScreenManager);
				avatar.AvatarTexture = image;
				avatar.NameLabel = string.Empty;
				avatar.DaniVisible = false;
				avatar.Priority = 2;
				DraveBex.AEFunctions.SetAnchorPoint(avatar.aeItem, AEU.LayoutPivot.MiddleCenter);
				// The plate and the button are both anchored at their centres. Because the plate
				// is parented to the button's transform, it moves with the button when the button
				// is snapped.
				DraveBex.AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.MiddleCenter);
				avatar.transform.parent = this.transform;

				OnPush.AddEventListener( ( nil ) =>
					{
						SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_TOUCH_DECIDE );
					}
				);
			}

			/// <summary>
			/// 選択されている画像のインデックス
			/// </summary>
			public int Index { get; private set; }

            public override void Dispose()
            {
                // The plate is released before the base button's own resources.
                if(avatar != null)
                {
                    avatar.Dispose();
                    avatar = null;
                }
                base.Dispose();
            }

			/// <summary>
			/// コンポジション上の、このボタンの位置を表すレイヤー名
			/// </summary>
			public string SnapPosLayerName { get { return string.Format("BUTTON_COORD{0,2:D2}__POS", Index + 1); } }
		}

		List<DefaultItemButton> buttons = new List<DefaultItemButton>();

		// イベントハンドラー
		public AEWidget.EventHandlerObject OnButtonDown = new AEWidget.EventHandlerObject();

		List<RegistData.AvatarSelectionData> selections;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="data"></param>
		public DefaultItemSelectWindow( RegistData data)
		{
			// The list is held by reference. Its Count sets how many buttons are created, and
			// entry i uses composition number i + 1.
			selections = data.SelectionData;
			
			windowAuthPlayer = AEU.AEItemCreator.CreateAEPlayar("WINDOW_CHR",
												RegistAEManager.Instance.RegistAeFileSet,
												RegistAEManager.Instance.UserScreenManager);

			MJM.CharacterType[] charaTypeArray = Enum.GetValues(typeof(MJM.CharacterType)) as MJM.CharacterType[];

			// CHRINFO holds one child layer per character, named with the one-based, two-digit
			// type number.
			AE.ILayer charaInfoLayers = windowAuthPlayer.composition.FindLayerByName("CHRINFO");
			foreach (MJM.CharacterType charaType in charaTypeArray)
			{
				if (MJM.CharaUtil.isNormalChara(charaType) == false)
				{
					continue;
				}
				if (data.CharaType != charaType)
				{
					// Example: with data.CharaType value 2, child "03" stays visible, while other
					// normal characters' children such as "01" get video and audio turned off.
					// Children that are missing are skipped, and non-normal types are never
					// touched.
					AE.ILayer layer = charaInfoLayers.FindLayerByName(string.Format("{0,2:D2}", (int)charaType + 1));
					if (layer != null)
					{
						layer.videoActive = false;
						layer.audioActive = false;
					}
				}
			}


			windowAuthPlayer.wrapMode = AEU.WrapMode.Loop;
			windowAuthPlayer.priority = 1;  // スピーチバブルより手前
			windowAuthPlayer.Play();

			for (int i = 0; i < selections.Count; i++)
			{
				var button = new DefaultItemButton(data.Nickname, i, selections[i].ImageTexture);
				button.OnPushAnimEnded.AddOnceEventListener(
					(sender) =>
					{
						// The window-level Index is set before OnButtonDown fires, so listeners
						// can use it to index selections.
						Index = button.Index;
						OnButtonDown.Exec(this);
					}
				);

				AEU.AEFunctions.SnapToAELayer(windowAuthPlayer, button.SnapPosLayerName, button.transform);

				buttons.Add(button);
			}
		}


		/// <summary>
		/// 選択中のインデックス
		/// </summary>
		public int Index { get; private set; }
					

		/// <summary>
		/// リソース開放
		/// </summary>
		public void Dispose()
		{
			if (buttons != null)
			{
				// Each button's override also releases its avatar plate.
				buttons.ForEach(btn =>
				{
					btn.Dispose();
				});
				buttons.Clear();
				buttons = null;
			}

			if (windowAuthPlayer != null)
			{
				windowAuthPlayer.Stop();
				AEU.AEItemCreator.DestroyAEPlayer(windowAuthPlayer);
				windowAuthPlayer = null;
			}
		}

		private static string getCharaLayerName( MJM.CharacterType type )
		{
			// Builds a name such as "CHRINFO01" for type value 0, with the same one-based,
			// two-digit numbering as the CHRINFO children.
			return string.Format( "CHRINFO{0,2:D2}", (int)type + 1 );
		}
	}
}
