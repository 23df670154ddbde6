/*
 * Builds a treasure display card for a BGM item. The constructor picks a composition by rarity,
 * wraps it in a paused AEPlayer centred on its content, and fills the name, the description and an
 * initially hidden info text. Each setter finds its footage by layer name on first use and caches
 * it, and returns without change while the layer is missing. The constructor sets no texture, so
 * IsReady stays false until SetTexture applies one. Dispose drops the cached footage and disposes
 * the composition and the player, once only.
 */
using System;
using AE;
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEWidget.Footage;
using FontRender;
using UnityEngine;
using MJM;
using MJM.CardItem;

namespace MJM.Item.Treasure.TreasureProperty
{
    class PropertyBGM : ITreasureProperty, IDisposable
    {
        public enum EquipState
        {
            NONE,
            CURRENT,
            DISABLE
        }

        /// <summary>アニメーションに使用するコンポジション</summary>
        private AE.IComposition comp;
        /// <summary>アニメーションを再生・制御するプレイヤー</summary>
        private DraveBex.AEPlayer aePlayer;

        /// <summary>ディスポーズ済み判定</summary>
        private bool isDisposed = false;
        /// <summary>アニメーションの生成・準備が完了している判定</summary>
        private bool isReady = false;

        /// <summary>アイテムテクスチャーの差し替え用フッテージ</summary>
        private TextureFootage avatarFootage;
        /// <summary>名前の差し替え用フッテージ</summary>
        private FontFootage nameFootage;
        /// <summary>文章を表示するボックスの Px 単位での width</summary>
        private const int DESCRIPTION_WIDTH = 320;
        /// <summary>文章を表示するボックスの Px 単位での height</summary>
        private const int DESCRIPTION_HEIGHT = 86;
        /// <summary>文章の最大フォントサイズ</summary>
        private const int MAX_FONT_SIZE = 18;
        /// <summary>文章の差し替え用フッテージ</summary>
        private FontFootage descriptionFootage;
        /// <summary>詳細情報テキスト</summary>
        private FontFootage infoFootage;

        #region [ constructor ]

        public PropertyBGM(ItemHeader itemHeader, int priority, AEScreens screen)
        : this(itemHeader, priority, screen.GetAEManager()) { }
        public PropertyBGM(ItemHeader itemHeader, int priority, AEAuthScreenManager screen)
        {
            // If the TREASURE_DISP file set is not loaded, comp and aePlayer stay null; Dispose
            // still finishes because it checks both for null.
            if (!FileSets.TREASURE.TREASURE_DISP.IsLoaded) return;
            // RarityToCompName is virtual and is called from this constructor, so an override runs
            // before any subclass constructor body has set its own fields.
            comp = FileSets.TREASURE.TREASURE_DISP.FileSet.NewComposition(RarityToCompName(itemHeader.Rarity));
            aePlayer = AEItemCreator.CreateAEItem<AEPlayer>(itemHeader.NameJP, screen);
            aePlayer.priority = priority;
            aePlayer.composition = comp;
            aePlayer.playState = AEU.PlayState.Paused;

            // The anchor sits at the centre of the content, so a 400 by 300 content gives (200,
            // 150, 0).
            aePlayer.anchorPoint = new Vector3(aePlayer.contentSize.x * 0.5f, aePlayer.contentSize.y * 0.5f);

            // The setters look up layers in comp, and SetItemName renames the player's GameObject,
            // so both comp and aePlayer must already be assigned.
            SetItemName(itemHeader.NameJP);
            SetDescription(itemHeader.DescriptionJP);
            SetInfo(null);
        }

        #endregion [ constructor ]
        #region [ property ]

        /// <summary>このオブジェクトの名前</summary>
        public string name
        {
            get { return aePlayer.name; }
            set { aePlayer.name = value; }
        }

        /// <summary>画像の表示状態</summary>
        public bool Visible
        {
            get { return aePlayer.videoActive; }
            set { aePlayer.videoActive = value; }
        }
        /// <summary>表示優先度。高い値ほど前面に表示される</summary>
        public int Priority
        {
            get { return aePlayer.priority; }
            set { aePlayer.priority = value; }
        }

        /// <summary>アニメーションの生成・準備が完了している判定</summary>
        public virtual bool IsReady
        {
            get { return isReady; }
        }
        /// <summary>ディスポーズ済み判定</summary>
        public bool IsDisposed
        {
            get { return isDisposed; }
        }
        /// <summary>アニメーションを再生・制御するプレイヤーのGameObject</summary>
        public GameObject gameObject
        {
            get { return aePlayer.gameObject; }
        }
        /// <summary>アニメーションを再生・制御するプレイヤーのTransform</summary>
        public Transform transform
        {
            get { return aePlayer.transform; }
        }

        /// <summary>アニメーションを再生・制御するプレイヤー</summary>
        public AEU.SpriteBase aeItem
        {
            get
            {
                return aePlayer;
            }
        }

        #endregion [ property ]
        #region [ function ]

        /// <summary>
        /// 各種参照を廃棄する
        /// </summary>
        public virtual void Dispose()
        {
            // A repeated call returns at once; the flag is set only after every release has run.
            if (isDisposed) return;

            avatarFootage = null;
            nameFootage = null;
            descriptionFootage = null;
            infoFootage = null;

            if (comp != null)
            {
                comp.Dispose();
                comp = null;
            }
            if (aePlayer != null)
            {
                aePlayer.Dispose();
                aePlayer = null;
            }

            isDisposed = true;
        }

        /// <summary>
        /// レアリティに応じたコンポジション名を返す
        /// </summary>
        /// <param name="itemRarity">レアリティを示すEnum</param>
        /// <returns>レアリティに応じたコンポジション名</returns>
        protected virtual string RarityToCompName(ItemRarity itemRarity)
        {
            // The initial value doubles as the result for any rarity the switch does not list.
            string compName = FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_BGM_COMMON;

            switch (itemRarity)
            {
                case ItemRarity.Common:
                    compName = FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_BGM_COMMON;
                    break;
                case ItemRarity.Uncommon:
                    compName = FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_BGM_UNCOMMON;
                    break;
                case ItemRarity.Rare:
                    compName = FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_BGM_RARE;
                    break;
                case ItemRarity.SuperRare:
                    compName = FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_BGM_SUPERRARE;
                    break;
            }

            return compName;
        }

        /// <summary>
        /// アイテムテクスチャーをセットする
        /// </summary>
        /// <param name="value">テクスチャー</param>
        public void SetTexture(Texture value)
        {
            // A null texture changes nothing and leaves IsReady false.
            if (value == null) return;

            if (avatarFootage == null)
            {
                // Cached after the first successful lookup; while the layer is missing, each call
                // searches again.
                avatarFootage = TextureFootage.Override(comp.FindLayerByName("AVATAR__POS"));
                if (avatarFootage == null) return;
            }

            avatarFootage.UpdateTexture(value, true);
            avatarFootage.Layer.videoActive = true;

            // Becomes true only after a texture has actually been applied.
            isReady = true;
        }

        /// <summary>
        /// アイテムの名前を差し替える
        /// </summary>
        /// <param name="value">名前</param>
        public void SetItemName(string value)
        {
            if (nameFootage == null)
            {
                nameFootage = FontFootage.LayerOverride(comp.FindLayerByName("NAME__TEXT"));
                if (nameFootage == null) return;
            }

            if (string.IsNullOrEmpty(value))
            {
                nameFootage.Layer.videoActive = false;
            }
            else
            {
                nameFootage.Text = value;
                // Names wider than 230 are squeezed horizontally to 230; for example, a width of
                // 345 gives scaleX of about 0.67. Narrower names reset scaleX to 1.
                if (nameFootage.Width > 230)
                {
                    float scale = 230.0f / nameFootage.Width;
                    nameFootage.Layer.scaleX = scale;
                }
                else
                {
                    nameFootage.Layer.scaleX = 1.0f;
                }
                nameFootage.Layer.videoActive = true;
                // Keeps the GameObject name in step with the shown item name.
                gameObject.name = value;
            }
        }

        /// <summary>
        /// アイテムの説明文を差し替える
        /// </summary>
        /// <param name="value">説明文</param>
        private void SetDescription(string value)
        {
            if (descriptionFootage == null)
            {
                descriptionFootage = FontFootage.LayerOverride(comp.FindLayerByName("DESCRIPTION__TEXT"));
                if (descriptionFootage == null)
                {
                    return;
                }
                // The bounds are set once, on creation, and match the box that setDescriptionText
                // measures against.
                descriptionFootage.Bounds = new Vector2(DESCRIPTION_WIDTH, DESCRIPTION_HEIGHT);
            }

            if (string.IsNullOrEmpty(value))
            {
                // An empty or null description hides the layer but keeps the previous text and
                // font size.
                descriptionFootage.Layer.videoActive = false;
            }
            else
            {
                setDescriptionText(value);
                descriptionFootage.Layer.videoActive = true;
            }
        }

        private void setDescriptionText(string str)
        {
            if (descriptionFootage == null)
            {
                return;
            }

            Vector2 size = new Vector2(DESCRIPTION_WIDTH, DESCRIPTION_HEIGHT);

            // Size 1 remains the result when none of the six candidates fits.
            int fontSize = 1;
            // Tries 1 to 6 lines from the largest font down and stops at the first size that
            // FontUtil.CanDrawInBox accepts.
            for (int lines = 1; lines <= 6; ++lines)
            {
                // Here 4 is subtracted, so the six candidates for the 86-pixel box are 80, 38, 22,
                // 16, 12 and 8. For one line, SaturationDown(86, 2) = ((86 - 2 + 1) / 2) * 2 = 84,
                // and 84 - 4 = 80.
                int candFontSize = SaturationDown((DESCRIPTION_HEIGHT / lines), 2) - 4;
                if (!FontUtil.CanDrawInBox(size, str, candFontSize, FontStyle.Normal))
                {
                    continue;
                }

                fontSize = candFontSize;
                break;
            }

            // The cap is 18, so a text that first fits at 80, 38 or 22 is drawn at 18, while the
            // 16, 12 and 8 candidates pass through unchanged.
            descriptionFootage.FontSize = Mathf.Min(fontSize, MAX_FONT_SIZE);
            descriptionFootage.Text = str;
        }

        private int SaturationUp(int value, int radix)
        {
            return ((value + radix - 1) / radix) * radix;
        }

        private int SaturationDown(int value, int radix)
        {
            // The integer division drops the remainder: 43 with radix 2 gives 42, and 86 gives 84.
            return ((value - radix + 1) / radix) * radix;
        }

        /// <summary>
        /// 詳細情報テキストを差し替える
        /// </summary>
        /// <param name="value">詳細情報名</param>
        public void SetInfo(string value)
        {
            if (infoFootage == null)
            {
                infoFootage = FontFootage.LayerOverride(comp.FindLayerByName("INFO__TEXT"));
                if (infoFootage == null) return;
            }

            if (string.IsNullOrEmpty(value))
            {
                // Null or empty input hides the layer while keeping its old text.
                infoFootage.Layer.videoActive = false;
            }
            else
            {
                infoFootage.Text = value;
                infoFootage.Layer.videoActive = true;
            }
        }

        /// <summary>
        /// 指定したレイヤーを表示状態にする
        /// hideがtrueの場合、同一コンポジション中の対象レイヤー以外の他のレイヤーを非表示状態にする
        /// </summary>
        /// <param name="layer">レイヤー</param>
        /// <param name="targetLayer">レイヤー名</param>
        /// <param name="hideOther">他のレイヤーを非表示状態にするかどうか</param>
        private void visibleSwitch(ILayer layer, string targetLayer, bool hideOther = false)
        {
            IComposition comp = layer.sourceItem as IComposition;
            visibleSwitch(comp, targetLayer, hideOther);
        }

        /// <summary>
        /// 指定したコンポジション中のレイヤーを表示状態にする
        /// hideがtrueの場合、同一コンポジション中の対象レイヤー以外の他のレイヤーを非表示状態にする
        /// </summary>
        /// <param name="comp">コンポジション</param>
        /// <param name="targetLayer">レイヤー名</param>
        /// <param name="hideOther">他のレイヤーを非表示状態にするかどうか</param>
        private void visibleSwitch(IComposition comp, string targetLayer, bool hideOther = false)
        {
            if (comp != null)
            {
                for (int i = 0; i < comp.layerCount; i++)
                {
                    ILayer layer = comp.GetLayer(i);
                    if (layer.name == targetLayer)
                    {
                        layer.videoActive = true;
                    }
                    else
                    {
                        if (hideOther)
                        {
                            layer.videoActive = false;
                        }
                    }
                }
            }
        }

        #endregion [ function ]
    }
}
