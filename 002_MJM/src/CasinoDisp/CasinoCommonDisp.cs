/*
 * Builds and owns the shared casino screen frame: a base animation layer, an optional bottom bar,
 * the avatar plate, and on request a title, a closing-notice plate, a help button and a level-up
 * demo. The constructor creates the base layer before the avatar, because the avatar and every
 * other part are snapped to named position layers on it. Fund values are written into text layers
 * under the SUBWIN composition. The fund highlight effect switches per-fund light layers on and
 * replays the base animation. Each optional part is created by one method and released by a
 * matching dispose method, and Dispose releases them all.
 */
using System;
using UnityEngine;
using AEU = DraveBex;
using MJM;
using Sound;
using DraveBex;
using AEWidget;
using MJM.Avatar;

namespace CasinoDisp
{
    public class CasinoCommonDisp :
        IDisposable
    {
        /// <summary>
        /// MENU_SCENE skips the bottom bar; CASINO_SCENE builds it.
        /// </summary>
        public enum Usage
        {
            CASINO_SCENE,
            MENU_SCENE
        }

        /// <summary>
        /// Default priorities come from Defines.Priority, with the title and help button set one
        /// below the Avatar value.
        /// </summary>
        public class PriorityInfo
        {
            public readonly int BaseAuth;
            public readonly int AvatarPlate;
            public readonly int Title;
            public readonly int HelpButton;
            public readonly int WarningWindow;

            public PriorityInfo(
                int baseAuth = (int)Defines.Priority.BgOverlay,
                int avatarPlate = (int)Defines.Priority.Avatar,
                int title = (int)Defines.Priority.Avatar - 1,
                int helpButton = (int)Defines.Priority.Avatar - 1,
                int warningWindow = (int)Defines.Priority.WarningWindow
                )
            {
                this.BaseAuth = baseAuth;
                this.AvatarPlate = avatarPlate;
                this.Title = title;
                this.HelpButton = helpButton;
                this.WarningWindow = warningWindow;
            }
        }

        private readonly PriorityInfo m_priority_info;

        private AEPlayer m_base_auth;
        private CasinoBottomBar m_bottom_bar;
        private AEPlayer m_title_auth;
        private LoopPushMarkerButton m_help_button;
        private AEPlayer m_notice_close_plate;
        private CasinoInfoAvatar m_avatar;        
        private LevelUpDemo m_level_up_demo;

        /// <summary>
        /// The order matters. The base layer must exist before overwriteFundageText and
        /// setupAvatar, which both return or snap against m_base_auth.
        /// </summary>
        public CasinoCommonDisp(Usage in_usage, PriorityInfo in_priorityInfo)
        {
            this.m_priority_info = in_priorityInfo;

            // メニューシーンの場合はボトムバーを生成しない
            if(in_usage != Usage.MENU_SCENE)
            {
                this.setupBottomBar();
            }
            this.setupBaseParts();
            // Blanks all three fund texts until OverwriteFundage supplies real values.
            this.overwriteFundageText(String.Empty, String.Empty, String.Empty);
            this.setupAvatar();
        }


        /// <summary>
        /// ベースレイヤの取得
        /// </summary>
        public AEPlayer BaseAuth
        {
            get { return this.m_base_auth; }
        }
        
        /// <summary>
        /// Returns "SUBWIN". This chooses the fund text paths and which of SUBWIN/ISUBWIN is shown
        /// in setupBaseParts.
        /// </summary>
        private string getSubwinCompName()
        {
            return "SUBWIN";
        }

        /// <summary>
        /// ボトムバーの取得
        /// </summary>
        public CasinoBottomBar BottomBar
        {
            // Null for MENU_SCENE, where no bottom bar is built.
            get { return this.m_bottom_bar; }
        }

        /// <summary>
        /// アバタープレートの取得
        /// </summary>
        public AvatarPlate AvatarPlate
        {
            // Null when the player profile could not be read in setupAvatar.
            get { return this.m_avatar; }
        }
        
        public void OnGUI()
        {
        }

        /// <summary>
        /// StopFundageLitEffect runs after disposeBaseParts, so its null checks on m_base_auth make
        /// it return without touching layers.
        /// </summary>
        public void Dispose()
        {
            DisposeTitle();
            DeactivateNoticeClosePlate();
            this.disposeBaseParts();
            this.disposeAvatar();
            this.DisposeHelpButton();
            this.disposeBottomBar();
            this.StopFundageLitEffect();
            this.disposeLevelUpDemo();
        }

        /// <summary>
        /// タイトルレイヤを生成する
        /// </summary>
        public void CreateTitle(string in_casino_cmn_comp_name)
        {
            // Any current title is removed first, so a null or empty name simply clears the title.
            DisposeTitle();

            if(String.IsNullOrEmpty(in_casino_cmn_comp_name))
                return;

            var auth = AEItemCreator.CreateAEPlayar(
                in_casino_cmn_comp_name,
                DraveBex.FileSets.CASINO.CASINO_CMN.FileSet,
                AEFunctions.GetAEManager(AEScreens.User)
            );
            auth.priority = this.m_priority_info.Title;
            auth.wrapMode = AEU.WrapMode.Loop;
            auth.Pause();
            // The title is placed at the TITLE__POS layer of the base animation.
            AEFunctions.SnapToAELayer(this.m_base_auth, "TITLE__POS", auth);

            this.m_title_auth = auth;
        }

        /// <summary>
        /// タイトルレイヤをを廃棄する
        /// </summary>
        public void DisposeTitle()
        {
            if(this.m_title_auth != null)
            {
                this.m_title_auth.Dispose();
                this.m_title_auth = null;
            }
        }

        /// <summary>
        /// 撤去予定通知レイヤを表示する
        /// </summary>
        public void ActivateNoticeClosePlate()
        {
            // Does nothing if the plate is already shown or the base layer is gone, because the
            // plate must snap to MAINTENANCE__POS on it.
            if(this.m_notice_close_plate != null)
                return;

            if(this.m_base_auth == null)
                return;

            var auth = AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_CMN.CompList.MAINTENANCE, AEScreens.User);
            auth.priority = this.m_priority_info.WarningWindow;
            auth.wrapMode = AEU.WrapMode.Loop;
            // Unlike the paused base and title layers, this plate is played so its animation
            // loops.
            auth.Play();
            this.m_notice_close_plate = auth;
            AEFunctions.SnapToAELayer(this.m_base_auth, "MAINTENANCE__POS", this.m_notice_close_plate);
        }

        /// <summary>
        /// 撤去予定通知レイヤを非表示にする
        /// </summary>
        public void DeactivateNoticeClosePlate()
        {
            if(this.m_notice_close_plate != null)
            {
                this.m_notice_close_plate.Dispose();
                this.m_notice_close_plate = null;
            }
        }

        /// <summary>
        /// ヘルプボタンを生成する
        /// </summary>
        public void CreateHelpButton()
        {
            var btn = new LoopPushMarkerButton(
                DraveBex.FileSets.CASINO.CASINO_CMN.FileSet,
                "BTN_HELP",
                this.m_priority_info.HelpButton,
                AEFunctions.GetAEManager(AEScreens.User)
            );
            // Placed at the base layer's BTN_HELP position, whose own layer is hidden in
            // setupBaseParts so that only this button shows.
            AEFunctions.SnapToAELayer(this.m_base_auth, "BTN_HELP", btn.aeItem);

            // A persistent listener, so every push plays the sound and opens the help page.
            btn.OnPush.AddEventListener(
                (obj) => {
                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);
                    MJM.Network.NetworkUtil.OpenBrowser(MJM.Network.Settings.ApplicationServerURL + "casino_help_view/index");
                }
            );

            this.m_help_button = btn;
        }

        /// <summary>
        /// ヘルプボタンを破棄する
        /// </summary>
        public void DisposeHelpButton()
        {
            if(this.m_help_button != null)
            {
                this.m_help_button.Dispose();
                this.m_help_button = null;
            }
        }

        private void setupBaseParts()
        {
            {
                var auth = AEItemCreator.CreateAEPlayar(DraveBex.FileSets.CASINO.CASINO_CMN.CompList.MAIN, AEScreens.User);
                auth.priority = this.m_priority_info.BaseAuth;
                auth.wrapMode = AEU.WrapMode.Loop;
                auth.Pause();
                this.m_base_auth = auth;
                // ベースレイヤ上のヘルプボタンは表示しない
                AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, "BTN_HELP", false);
            }
            var sub_com_name = this.getSubwinCompName();
            // Only the switch equal to getSubwinCompName stays visible: SUBWIN is shown and
            // ISUBWIN is hidden.
            var disp_switch_list = new string[] { "SUBWIN", "ISUBWIN" };
            foreach(var disp_switch in disp_switch_list)
            {
                AEFunctions.SetVisibleLayerSwitch(this.m_base_auth.composition, disp_switch, (sub_com_name == disp_switch));
            }
        }

        public void OverwriteFundage(Defines.Fundage fundage)
        {
            // Each value is clamped to the range 0 to CASINO_MENU_FUNDAGE_ALL_MAX before display,
            // so a negative balance shows as "0".
            this.overwriteFundageText(
                    Mathf.Clamp(fundage.MjChip, 0, StatusConstantDefines.CASINO_MENU_FUNDAGE_ALL_MAX).ToString(),
                    Mathf.Clamp(fundage.Gold, 0, StatusConstantDefines.CASINO_MENU_FUNDAGE_ALL_MAX).ToString(),
                    Mathf.Clamp(fundage.CasinoChip, 0, StatusConstantDefines.CASINO_MENU_FUNDAGE_ALL_MAX).ToString()
                );
        }

        private void overwriteFundageText(string in_chip_text, string in_gold_text, string in_casino_chip_text)
        {
            // Without a base layer there is nowhere to write, and the texts are left untouched.
            if(this.m_base_auth == null)
                return;

            var subwin_comp_name = this.getSubwinCompName();
            // Paths resolve to the form "SUBWIN/MJCHIP__TEXT". A missing layer is skipped, while
            // the other texts are still written.
            var chip_atx = this.m_base_auth.FindTextLayerByPath(subwin_comp_name + "/MJCHIP__TEXT");
            if(chip_atx != null)
            {
                chip_atx.Text = in_chip_text;
            }

            var gold_atx = this.m_base_auth.FindTextLayerByPath(subwin_comp_name + "/GOLD__TEXT");
            if(gold_atx != null)
            {
                gold_atx.Text = in_gold_text;
            }

            var casino_chip_atx = this.m_base_auth.FindTextLayerByPath(subwin_comp_name + "/CASINOCHIP__TEXT");
            if(casino_chip_atx != null)
            {
                casino_chip_atx.Text = in_casino_chip_text;
            }
        }

        /// <summary>
        /// 各資金を同時に更新し、演出する
        /// </summary>
        /// <param name="in_old_fundage">更新前の資金</param>
        /// <param name="in_new_fundage">更新後の資金</param>
        public void UpdateAndRequestFundageEffect(Defines.Fundage in_old_fundage, Defines.Fundage in_new_fundage)
        {
            // Each fund lights only if its value changed between the old and new states.
            var is_mj_chip_lit = (in_old_fundage.MjChip != in_new_fundage.MjChip);
            var is_gold_lit = (in_old_fundage.Gold != in_new_fundage.Gold);
            var is_casino_chip_lit = (in_old_fundage.CasinoChip != in_new_fundage.CasinoChip);

            // The text is rewritten only on a change, but the effect below always restarts; with
            // no changes, every light is switched off and the base animation replays.
            if(is_mj_chip_lit || is_gold_lit || is_casino_chip_lit)
                this.OverwriteFundage(in_new_fundage);

            this.StartFundageLitEffect(is_mj_chip_lit, is_gold_lit, is_casino_chip_lit);
        }

        /// <summary>
        /// 各資金の演出を開始する
        /// </summary>
        /// <param name="is_mj_chip_lit">麻雀チップを演出するか</param>
        /// <param name="is_gold_lit">GOLDを演出するか</param>
        /// <param name="is_casino_chip_lit">カジノチップを演出するか</param>
        public void StartFundageLitEffect(bool is_mj_chip_lit, bool is_gold_lit, bool is_casino_chip_lit)
        {
            if(this.m_base_auth == null)
                return;

            // Lights are SUBWIN/SUBWIN_LI01, 02 and 03, for mjchip, gold and casino chip
            // respectively.
            var comp_name = this.getSubwinCompName() + "/SUBWIN_LI";

            AEFunctions.SetVisibleLayerSwitch(
                    this.m_base_auth.composition,
                    comp_name + "01",
                    is_mj_chip_lit
                );

            AEFunctions.SetVisibleLayerSwitch(
                    this.m_base_auth.composition,
                    comp_name + "02",
                    is_gold_lit
                );

            AEFunctions.SetVisibleLayerSwitch(
                    this.m_base_auth.composition,
                    comp_name + "03",
                    is_casino_chip_lit
                );

            // Seeking to 0 before Play makes every call run the effect from its start.
            this.m_base_auth.Seek(0f);
            this.m_base_auth.Play();
        }

        /// <summary>
        /// 各資金の演出を停止する
        /// </summary>
        public void StopFundageLitEffect()
        {
            // 演出をオフにする
            this.StartFundageLitEffect(false, false, false);

            // The check here covers the Pause below.
            if(this.m_base_auth == null)
                return;

            // 演出レイヤを停止状態で保持する
            this.m_base_auth.Pause();
        }

        /// <summary>
        /// レベルアップデモを演出する
        /// </summary>
        public void RequestLevelUpDemo(int in_new_level)
        {
            // Any running demo is released first, so only one demo exists at a time.
            this.disposeLevelUpDemo();

            // The demo needs the avatar plate, so nothing happens when no profile was loaded.
            if(this.m_avatar == null)
                return;

            this.m_level_up_demo = new LevelUpDemo(in_new_level, this.m_avatar);
        }

        /// <summary>
        /// レベルアップデモを破棄する
        /// </summary>
        private void disposeLevelUpDemo()
        {
            if(this.m_level_up_demo != null)
            {
                this.m_level_up_demo.Dispose();
                this.m_level_up_demo = null;
            }
        }

        private void disposeBaseParts()
        {
            if(this.m_base_auth != null)
            {
                this.m_base_auth.Dispose();
                this.m_base_auth = null;
            }
        }

        private void setupBottomBar()
        {
            this.m_bottom_bar = new CasinoBottomBar();
        }

        private void disposeBottomBar()
        {
            if(this.m_bottom_bar != null)
            {
                this.m_bottom_bar.Dispose();
                this.m_bottom_bar = null;
            }
        }

        private void setupAvatar()
        {
            PlayerProfileData profile;
            // When the profile cannot be read, m_avatar stays null. AvatarPlate then returns null,
            // and the level and demo methods do nothing.
            if(!UserDataManager.GetData(
                    UserDataType.PlayerProfile,
                    out profile
                ))
            {
                return;
            }

            var avatar_plate = new CasinoInfoAvatar(profile, AEFunctions.GetAEManager(AEScreens.User));
            avatar_plate.Priority = this.m_priority_info.AvatarPlate;
            // Snapped to AVATAR__POS, which requires setupBaseParts to have run first.
            AEFunctions.SnapToAELayer(this.m_base_auth, "AVATAR__POS", avatar_plate.aeItem);
            this.m_avatar = avatar_plate;
        }

        /// <summary>
        /// アバタープレートカジノレベル（左下のバーの点灯数）を変更する.
        /// 演出は行わない
        /// </summary>
        public void ChangeAvatarCasinoLevel(int in_level)
        {
            if(this.m_avatar == null)
                return;

            // The level is assigned only when it differs, so an equal value causes no update.
            if(in_level != this.m_avatar.CasinoLevel)
            {
                // レベルのみの更新
                this.m_avatar.CasinoLevel = in_level;
            }
        }

        private void disposeAvatar()
        {
            if(this.m_avatar != null)
            {
                this.m_avatar.Dispose();
                this.m_avatar = null;
            }
        }

        /// <summary>
        /// ベットレイヤからCRIロゴの表示をコントロールする
        /// </summary>
        /// <param name="in_visible">数値以外の文字を表示するか（CRIロゴの有無）</param>
        public void SetVisibleCRILogo(AEPlayer in_bet_menu_auth, bool in_visible)
        {
            // Both the player and its composition must exist before the CRIMW layer switch can be
            // set.
            if(in_bet_menu_auth == null)
                return;

            if(in_bet_menu_auth.composition == null)
                return;

            AEFunctions.SetVisibleLayerSwitch(in_bet_menu_auth.composition, "CRIMW", in_visible);
        }

    }
}
