/*
 * Builds an avatar plate by loading the "AVATARPLATE" composition, setting it to a looping,
 * playing state, and pushing textures and text into its named placeholder layers. Texture setters
 * either call aePlayer.OverrideLayer or switch a layer's videoActive flag on the composition.
 * DaniLevel and CasinoLevel both draw into the single DANI__POS layer, so whichever is set last is
 * the one shown. The name text sits in one of two text layers chosen by account type, and changing
 * AccountType moves the current text into the other layer. The katagaki texture is bound to its
 * layer once in the constructor and redrawn in place after each change; Dispose releases it and
 * the composition.
 */
using System;
using UnityEngine;
using AE;
using ItemTexture = MJM.Item.ItemTexture;
using AEWidget.State;
using AEWidget.Footage;
using AEU = DraveBex;

namespace MJM.Avatar
{
    public class AvatarPlate : AEWidget.AEWidgetBase
    {
        /// <summary>
        /// Holds the last non-NULL dani level that was applied; setting NULL hides the layer but
        /// leaves this value as it was.
        /// </summary>
        DaniLevel _daniLevel = DaniLevel.NULL;
        /// <summary>
        /// Holds the last casino level shown, already clamped to 1..999; setting 0 hides the layer
        /// but does not reset this value.
        /// </summary>
        int _casinoLevel = 0;
        /// <summary>
        /// Chooses which name text layer NameLabel writes to; until it is assigned it holds the
        /// enum's zero value.
        /// </summary>
        UserAccountType _accountType;

        /// <summary>
        /// Loaded in the constructor and used directly for layer lookups and visibility toggles;
        /// Dispose releases it and sets it to null.
        /// </summary>
        IComposition composition = null;
        ItemTexture.Avatar.KatagakiTexture katagakiTexture = null;

        public AvatarPlate(string name , AEAuthScreenManager aeManager) : base(name , aeManager)
        {

            // The composition has to be loaded before StateInit, because StateInit passes it into
            // the widget state.
            composition = DraveBex.FileManager.LoadComposition(DraveBex.FileSets.CMN.AVATAR.FileSet, "AVATARPLATE");
            StateInit();

            // The katagaki layer is bound only here; later katagaki changes only redraw
            // katagakiTexture, so they depend on this binding.
            katagakiTexture = new ItemTexture.Avatar.KatagakiTexture();
            aePlayer.OverrideLayer("KATAGAKI__POS", katagakiTexture.Texture);

            //TOBIレイヤーを非表示に
            var layer = DraveBex.AEFunctions.FindLayerByPath(composition, "TOBI");
            // If the layout has no TOBI layer, construction simply goes on without hiding
            // anything.
            if (layer != null)
            {
                layer.videoActive = false;
            }
        }

        /// <summary>
        /// Convenience overload that looks up the manager for a screen enum, using the User screen
        /// when none is given.
        /// </summary>
        public AvatarPlate(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
            : this(name, DraveBex.AEFunctions.GetAEManager(aeScreen)) { }
        
        
        /// <summary>
        /// アバターテクスチャのセット
        /// </summary>
        public Texture AvatarTexture
        {
            set
            {
                aePlayer.OverrideLayer("AVATAR__POS", value);
            }
        }

        /// <summary>
        /// BGテクスチャのセット
        /// </summary>
        public Texture BGTexture
        {
            set
            {
                aePlayer.OverrideLayer("BG__POS", value);
            }
        }

        /// <summary>
        /// 枠のセット
        /// </summary>
        public Texture WakuTexture
        {
            set
            {
                aePlayer.OverrideLayer("WAKU__POS", value);
            }
        }

        /// <summary>
        /// 表面のセット
        /// </summary>
        public Texture HyoumenTexture
        {
            set
            {
                var layer = composition.FindLayerByName("HYOUMEN__POS");
                // If the layout lacks HYOUMEN__POS, the setter does nothing at all, not even the
                // override.
                if (layer == null) return;

                // A null value hides the layer and does not pass null to OverrideLayer, so the
                // previous texture stays in place, just hidden.
                if(value == null)
                {
                    //nullなら非表示に
                    layer.videoActive = false;
                    return;
                }
                else
                {
                    layer.videoActive = true;
                    aePlayer.OverrideLayer("HYOUMEN__POS", value);
                }
            }
        }

        /// <summary>
        /// 段位テクスチャのセット
        /// </summary>
        public Texture DaniTexture
        {
            set
            {
                // Every dani texture assignment makes the layer visible, which is how both
                // DaniLevel and CasinoLevel bring it on screen.
                aePlayer.OverrideLayer("DANI__POS", value);
                DaniVisible = true;
            }
        }

        /// <summary>
        /// 段位ゲッタ/セッタ
        /// </summary>
        public DaniLevel DaniLevel
        {
            get
            {
                return _daniLevel;
            }
            set
            {
                // NULL only hides the layer; the getter can then still report the level that was
                // shown before.
                if(value == MJM.DaniLevel.NULL)
                {
                    DaniVisible = false;
                    return;
                }
                else
                {
                    _daniLevel = value;
                    DaniTexture = MJM.DaniTexture.GetDaniTexture(value);
                }
            }
        }

        /// <summary>
        /// カジノレベルゲッタ/セッタ
        /// </summary>
        public int CasinoLevel
        {
            get
            {
                return _casinoLevel;
            }
            set
            {
                //0なら表示しない
                if(value == 0)
                {
                    DaniVisible = false;
                    return;
                }

                // Examples: 1500 becomes 999 and -5 becomes 1, and the clamped value is what gets
                // stored and drawn.
                int casinoShowingLevel = Mathf.Clamp(value, 1, 999);

                //値を記憶
                _casinoLevel = casinoShowingLevel;

                //テクスチャの取得
                DaniTexture = CasinoLevelTexture.GetTexture(_casinoLevel);
            }
        }


        /// <summary>
        /// 段位の表示ゲッタ/セッタ
        /// </summary>
        public bool DaniVisible
        {
            get
            {
                // Reads the layer flag live, so it reflects changes made by DaniTexture, DaniLevel
                // or CasinoLevel.
                return composition.FindLayerByName("DANI__POS").videoActive;
            }
            set
            {
                composition.FindLayerByName("DANI__POS").videoActive = value;
            }
        }

        /// <summary>
        /// 名前レイヤーセッタ
        /// </summary>
        public string NameLabel
        {
            set
            {
                // Null is ignored and the current text stays; an empty string is applied like any
                // other text.
                if (value != null)
                {
                    // Walks every account type and hides each name layer, keeping hold of the
                    // footage that matches AccountType so it can be shown again afterwards.
                    UserAccountType[] types = (UserAccountType[])Enum.GetValues(typeof(UserAccountType));
                    FontFootage updateFontFootage = null;
                    //レイヤーの表示状態設定
                    foreach (var type in types)
                    {
                        // Official and Pro resolve to the same NAME2__TEXT layer, so that footage
                        // can turn up more than once in this loop.
                        var changed = findNameFootage(aePlayer, type);
                        changed.Layer.videoActive = false;
                        if (AccountType == type)
                        {
                            updateFontFootage = changed;
                        }
                    }
                    
                    //該当アカウントタイプの名前レイヤーの表示、伸線調整
                    if (updateFontFootage != null)
                    {
                        updateFontFootage.Text = value;
                        updateFontFootage.Layer.videoActive = true;
                        // Caps the rendered name at 130 units wide; for example, a name 260 wide
                        // gets scaleX 0.5, and anything 130 or narrower goes back to 1.
                        if (updateFontFootage.Width > 130)
                        {
                            updateFontFootage.Layer.scaleX = 130f / updateFontFootage.Width;
                        }
                        else
                        {
                            updateFontFootage.Layer.scaleX = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// アカウントタイプ設定
        /// </summary>
        public UserAccountType AccountType
        {
            get
            {
                return _accountType;
            }

            set
            {
                // Assigning the same type again does nothing, so the text is not re-laid out.
                if (_accountType != value)
                {
                    // The text is read from the old type's layer before the switch, so the name
                    // carries over; for example, going from a default type to Pro moves the text
                    // from NAME__TEXT to NAME2__TEXT.
                    string name = findNameFootage(aePlayer, _accountType).Text;
                    _accountType = value;
                    
                    NameLabel = name;//テクスチャを再読み込みさせる
                }
            }
        }

        /// <summary>
        /// Maps Official and Pro to NAME2__TEXT and every other type to NAME__TEXT.
        /// </summary>
        static FontFootage findNameFootage(AEWidget.AEWidgetPlayer player, UserAccountType type)
        {
            switch (type)
            {
                case UserAccountType.Official:
                    return player.FindTextLayer("NAME2__TEXT");
                case UserAccountType.Pro:
                    return player.FindTextLayer("NAME2__TEXT");
                default:
                    return player.FindTextLayer("NAME__TEXT");
            }
        }

        #region 方括 変更
        /// <summary>
        /// 方括の表示の有無
        /// </summary>
        public bool KatagakiVisible
        {
            get
            {
                return composition.FindLayerByName("KATAGAKI__POS").videoActive;
            }
            set
            {
                composition.FindLayerByName("KATAGAKI__POS").videoActive = value;
            }
        }

        /// <summary>
        /// 方括の基になるテクスチャのセット
        /// </summary>
        public UnityEngine.Texture KatagakiBaseTexture
        {
            set
            {
                // The redraw right after the assignment puts the new base image into the texture
                // already bound to KATAGAKI__POS.
                katagakiTexture.KatagakiBase = value;
                katagakiTexture.TextureUpdate();
            }
        }

        /// <summary>
        /// 方括に描く文字のセット
        /// </summary>
        /// <param name="text">文字</param>
        public void SetKatagaki(string text)
        {
            // Setting text also makes the katagaki visible; to hide it again, set KatagakiVisible
            // to false.
            katagakiTexture.SetKatagaki(text);
            katagakiTexture.TextureUpdate();
            KatagakiVisible = true;
        }

        /// <summary>
        /// 方括に描く文字のセット
        /// </summary>
        /// <param name="line1">1行目</param>
        /// <param name="line2">2行目</param>
        public void SetKatagaki(string line1, string line2)
        {
            katagakiTexture.SetKatagaki(line1, line2);
            katagakiTexture.TextureUpdate();
            KatagakiVisible = true;
        }

        #endregion

        /// <summary>
        /// ステートの初期化
        /// </summary>
        protected void StateInit()
        {
            // Unlike NamePlate's state, this one starts out Playing with a looping wrap mode at
            // speed 1.
            CompAuthState newState = new CompAuthState(
                aePlayer,
                composition,
                true,
                true,
                AEU.WrapMode.Loop,
                AEU.PlayState.Playing,
                1f);
            SetState(newState);
        }

        /// <summary>
        /// The base widget is disposed first, then the katagaki texture, and last the composition,
        /// which is set to null so a repeated Dispose skips it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            katagakiTexture.Dispose();
            if (composition != null)
            {
                composition.Dispose();
                composition = null;
            }
        }
    }
}
