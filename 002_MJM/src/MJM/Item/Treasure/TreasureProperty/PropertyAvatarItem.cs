/*
 * Builds and fills a treasure display card for an avatar item. The constructor picks a composition
 * by rarity and wraps it in a paused AEPlayer centred on its content. It then writes the name,
 * category symbol, description, hidden info text, tops type and a row of icons for unlocked
 * characters that can equip the item. Each setter finds its layer by name in comp on first use and
 * caches it, and returns without change while the layer is missing. The item texture is not set
 * here, and IsReady turns true only once SetTexture applies one. Character icons are separate
 * AEPlayers parented under the card, tracked in equipableIcons and disposed with it.
 */
using System;
using System.Collections.Generic;
using AE;
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEWidget.Footage;
using FontRender;
using UnityEngine;

namespace MJM.Item.Treasure.TreasureProperty
{
    class PropertyAvatarItem : ITreasureProperty, IDisposable
    {
        public enum EquipState
        {
            NONE,
            CURRENT,
            DISABLE
        }

        /// <summary>
        /// キャラクタータイプの数
        /// </summary>
        private readonly int CHARACTERS_MAX = Enum.GetValues(typeof(CharacterType)).Length;

        /// <summary>
        /// 所持キャラの装備場所を示すEnum
        /// </summary>
        private enum EquipableLayers
        {
            /// <summary>
            /// Each member name must match a layer name in comp exactly, because
            /// SetEquipableCharacters looks the layers up by place.ToString().
            /// </summary>
            CHARA_ICON_TL__POS, // top left
            CHARA_ICON_TR__POS, // top right
            CHARA_ICON_CL__POS, // cemter left
            CHARA_ICON_CR__POS, // cemter right
            CHARA_ICON_BL__POS, // bottom left
            CHARA_ICON_BR__POS, // bottom right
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
        /// <summary>文章の最大フォントサイズ</summary>
        private const int DESCRIPTION_MAX_FONTSIZE = 24;
        /// <summary>文章を表示するボックスの Px 単位での width</summary>
        private const int DESCRIPTION_WIDTH = 320;
        /// <summary>文章を表示するボックスの Px 単位での height</summary>
        private const int DESCRIPTION_HEIGHT = 86;
        /// <summary>文章の差し替え用フッテージ</summary>
        private FontFootage descriptionFootage;
        /// <summary>詳細情報テキスト</summary>
        private FontFootage infoFootage;
        /// <summary>アイテムの種類シンボル制御用のレイヤー</summary>
        private ILayer itemCategoryIconLayer;
        /// <summary>アイコン数の基本配置数</summary>
        private const int ICON_COUNT_MAX = 10;
        /// <summary>アイコンスケールの上限</summary>
        private const float ICON_SCALE_MAX = 1.25f;

        /// <summary>「全キャラ装備可」の場合に表示するレイヤー</summary>
        private ILayer charAllLayer;
        /// <summary>装備可能キャラアイコンの配置位置を示すレイヤー</summary>
        private Dictionary<EquipableLayers, ILayer> iconAnchorPoints;
        /// <summary>装備可能キャラクターを示すアイコンのリスト</summary>
        private List<AEPlayer> equipableIcons;
        /// <summary>トップス種別表示用のレイヤー</summary>
        private ILayer topsTypLayer;
        /// <summary>キラ演出用のフッテージ</summary>
        private KiraFootage kiraFootage;

        #region [ constructor ]

        /// <summary>
        /// Delegates to the other constructor, using the manager taken from the AEScreens.
        /// </summary>
        public PropertyAvatarItem(ItemHeader itemHeader, int priority, AEScreens screen)
        : this(itemHeader, priority, screen.GetAEManager()) { }
        public PropertyAvatarItem(ItemHeader itemHeader, int priority, AEAuthScreenManager screen)
        {
            // When the TREASURE_DISP file set is not loaded, the constructor returns with comp and
            // aePlayer still null; Dispose checks both for null, so it still completes on such an
            // instance.
            if (!FileSets.TREASURE.TREASURE_DISP.IsLoaded) return;

            // The card's layout layers are all looked up by name inside this rarity-specific
            // composition.
            comp = FileSets.TREASURE.TREASURE_DISP.FileSet.NewComposition(RarityToCompName(itemHeader.Rarity));
            aePlayer = AEItemCreator.CreateAEItem<AEPlayer>(itemHeader.NameJP, screen);
            aePlayer.priority = priority;
            aePlayer.composition = comp;
            aePlayer.playState = AEU.PlayState.Paused;

            // Puts the anchor at the centre of the content; for example, a 400 by 300 content
            // gives (200, 150, 0). GenEquipableIcons reads this anchor back to offset every
            // character icon.
            aePlayer.anchorPoint = new Vector3(aePlayer.contentSize.x * 0.5f, aePlayer.contentSize.y * 0.5f);

            // The setters run only after comp and aePlayer are assigned, because they search comp
            // and SetItemName renames the player's GameObject.
            SetItemName(itemHeader.NameJP);
            SetItemCategory(itemHeader.Category);
            SetDescription(itemHeader.DescriptionJP);
            // Passing null hides the info text layer until SetInfo is called with non-empty text.
            SetInfo(null);
            SetTopsType(ItemDispUtil.getTopsTypes(itemHeader));

            // Characters that are not unlocked never get an icon, even if the item can be equipped
            // by them.
            List<CharacterType> equipableList = GetEquipableList(itemHeader);
            SetEquipableCharacters(equipableList);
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
            // Guards against a second call; the flag is set only at the end, after every release
            // has run.
            if (isDisposed) return;

            avatarFootage = null;
            nameFootage = null;
            descriptionFootage = null;
            infoFootage = null;
            charAllLayer = null;

            // The icon players are disposed before the card's own player, under whose transform
            // they were parented.
            if (equipableIcons != null)
            {
                EquipableIconsClear();
                equipableIcons = null;
            }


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
        private string RarityToCompName(ItemRarity itemRarity)
        {
            // The initial value is also the result for any rarity that the switch does not list.
            string compName = FileSets.TREASURE.TREASURE_DISP.CompList.AVATAR_COMMON;

            switch (itemRarity)
            {
                case ItemRarity.Common:
                    compName = FileSets.TREASURE.TREASURE_DISP.CompList.AVATAR_COMMON;
                    break;
                case ItemRarity.Uncommon:
                    compName = FileSets.TREASURE.TREASURE_DISP.CompList.AVATAR_UNCOMMON;
                    break;
                case ItemRarity.Rare:
                    compName = FileSets.TREASURE.TREASURE_DISP.CompList.AVATAR_RARE;
                    break;
                case ItemRarity.SuperRare:
                    compName = FileSets.TREASURE.TREASURE_DISP.CompList.AVATAR_SUPERRARE;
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
            // A null texture leaves the card unchanged and IsReady false.
            if (value == null) return;

            if (avatarFootage == null)
            {
                // The footage is looked up once and cached; if the layer is absent nothing is
                // cached, and the next call searches again.
                avatarFootage = TextureFootage.Override(comp.FindLayerByName("AVATAR__POS"));
                if (avatarFootage == null) return;
            }

            avatarFootage.UpdateTexture(value, true);
            avatarFootage.Layer.videoActive = true;

            // IsReady becomes true only here, after a texture has actually been applied.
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
                // 460 gives scaleX 0.5. Narrower names reset scaleX to 1, so an earlier squeeze
                // does not persist.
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
                // Keeps the player's GameObject name in step with the displayed item name.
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
                if (descriptionFootage == null) return;
                // Bounds are set only when the footage is first created; setDescriptionText
                // measures against the same 320 by 86 box.
                descriptionFootage.Bounds = new Vector2(DESCRIPTION_WIDTH, DESCRIPTION_HEIGHT);
            }

            if (string.IsNullOrEmpty(value))
            {
                // An empty or null description hides the layer but leaves the earlier text and
                // font size in place.
                descriptionFootage.Layer.videoActive = false;
            }
            else
            {
                // The font size is chosen and the text assigned inside setDescriptionText, before
                // the layer is shown.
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

            // Size 1 is kept as the result when none of the six candidates fits in the box.
            int fontSize = 1;
            // Tries 1 to 6 lines, from the largest font down; the first candidate that
            // FontUtil.CanDrawInBox accepts is used.
            for (int lines = 1; lines <= 6; ++lines)
            {
                // The candidate comes from the box height split into lines. SaturationDown(86, 2)
                // is ((86 - 2 + 1) / 2) * 2 = 84, and minus 2 gives 82. The six candidates are
                // therefore 82, 40, 24, 18, 14 and 10.
                int candFontSize = SaturationDown((DESCRIPTION_HEIGHT / lines), 2) - 2;
                if (!FontUtil.CanDrawInBox(size, str, candFontSize, FontStyle.Normal))
                {
                    continue;
                }

                fontSize = candFontSize;
                break;
            }

            // The cap of 24 means a text that already fits at 82 or 40 is still drawn at 24;
            // smaller candidates pass through unchanged.
            descriptionFootage.FontSize = Mathf.Min(fontSize, DESCRIPTION_MAX_FONTSIZE);
            descriptionFootage.Text = str;
        }

        private int SaturationUp(int value, int radix)
        {
            return ((value + radix - 1) / radix) * radix;
        }

        private int SaturationDown(int value, int radix)
        {
            // Integer division drops the remainder. Value 43 with radix 2 gives (42 / 2) * 2 = 42,
            // while value 86 gives 84, one radix below 86.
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
                // Null or empty input hides the info layer without clearing its previous text.
                infoFootage.Layer.videoActive = false;
            }
            else
            {
                infoFootage.Text = value;
                infoFootage.Layer.videoActive = true;
            }
        }

        /// <summary>
        /// アイテムの種類を示すシンボルマークを切り替える
        /// </summary>
        /// <param name="value">アイテムの種類</param>
        public void SetItemCategory(ItemCategory value)
        {
            if (itemCategoryIconLayer == null)
            {
                itemCategoryIconLayer = comp.FindLayerByName("CATEGORY_ICON");
                if (itemCategoryIconLayer == null) return;
            }

            // Inside the CATEGORY_ICON precomposition, shows the child layer named after the
            // category in upper case and hides all its siblings, so just the matching symbol stays
            // visible.
            visibleSwitch(itemCategoryIconLayer, value.ToString().ToUpper(), true);
            itemCategoryIconLayer.videoActive = true;
        }

        /// <summary>
        /// 装備可能キャラクターをセットする
        /// </summary>
        /// <param name="value">装備可能キャラクター・所持数</param>
        public void SetEquipableCharacters(List<CharacterType> value)
        {

            // Anchor layers are collected once; a place whose layer is missing is left out of the
            // dictionary, and later indexing of that place throws KeyNotFoundException.
            if (iconAnchorPoints == null)
            {
                iconAnchorPoints = new Dictionary<EquipableLayers, ILayer>();
                // Casting i back to EquipableLayers relies on the members keeping their default
                // values 0 to 5.
                for (int i = 0; i < Enum.GetValues(typeof(EquipableLayers)).Length; i++)
                {
                    EquipableLayers place = (EquipableLayers)i;
                    ILayer layer = comp.FindLayerByName(place.ToString());
                    if (layer == null)
                    {
                        continue;
                    }

                    iconAnchorPoints.Add(place, layer);
                }

                if (iconAnchorPoints == null) return;
            }

            if (charAllLayer == null)
            {
                charAllLayer = comp.FindLayerByName("CHARA_ICON_ALL");
                if (charAllLayer == null) return;
            }

            // Old icons are disposed and a fresh list is made before any branch, so each call
            // replaces the previous set and an empty list leaves no icons at all.
            EquipableIconsClear();
            equipableIcons = new List<AEPlayer>();

            // Hidden by default; only the all-characters branch turns it back on.
            charAllLayer.videoActive = false;

            if (value.Count <= 0)
            {
                return;
            }
            else if (value.Count >= CHARACTERS_MAX)
            {
                // When the list has at least as many entries as CharacterType has members, a
                // single all-characters marker replaces the individual icons.
                charAllLayer.videoActive = true;
                return;
            }
            else if (value.Count > ICON_COUNT_MAX)
            {
                // アイコンが11個以上になる場合

                // アイコン10個を並べた場合の間隔の数
                float dividedNum = 9.0f;

                // 上段のアイコンを作成する
                Vector3 topRight = iconAnchorPoints[EquipableLayers.CHARA_ICON_BL__POS].position;
                Vector3 bottomRight = iconAnchorPoints[EquipableLayers.CHARA_ICON_BR__POS].position;
                // The first ten icons start at the BL anchor with nine gaps between them, so the
                // step is the BL-to-BR distance divided by 9.
                float offset = Vector3.Distance(topRight, bottomRight) / dividedNum;

                // GetRange needs Count above 10, which this branch guarantees.
                List<CharacterType> topList = value.GetRange(0, ICON_COUNT_MAX);
                GenEquipableIcons(topList, topRight, offset);

                // 下段に装備可能なキャラのアイコンを作成する
                List<CharacterType> bottomList = value.GetRange(ICON_COUNT_MAX, value.Count - ICON_COUNT_MAX);
                // 右端に来なければいけないので順序を逆転させる
                bottomList.Reverse();

                // The remaining icons start at the TR anchor and step left with a negative offset,
                // and the earlier reversal puts the last character at TR. For example, with 13
                // characters, items 12, 11 and 10 go at TR, TR - offset and TR - 2*offset, so the
                // row reads 10, 11, 12 from left to right.
                topRight = iconAnchorPoints[EquipableLayers.CHARA_ICON_TR__POS].position;
                GenEquipableIcons(bottomList, topRight, -offset);
            }
            else
            {
                // アイコン数が10個以下になる場合

                // アイコン10個を並べた場合の間隔の数
                float dividedNum = 9.0f;

                // Fewer icons are drawn larger, up to a cap of 1.25. Ten icons give 1.0, nine give
                // about 1.11, and eight or fewer give 1.25.
                float scale = 10.0f / value.Count;
                if (scale > ICON_SCALE_MAX)
                {
                    scale = ICON_SCALE_MAX;
                }

                Vector3 left = iconAnchorPoints[EquipableLayers.CHARA_ICON_CL__POS].position;
                Vector3 right = iconAnchorPoints[EquipableLayers.CHARA_ICON_CR__POS].position;
                // The step is the ten-icon spacing along CL to CR, multiplied by the icon scale.
                float offset = Vector3.Distance(left, right) / dividedNum * scale;

                float half = 0.5f / scale;
                float cut = value.Count - 1;
                float mod = cut / dividedNum;
                float mod_half = mod * 0.5f;

                // This works out to a Lerp factor of 0.5 - (Count - 1) * scale / 18, which puts
                // the row's middle at factor 0.5. For ten icons, the scale is 1 and the factor is
                // 0, so the row runs from CL to CR. For four icons, the scale is 1.25, the factor
                // is about 0.29, each step is about 0.14 of the distance, and the last icon sits
                // at about 0.71.
                float position = half - mod_half;

                Vector3 starPosition = Vector3.Lerp(left, right, position * scale);
                GenEquipableIcons(value, starPosition, offset, scale);
            }
        }

        /// <summary>
        /// GenEquipableIcons()によって作成された、装備可能キャラを示すアイコンをクリアする
        /// </summary>
        private void EquipableIconsClear()
        {
            // Null entries are skipped; the list itself is emptied in place rather than replaced.
            if (equipableIcons != null)
            {
                foreach (AEPlayer icon in equipableIcons)
                {
                    if (icon != null)
                    {
                        icon.Dispose();
                    }
                }
                equipableIcons.Clear();
            }
        }

        /// <summary>
        /// 引数のキャラクターリストから装備アイコンを生成し装備可能アイコンのリストに追加する
        /// </summary>
        /// <param name="list">装備可能キャラクターのリスト</param>
        /// <param name="starPoint">アイコンの挿入開始位置</param>
        /// <param name="offset">アイコン生成時のオフセット値</param>
        /// <param name="scale">アイコンのスケール</param>
        private void GenEquipableIcons(List<CharacterType> list, Vector3 starPoint, float offset, float scale = 1.0f)
        {
            // Every icon position gets the card's anchor added with its x negated, as used in
            // localPosition below.
            Vector3 anchorPoint = new Vector3(-aeItem.anchorPoint.x, aeItem.anchorPoint.y, aeItem.anchorPoint.z);

            // Icons are created only when the card's manager is an AEAuthScreenManager; otherwise
            // the call adds nothing.
            AEAuthScreenManager aeScreen = aeItem.manager as AEAuthScreenManager;
            if (aeScreen != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    AEPlayer icon = AEItemCreator.CreateAEPlayar(FileSets.TREASURE.TREASURE_DISP.CompList.AVATAR_CHARA_ICON, aeScreen);
                    icon.name = "canEquip_" + CharaUtil.GetCharacterTypeName(list[i]);
                    icon.Seek(0);
                    icon.wrapMode = AEU.WrapMode.Loop;
                    icon.Pause();
                    icon.videoActive = true;

                    // Inside each icon's own composition, only the layer named after the character
                    // in upper case stays visible.
                    visibleSwitch(icon.composition, list[i].ToString().ToUpper(), true);

                    // The icon is set one above the card's priority; setting Priority on the card
                    // later does not update icons that already exist.
                    icon.priority = aeItem.priority + 1;
                    icon.transform.parent = aeItem.transform;
                    icon.transform.localScale = Vector3.one * scale;
                    icon.transform.localRotation = Quaternion.identity;
                    // x is the start x plus i steps, rounded up to a whole unit; y is the start y
                    // negated. Only x advances with i, so each row runs horizontally.
                    icon.transform.localPosition = new Vector3(Mathf.Ceil(starPoint.x + (offset * i)), -starPoint.y, 0) + anchorPoint;

                    // Requires equipableIcons to be non-null; SetEquipableCharacters creates the
                    // list before calling this method.
                    equipableIcons.Add(icon);
                }
            }
        }

        /// <summary>
        /// トップス種別情報をセットする
        /// </summary>
        /// <param name="value">トップス種類</param>
        public void SetTopsType(MJM.Avatar.TopsTypes value)
        {
            if (topsTypLayer == null)
            {
                topsTypLayer = comp.FindLayerByName("TOPS_TYPE");
                if (topsTypLayer == null) return;
            }

            // Any value other than INNER, OUTER or TOPS hides the whole TOPS_TYPE layer.
            switch (value)
            {
                case MJM.Avatar.TopsTypes.INNER:
                    visibleSwitch(topsTypLayer, "INNER", true);
                    SetTopsTypeVisible(true);
                    break;
                case MJM.Avatar.TopsTypes.OUTER:
                    visibleSwitch(topsTypLayer, "OUTER", true);
                    SetTopsTypeVisible(true);
                    break;
                case MJM.Avatar.TopsTypes.TOPS:
                    visibleSwitch(topsTypLayer, "TOPS", true);
                    SetTopsTypeVisible(true);
                    break;
                default:
                    SetTopsTypeVisible(false);
                    break;
            }
        }

        /// <summary>
        /// トップス情報の表示非表示をセットする
        /// </summary>
        /// <param name="visible"></param>
        public void SetTopsTypeVisible(bool visible)
        {
            // Performs its own lazy lookup, so it works even if SetTopsType has not run yet.
            if (topsTypLayer == null)
            {
                topsTypLayer = comp.FindLayerByName("TOPS_TYPE");
                if (topsTypLayer == null) return;
            }

            topsTypLayer.videoActive = visible;
        }

        /// <summary>
        /// キラを切り替える
        /// </summary>
        private void setKira()
        {
            ILayer kiraLayer = comp.FindLayerByName("KIRA__POS");
            if (kiraLayer != null)
            {
                kiraFootage = KiraFootage.LayerOverride(kiraLayer);

                if (kiraFootage != null)
                {
                    ILayer layer = kiraFootage.parentLayer as ILayer;
                    if (layer != null)
                    {
                        layer.videoActive = true;
                    }
                }
            }
        }

        /// <summary>
        /// アイテム情報から装備可能キャラクターを示すリストを生成し返す
        /// </summary>
        /// <param name="itemHeader">アイテム情報</param>
        /// <returns>装備可能キャラクターを示すリスト</returns>
        private List<CharacterType> GetEquipableList(ItemHeader itemHeader)
        {
            // Keeps the order returned by CharaUtil.getUnlockedCharaList. That order decides the
            // icon order and, above ten characters, which ones go in the second row.
            List<CharacterType> list = new List<CharacterType>();
            List<CharacterType> haveCharaList = CharaUtil.getUnlockedCharaList();
            foreach (CharacterType aCharaType in haveCharaList)
            {
                if (itemHeader.CanEquip(aCharaType))
                {
                    list.Add(aCharaType);
                }
            }
            return list;
        }

        /// <summary>
        /// 指定したレイヤーを表示状態にする
        /// hideがtrueの場合、同一コンポジション中の対象レイヤー以外の他のレイヤー表示状態を非表示にする
        /// </summary>
        /// <param name="layer">レイヤー</param>
        /// <param name="targetLayer">レイヤー名</param>
        /// <param name="hideOther">他のレイヤーを非表示状態にするかどうか</param>
        private void visibleSwitch(ILayer layer, string targetLayer, bool hideOther = false)
        {
            // Only layers whose source is a composition are handled; for any other layer the cast
            // yields null and nothing changes.
            IComposition comp = layer.sourceItem as IComposition;
            visibleSwitch(comp, targetLayer, hideOther);
        }

        /// <summary>
        /// 指定したコンポジション中のレイヤーを表示状態にする
        /// hideがtrueの場合、同一コンポジション中の対象レイヤー以外の他のレイヤーを表示状態を非表示にする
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
                    // Names are compared exactly, case included, which is why callers upper-case
                    // enum names before passing them.
                    if (layer.name == targetLayer)
                    {
                        layer.videoActive = true;
                    }
                    else
                    {
                        // Without hideOther, the non-matching layers keep their current
                        // visibility.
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
