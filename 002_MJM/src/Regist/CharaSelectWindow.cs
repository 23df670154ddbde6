/*
 * Shows a looping character-selection window with one button for each normal character type. A
 * button is created only if its BUTTON_CHRnn composition exists and the window has a matching
 * position layer. Each button shows that character's default texture and name, and plays a sound
 * when pushed. When a button's push animation ends, its type is stored in SelectCharaType and
 * OnButtonDown fires with this window as sender. Dispose stops and destroys the window player,
 * then disposes every button.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using MJM.Avatar;

using MJM;
using AEU = DraveBex;

namespace Regist
{
    class CharaSelectWindow
    {
        DraveBex.AEPlayer windowAuthPlayer;

        /// <summary>
        /// A button for one character type. Its icon layer and label text are overridden from the
        /// type in the constructor.
        /// </summary>
        class CharaButton : AEWidget.LoopPushMarkerButton
        {
            public CharaButton(MJM.CharacterType charaType)
                : base(RegistAEManager.Instance.RegistAeFileSet, DraveBex.FileSets.MENU.REGIST.CompList.BUTTON_CHARA, 2, RegistAEManager.Instance.UserScreenManager)
            {
                CharaType = charaType;
                OnPush.AddEventListener((nil) =>
                    {
                        SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TOUCH_DECIDE);
                    }
                );

                // If nothing loads at this path, or the asset is not a Texture2D, icon is null and
                // is still passed to OverrideLayer.
                var texPath = "TEXTURE/CHARA/DEFAULT/CHARA_" + MJM.CharaUtil.GetCharaSequentialID_String(charaType);
                var icon = default(Texture2D);
                
                icon = Resources.Load(texPath) as Texture2D;
                aeWidgetCore.aeItem.OverrideLayer("CHARA__POS", icon);
                aeWidgetCore.aeItem.OverrideTextLayer("LABEL__TEXT", MJM.CharaUtil.GetCharacterTypeName(charaType));
            }

            /// <summary>
            /// 選択されているキャラ
            /// </summary>
            public MJM.CharacterType CharaType { get; private set; }

            
            /// <summary>
            /// コンポジション上の、自分の位置を表すレイヤー名
            /// </summary>
            public string PosLayerName { get { return GetPosLayerName(CharaType); } }


            /// <summary>
            /// 指定したキャラのボタンのコンポジションがあるか
            /// </summary>
            /// <param name="type"></param>
            /// <returns></returns>
            public static bool IsCompositionExist(MJM.CharacterType type)
            {
                return RegistAEManager.Instance.RegistAeFileSet.GetCompositionNames().Contains(GetCompName(type));
            }

            public static string GetCompName(MJM.CharacterType type)
            {
                // One-based, two-digit composition name. Type value 0 gives "BUTTON_CHR01", and 9
                // gives "BUTTON_CHR10".
                return string.Format("BUTTON_CHR{0,2:D2}", (int)type + 1);
            }

            public static string GetPosLayerName(MJM.CharacterType type)
            {
                // For example, "BUTTON_CHR01__POS". The constructor below creates the button only
                // if the window has a layer with this name.
                return GetCompName(type) + "__POS";
            }


        }

        List<CharaButton> charaButtons = new List<CharaButton>();
        
        // イベントハンドラー
        public AEWidget.EventHandlerObject OnButtonDown = new AEWidget.EventHandlerObject();

        public CharaSelectWindow()
        {
            // ウィンドウ作成
            windowAuthPlayer = AEU.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.REGIST.CompList.WINDOW_SELCHR,
                                                RegistAEManager.Instance.RegistAeFileSet,
                                                RegistAEManager.Instance.UserScreenManager);
            windowAuthPlayer.wrapMode = AEU.WrapMode.Loop;
            windowAuthPlayer.priority = 1;  // スピーチバブルより手前
            windowAuthPlayer.Play();

            // A type gets no button, and so cannot be chosen, unless it is a normal character, its
            // composition exists in the file set, and the window has its position layer.
            foreach (MJM.CharacterType type in Enum.GetValues(typeof(MJM.CharacterType)))
            {
                if (MJM.CharaUtil.isNormalChara(type) == false)
                    continue;

                // コンポジションが無い
                if (CharaButton.IsCompositionExist(type) == false)
                    continue;

                // 位置決めレイヤーが無い
                if (AEU.AEFunctions.FindLayer(windowAuthPlayer, CharaButton.GetPosLayerName(type)) == null)
                    continue;

                var button = new CharaButton(type);
                // Selection is recorded when the push animation ends, not on the touch. The lambda
                // captures this iteration's button, so each handler reports its own type.
                button.OnPushAnimEnded.AddOnceEventListener(
                    (sender) =>
                    {
                        SelectCharaType = button.CharaType;
                        OnButtonDown.Exec(this);
                    }
                );

                // Moves the button's transform onto the position layer named from its type.
                AEU.AEFunctions.SnapToAELayer(windowAuthPlayer, button.PosLayerName, button.transform);

                charaButtons.Add(button);
            }
        }

        /// <summary>
        /// Holds the CharacterType zero value until a button's animation has ended.
        /// </summary>
        public MJM.CharacterType SelectCharaType { get; private set; }

        /// <summary>
        /// リソース開放
        /// </summary>
        public void Dispose()
        {
            // AE因り
            if (windowAuthPlayer != null)
            {
                windowAuthPlayer.Stop();
                AEU.AEItemCreator.DestroyAEPlayer(windowAuthPlayer);
                windowAuthPlayer = null;
            }

            // Nulling the list after disposing the buttons makes a repeat Dispose call skip this
            // block.
            if (charaButtons != null)
            {
                foreach (CharaButton button in charaButtons)
                {
                    button.Dispose();
                }
                charaButtons.Clear();
                charaButtons = null;
            }
        }
    }
}
