/*
 * Renders the "NAMEPLATE_RENDER_LAYOUT" composition offscreen into a Texture2D that NamePlate
 * displays. Each setter binds a footage to a named layer of comp on first use, updates that
 * layer's content or visibility, and mostly ends with TextureUpdate. TextureUpdate renders comp
 * into _renderTexture and then copies the result into texture. Two warning toggles swap the avatar
 * or background layer for a warning layer when an image is missing or its layer cannot be bound.
 * If the layout fails to load, only an 8x8 render target is made and texture stays null.
 */
using UnityEngine;
using AEWidget.Footage;
using AEWidget.TextureRenderer;
using FS = DraveBex.FileSets;
using AE;
using ItemTexture=MJM.Item.ItemTexture;
using System;

namespace MJM.Avatar
{
    class NamePlateTexture : ClipRenderTexture
    {
        /// <summary>
        /// Texture2D handed out through Texture; it starts at 8x8 and is passed by ref to
        /// RenderTexToTex2dFit on every update.
        /// </summary>
        Texture2D texture = null;
        
        /// <summary>
        /// Footage chosen for the current account type on the last Name assignment.
        /// </summary>
        FontFootage nameFootage = null;
        UserAccountType _accountType;

        FontFootage ratingFootage = null;
        ILayer ratingLayer = null;
        /// <summary>
        /// Width limit for the rating text; with the 0.96 factor, the usable width is 26.88.
        /// </summary>
        const int RAITING_WIDTH = 28;

        TextureFootage avatarFootage = null;
        TextureFootage spCharaFootage = null;
        TextureFootage bgFootage = null;
        TextureFootage hyoumenFootage = null;
        TextureFootage daniFootage = null;

        IComposition comp = null;

        public NamePlateTexture() : base()
        {
            comp = DraveBex.FileManager.LoadComposition(FS.CMN.AVATAR.FileSet, "NAMEPLATE_RENDER_LAYOUT");
            // Without the layout, only a minimal render target is made and Texture stays null.
            if (comp == null)
            {
                createTexture(8, 8);
                return;
            }

            //生成したテクスチャをそのまま使うと左下の黒いピクセルが映るので、
            //必ず中の画像を使うように上書きする
            AEWidget.Footage.FontFootage.CompositionOverride(comp);

            // The render target is sized to the layout, so the output has the composition's pixel
            // size.
            createTexture((int)comp.width, (int)comp.height);
            // Starts as an 8x8 placeholder with point filtering; the first TextureUpdate below
            // fills it with the rendered layout.
            texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
            texture.filterMode = FilterMode.Point;

            TextureUpdate();
        }

        public override Texture Texture
        {
            get
            {
                return texture;
            }
        }

        public string Name
        {
            set
            {
                // Every name layer whose type does not match is hidden, and the matching footage
                // becomes nameFootage.
                UserAccountType[] types = (UserAccountType[])Enum.GetValues(typeof(UserAccountType));
                //レイヤーの表示状態設定
                foreach (var type in types)
                {
                    var changed = findNameFootage(comp, type);

                    if(AccountType == type)
                    {
                        nameFootage = changed;
                    }
                    else
                    {
                        changed.Layer.videoActive = false;
                    }
                }

                if (nameFootage == null) return;

                // Null or empty hides the name and returns without calling TextureUpdate, so the
                // hidden name only takes effect in the image on the next render.
                if (string.IsNullOrEmpty(value))
                {
                    nameFootage.Layer.videoActive = false;
                    return;
                }

                nameFootage.Text = value;
                // Fits the name into 96% of the texture width; for example, with Width 200 the
                // limit is 192, so a name 240 wide gets scaleX 0.8.
                if (nameFootage.Width > Width * 0.96f)
                {
                    var ratio = Width * 0.96f / nameFootage.Width;
                    nameFootage.Layer.scaleX = ratio;
                }
                else
                {
                    nameFootage.Layer.scaleX = 1f;
                }
                nameFootage.Layer.videoActive = true;
                TextureUpdate();

            }
        }

        public UserAccountType AccountType
        {
            get
            {
                return _accountType;
            }

            set
            {
                if (_accountType != value)
                {
                    // The text is read from the old type's layer before switching, so re-running
                    // Name moves it into the new type's layer.
                    var name = findNameFootage(comp, _accountType).Text;
                    _accountType = value;
                  
                    Name = name;//テクスチャを再読み込みさせる
                }
            }
        }

        /// <summary>
        /// Official and Pro share NAME2__TEXT; every other type uses NAME__TEXT.
        /// </summary>
        static FontFootage findNameFootage(AE.IComposition comp, UserAccountType type)
        {
            switch (type)
            {
                case UserAccountType.Official:
                    return FontFootage.LayerOverride(comp.FindLayerByName("NAME2__TEXT"));
                case UserAccountType.Pro:
                    return FontFootage.LayerOverride(comp.FindLayerByName("NAME2__TEXT"));
                default:
                    return FontFootage.LayerOverride(comp.FindLayerByName("NAME__TEXT"));
            }
        }

        public string Rating
        {
            set
            {
                // The rating background layer and the rating text are each looked up once; if
                // either is missing, the setter does nothing.
                if (ratingLayer == null)
                {
                    ratingLayer = comp.FindLayerByName("RATING__POS");
                    if (ratingLayer == null) return;
                }

                if (ratingFootage == null)
                {
                    ratingFootage = FontFootage.LayerOverride(comp.FindLayerByName("RATING__TEXT"));
                    if (ratingFootage == null) return;
                }

                // Null or empty hides both the text and its background, then re-renders.
                if (string.IsNullOrEmpty(value))
                {
                    ratingFootage.Layer.videoActive = false;
                    ratingLayer.videoActive = false;
                    TextureUpdate();
                    return;
                }

                ratingFootage.Text = value;
                // Example: a rating 33.6 wide is over the 26.88 limit, so it gets scaleX 0.8.
                if (ratingFootage.Width > RAITING_WIDTH * 0.96f)
                {
                    var ratio = RAITING_WIDTH * 0.96f / ratingFootage.Width;
                    ratingFootage.Layer.scaleX = ratio;
                }
                else
                {
                    ratingFootage.Layer.scaleX = 1f;
                }
                ratingFootage.Layer.videoActive = true;
                ratingLayer.videoActive = true;

                TextureUpdate();
            }
        }

        public Texture AvatarTexture
        {
            set
            {
                // A null avatar brings up the warning layer in place of the avatar, and nothing is
                // rendered.
                if (value == null)
                {
                    WarningAvatar = true;
                    return;
                }
                // The avatar and special character footages are bound as a pair, because each
                // setter has to hide the other one.
                if (avatarFootage == null || spCharaFootage == null)
                {
                    avatarFootage = TextureFootage.Override(comp.FindLayerByName("AVATAR__POS"));
                    spCharaFootage = TextureFootage.Override(comp.FindLayerByName("SPCHARA__POS"));
                }
                if (avatarFootage == null || spCharaFootage == null)
                {
                    WarningAvatar = true;
                    return;
                }

                // The avatar and the special character are never shown together; showing the
                // avatar hides the special character.
                spCharaFootage.Layer.videoActive = false;
                WarningAvatar = false;
                avatarFootage.Layer.videoActive = true;

                avatarFootage.UpdateTexture(value);
                TextureUpdate();

            }
        }
        public Texture SPCharaTexture
        {
            set
            {
                // Logs every assignment, including null ones.
                UnityEngine.Debug.Log("try replace spchara");
                if (value == null)
                {
                    WarningAvatar = true;
                    return;
                }
                if (avatarFootage == null || spCharaFootage == null)
                {
                    avatarFootage = TextureFootage.Override(comp.FindLayerByName("AVATAR__POS"));
                    spCharaFootage = TextureFootage.Override(comp.FindLayerByName("SPCHARA__POS"));
                }
                if (avatarFootage == null || spCharaFootage == null)
                {
                    WarningAvatar = true;
                    return;
                }
                // WarningAvatar false turns the avatar layer back on, so hiding the avatar has to
                // come after it.
                WarningAvatar = false;
                avatarFootage.Layer.videoActive = false;
                spCharaFootage.Layer.videoActive = true;

                spCharaFootage.UpdateTexture(value);
                TextureUpdate();
            }
        }

        public Texture BgTexture
        {
            set
            {
                // A null background shows the background warning layer, and nothing is rendered.
                if (value == null)
                {
                    WarningBG = true;
                    return;
                }

                if (bgFootage == null)
                {
                    bgFootage = TextureFootage.Override(comp.FindLayerByName("BG__POS"));
                }

                // If BG__POS cannot be bound, the warning layer is shown in its place.
                if (bgFootage != null)
                {
                    bgFootage.UpdateTexture(value);
                    WarningBG = false;
                    bgFootage.Layer.videoActive = true;

                    TextureUpdate();
                }
                else
                {
                    WarningBG = true;
                }
            }
        }

        public Texture HyoumenTexture
        {
            set
            {
                // Null is ignored, so the previous surface image stays visible.
                if (value == null)
                {
                    return;
                }

                if (hyoumenFootage == null)
                {
                    hyoumenFootage = TextureFootage.Override(comp.FindLayerByName("HYOUMEN__POS"));
                }

                if (hyoumenFootage != null)
                {
                    hyoumenFootage.UpdateTexture(value);
                    hyoumenFootage.Layer.videoActive = true;
                    TextureUpdate();
                }
            }

        }

        public DaniLevel DaniLevel
        {
            set
            {
                // DANI__POS is bound once; if it is missing, the setter does nothing.
                if (daniFootage == null)
                {
                    daniFootage = TextureFootage.Override(comp.FindLayerByName("DANI__POS"));
                    if (daniFootage == null) return;
                }

                //表示設定
                daniFootage.Layer.videoActive = true;

                //テクスチャ
                daniFootage.UpdateTexture(MJM.DaniTexture.GetDaniTextureForNamePlate(value));

                //anchor
                var klass = MJM.DaniData.GetDaniClass(value);
                // KYU and DAN classes both shift the anchor by (-6, -3); every other class resets
                // it to zero.
                switch (klass)
                {
                    case MJM.DaniClass.KYU:
                        daniFootage.Layer.anchorPoint = new Vector3(-6f, -3f, 0);
                        break;
                    case MJM.DaniClass.DAN:
                        daniFootage.Layer.anchorPoint = new Vector3(-6f, -3f, 0);
                        break;
                    default:
                        daniFootage.Layer.anchorPoint = Vector3.zero;
                        break;
                }

                //表示設定
                daniFootage.Layer.videoActive = true;

                TextureUpdate();
            }

        }

        /// <summary>
        /// Begin, AddAEPlayer and End have to run in this order to render comp into _renderTexture,
        /// which is then copied into texture.
        /// </summary>
        public void TextureUpdate()
        {
            AETextureRenderer.Begin();

            AETextureRenderer.AddAEPlayer(comp);

            AETextureRenderer.End(_renderTexture);

            AETextureRenderer.RenderTexToTex2dFit(ref _renderTexture, ref texture);
        }

        /// <summary>
        /// Footages are disposed before the composition they override, and each reference is set to
        /// null so a second call skips it.
        /// </summary>
        public override void Dispose()
        {
			base.Dispose();
            if (nameFootage != null)
            {
                nameFootage.Dispose();
                nameFootage = null;
            }

            if (avatarFootage != null)
            {
                avatarFootage.Dispose();
                avatarFootage = null;
            }

            if (bgFootage != null)
            {
                bgFootage.Dispose();
                bgFootage = null;
            }

            if (daniFootage != null)
            {
                daniFootage.Dispose();
                daniFootage = null;
            }

            if (comp != null)
            {
                comp.Dispose();
                comp = null;
            }
        }

        #region 警告対応

        /// <summary>
        /// Looked up on first use and cached.
        /// </summary>
        ILayer _warningAvtLayer = null;
        /// <summary>
        /// True hides the avatar and shows AVATAR__WARNING, false does the opposite; it does
        /// nothing unless both layers are found, and it never renders by itself.
        /// </summary>
        bool WarningAvatar
        {
            set
            {
                if(_warningAvtLayer == null)
                {
                    _warningAvtLayer = comp.FindLayerByName("AVATAR__WARNING");
                }
                if(avatarFootage == null)
                {
                    avatarFootage = TextureFootage.Override(comp.FindLayerByName("AVATAR__POS"));
                }
                if(avatarFootage != null && _warningAvtLayer!=null)
                {
                    if (value)
                    {
                        avatarFootage.Layer.videoActive = false;
                        _warningAvtLayer.videoActive = true;
                    }
                    else
                    {
                        avatarFootage.Layer.videoActive = true;
                        _warningAvtLayer.videoActive = false;
                    }
                }
            }
        }
        ILayer _warningBgLayer = null;
        /// <summary>
        /// Same swap as WarningAvatar, between BG__POS and BG__WARNING.
        /// </summary>
        bool WarningBG
        {
            set
            {
                if (_warningBgLayer == null)
                {
                    _warningBgLayer = comp.FindLayerByName("BG__WARNING");
                }
                if (bgFootage == null)
                {
                    bgFootage = TextureFootage.Override(comp.FindLayerByName("BG__POS"));
                }
                if (bgFootage != null && _warningBgLayer != null)
                {
                    if (value)
                    {
                        bgFootage.Layer.videoActive = false;
                        _warningBgLayer.videoActive = true;
                    }
                    else
                    {
                        bgFootage.Layer.videoActive = true;
                        _warningBgLayer.videoActive = false;
                    }
                }
            }
        }

        #endregion 警告対応
    }
}
