/*
 * Shows a name plate widget built on the "NAMEPLATE" composition, held in a paused state. Most of
 * the plate's content is drawn offscreen by a NamePlateTexture whose object is bound to the
 * AVATAR__POS layer, and most setters here just forward to it. The katagaki is bound to its own
 * layer, and the frame goes onto WAKU__POS through a footage created lazily. Katagaki changes do
 * not redraw anything themselves; TextureUpdate must be called, and it redraws the name plate
 * texture and, only when it is visible, the katagaki.
 */
using UnityEngine;
using AE;
using ItemTexture = MJM.Item.ItemTexture;
using AEWidget.State;
using AEWidget.Footage;
using AEU = DraveBex;


namespace MJM.Avatar
{
    public class NamePlate : AEWidget.AEWidgetBase
    {
        IComposition namePlateComp = null;
        
        /// <summary>
        /// Offscreen renderer for avatar, background, surface, dani, name and rating; owned by this
        /// widget and disposed with it.
        /// </summary>
        NamePlateTexture namePlateTexture = null;

        ItemTexture.Avatar.KatagakiTexture katagakiTexture = null;
        /// <summary>
        /// Created on the first non-null WakuTexture assignment and reused after that.
        /// </summary>
        TextureFootage wakuFootage = null;
        
        /// <summary>
        /// Handler object made public for callers; nothing in this class raises it.
        /// </summary>
        public AEWidget.EventHandlerObject OnDown = new AEWidget.EventHandlerObject();
		
		#region констр/дестр

		public NamePlate(string name , AEAuthScreenManager aeManager) : base(name , aeManager)
        {

            // Loaded before StateInit, which hands the composition to the widget state.
            namePlateComp = DraveBex.FileManager.LoadComposition(DraveBex.FileSets.CMN.AVATAR.FileSet, "NAMEPLATE");
            StateInit();

            // The constructor of NamePlateTexture already renders once when its layout loads, so
            // the overlay has content from the start.
            namePlateTexture = new NamePlateTexture();

            //レイアウト内で自動的に合成されるようなので、デフォルトの画像はとりあえずこれで
            aePlayer.OverrideLayer("AVATAR__POS", namePlateTexture);

            katagakiTexture = new ItemTexture.Avatar.KatagakiTexture();
            // The katagaki object itself is passed, the same way as namePlateTexture above, not
            // its Texture property.
            aePlayer.OverrideLayer("KATAGAKI__POS", katagakiTexture);
        }

        public NamePlate(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User)
            : this(name, DraveBex.AEFunctions.GetAEManager(aeScreen)) {}

        public override void Dispose()
        {
            // Releases the base widget first, then both owned textures, then the composition,
            // which is set to null.
            base.Dispose();
            
            katagakiTexture.Dispose();
            namePlateTexture.Dispose();

            if (namePlateComp != null)
            {
                namePlateComp.Dispose();
                namePlateComp = null;
            }
        }
		#endregion констр/дестр

		public void TextureUpdate()
        {
            namePlateTexture.TextureUpdate();
            
            // A hidden katagaki is not redrawn, so it can be stale until it is shown and updated
            // again.
            if(KatagakiVisible)katagakiTexture.TextureUpdate();
            
        }

        public Texture WakuTexture
        {
            set
            {
                // Null is ignored, so the frame keeps its previous texture.
                if(value == null)
                {
                    return;
                }
                if (wakuFootage == null)
                {
                    // The WAKU__POS override is created only once; if the layer cannot be found,
                    // this is retried on the next assignment.
                    wakuFootage = TextureFootage.Override(namePlateComp.FindLayerByName("WAKU__POS"));
                }

                if(wakuFootage != null)
                {
                    wakuFootage.UpdateTexture(value);
                    // The frame itself lives on the widget composition; TextureUpdate here
                    // refreshes only the two offscreen textures.
                    TextureUpdate();
                    wakuFootage.Layer.videoActive = true;
                }
            }
        }

        public Texture AvatarTexture
        {
            set
            {
                // NamePlateTexture redraws itself inside its own setters, so no TextureUpdate call
                // is needed here.
                namePlateTexture.AvatarTexture = value;
            }
        }

        public Texture SPCharaTexture
        {
            set
            {
                namePlateTexture.SPCharaTexture = value;
            }
        }

        public Texture BGTexture
        {
            set
            {
                namePlateTexture.BgTexture = value;
            }
        }
        public Texture HyoumenTexture
        {
            set
            {
                namePlateTexture.HyoumenTexture = value;
            }
        }

        public DaniLevel DaniLevel
        {
            set
            {
                namePlateTexture.DaniLevel = value;
            }
        }

        public string NameLabel
        {
            set
            {
                namePlateTexture.Name = value;
            }
        }

        
        public UserAccountType AccountType
        {
            set
            {
                namePlateTexture.AccountType = value;
            }
        }

        /// <summary>
        /// Returns the Texture2D that NamePlateTexture copies each render into.
        /// </summary>
        public Texture Texture
        {
            get
            {
                return namePlateTexture.Texture;
            }
        }

        public string Rating
        {
            set
            {
                namePlateTexture.Rating = value;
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
                return namePlateComp.FindLayerByName("KATAGAKI__POS").videoActive;
            }
            set
            {
                namePlateComp.FindLayerByName("KATAGAKI__POS").videoActive = value;
            }
        }

        /// <summary>
        /// 方括の基になるテクスチャのセット
        /// </summary>
        public UnityEngine.Texture KatagakiBaseTexture
        {
            set
            {
                // Unlike AvatarPlate, this does not redraw; call TextureUpdate afterwards to see
                // the new base.
                katagakiTexture.KatagakiBase = value;
            }
        }

        /// <summary>
        /// 方括に描く文字のセット
        /// </summary>
        /// <param name="text">文字</param>
        public void SetKatagaki(string text)
        {
            // Makes the layer visible, but the text only shows once TextureUpdate redraws the
            // katagaki.
            katagakiTexture.SetKatagaki(text);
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
            KatagakiVisible = true;
        }

        #endregion
        /// <summary>
        /// ステートの初期化
        /// </summary>
        void StateInit()
        {
            // Starts Paused, unlike AvatarPlate's Playing state, so the plate is shown as a still
            // composition.
            CompAuthState newState = new CompAuthState(
                aePlayer,
                namePlateComp,
                true,
                false,
                AEU.WrapMode.Loop,
                AEU.PlayState.Paused,
                1f
                );
            SetState(newState);
        }
    }
}
