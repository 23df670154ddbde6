/*
 * Builds the display of a challenge card reward as an AE composition played by a paused AEPlayer.
 * The constructor picks a composition variant by rarity, attaches it to a new player, and fills
 * the name, mode icon, difficulty pips and a fixed description through the setters. Each setter
 * looks up its layer the first time and caches it, and returns without drawing when the layer is
 * missing. Card art is supplied later through SetTexture, the only step that makes IsReady true.
 * Dispose releases the composition and the player; after that, the forwarding properties throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AE;
using AEU = DraveBex;
using AEW = AEWidget;
namespace MJM
{
    namespace Item
    {
        namespace Treasure
        {
            namespace TreasureProperty
            {
                /// <summary>
                /// チャレンジカードのエフェクト
                /// </summary>
                class PropertyChallengeCard : MJM.Item.Treasure.TreasureProperty.ITreasureProperty
                {
                    /// <summary>
                    /// 装備状態
                    /// </summary>
                    public enum EquipState
                    {
                        /// <summary>
                        /// 何でもない
                        /// </summary>
                        NONE = 0,
                        /// <summary>
                        /// 装備されている
                        /// </summary>
                        CURRENT = 1,
                        /// <summary>
                        /// 選択できない
                        /// </summary>
                        DISABLE = 2,
                    }

                    // エフェクトComposition
                    IComposition comp;
                    // エフェクト
                    AEU.AEPlayer aePlayer;

                    // Dispose済みか
                    bool isDisposed = false;

                    // 表示準備完了か
                    bool isReady = false;

                    /// <summary>
                    /// Wraps the CARD__POS layer; created by the first SetTexture call that gets a
                    /// non-null texture.
                    /// </summary>
                    AEW.Footage.TextureFootage avatarFootage = null;

                    /// <summary>
                    /// Text wrapper over NAME__TEXT, created by the first SetItemName call.
                    /// </summary>
                    AEW.Footage.FontFootage nameFootage = null;

                    /// <summary>
                    /// Text wrapper over DESCRIPTION__TEXT, created by the first SetDescription
                    /// call.
                    /// </summary>
                    AEW.Footage.FontFootage descriptionFootage = null;

                    /// <summary>
                    /// Parent layer whose children are the mode icons, toggled by SetTargetMode.
                    /// </summary>
                    ILayer modeIconLayer = null;

                    /// <summary>
                    /// Parent layer with pip children "1" to "5", lit as a prefix by SetDifficulty.
                    /// </summary>
                    ILayer difficultyLayer = null;

                    /// <summary>
                    /// Fixed description the constructor draws on every challenge card.
                    /// </summary>
                    private static readonly string descriptionText = "課題達成で報酬を獲得";

                    #region プロパティ
                    #region ITreasureProperty

                    /// <summary>
                    /// The interface properties from here on forward to aePlayer, which Dispose
                    /// sets to null, so they are only usable before disposal.
                    /// </summary>
                    public string name
                    {
                        get { return aePlayer.name; }
                        set { aePlayer.name = value; }
                    }
                    public bool Visible
                    {
                        get { return aePlayer.videoActive; }
                        set { aePlayer.videoActive = value; }
                    }
                    public int Priority
                    {
                        get { return aePlayer.priority; }
                        set { aePlayer.priority = value; }
                    }
                    /// <summary>
                    /// False until SetTexture applies a texture; the constructor never sets it.
                    /// </summary>
                    public bool IsReady { get { return isReady; } }

                    public bool IsDisposed { get { return isDisposed; } }

                    public GameObject gameObject { get { return aePlayer.gameObject; } }

                    public Transform transform { get { return aePlayer.transform; } }

                    public AEU.SpriteBase aeItem { get { return aePlayer; } }
                    #endregion //ITreasureProperty
                    #endregion //プロパティ

                    #region コンストラクタ
                    /// <summary>
                    /// comp must be attached before the setters search its layers, and aePlayer
                    /// must exist before SetItemName renames its GameObject.
                    /// </summary>
                    public PropertyChallengeCard(MJM.CardItem.CardItemChallenge cardItemBingo, int priority, AEAuthScreenManager aeManager)
                    {
                        // The composition is created from TREASURE_DISP, so constructing a card
                        // before that set is loaded throws.
                        if (!DraveBex.FileSets.TREASURE.TREASURE_DISP.IsLoaded)
                        {
                            throw new System.NullReferenceException("bingo card data is not ready.");
                        }

                        // Rarity selects the challenge-card composition variant. This card owns
                        // the result and disposes it in Dispose.
                        comp = DraveBex.FileSets.TREASURE.TREASURE_DISP.FileSet.NewComposition(RarityToCompName(cardItemBingo.Rarity));

                        // aeItemを作る
                        aePlayer = DraveBex.AEItemCreator.CreateAEItem<DraveBex.AEPlayer>(cardItemBingo.Name, aeManager);
                        // 優先度を設定して描画させる
                        aePlayer.priority = priority;
                        aePlayer.composition = comp;
                        aePlayer.playState = AEU.PlayState.Paused; // aePlayerにセットしたときにstopに戻る仕様なので、pauseにする
                        // Anchors at the content centre; content 400 by 300 gives an anchor of
                        // (200, 150).
                        aePlayer.anchorPoint = new Vector3(aePlayer.contentSize.x * 0.5f, aePlayer.contentSize.y * 0.5f);

                        // Fills the layers from the card data. No texture is applied yet, so
                        // IsReady stays false until SetTexture runs, which the texture-generating
                        // subclasses do when their art arrives.
                        SetItemName(cardItemBingo.Name);
                        SetTargetMode(cardItemBingo.Mode);
                        SetDifficulty(cardItemBingo.Difficulty);
                        // 現時点ではテクスチャができていないのでセットしない

                        // 説明文章を固定で描画する
                        SetDescription(descriptionText);
                    }

                    /// <summary>
                    /// Virtual so the subclasses can release their texture sources after this runs.
                    /// A second call returns at once, and comp is disposed before the player.
                    /// </summary>
                    public virtual void Dispose()
                    {
                        if (isDisposed) { return; }

                        avatarFootage = null;
                        nameFootage = null;
                        descriptionFootage = null;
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

                        // Set only after both resources are released; the subclasses' texture
                        // callbacks check IsDisposed before drawing.
                        isDisposed = true;
                    }
                    #endregion //コンストラクタ・公開メソッド

                    #region 内部処理
                    /// <summary>
                    /// Maps the rarity to a challenge-card composition name. A rarity not covered
                    /// by the switch keeps the common name assigned first.
                    /// </summary>
                    private string RarityToCompName(ItemRarity itemRarity)
                    {
                        string compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGECARD_COMMON;
                        switch (itemRarity)
                        {
                            case ItemRarity.Common:
                                compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGECARD_COMMON;
                                break;
                            case ItemRarity.Uncommon:
                                compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGECARD_UNCOMMON;
                                break;
                            case ItemRarity.Rare:
                                compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGECARD_RARE;
                                break;
                            case ItemRarity.SuperRare:
                                compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGECARD_SUPERRARE;
                                break;

                        }

                        return compName;
                    }

                    /// <summary>
                    /// カード本体のテクスチャをセットする
                    /// </summary>
                    /// <param name="value">利用するテクスチャ</param>
                    public void SetTexture(Texture value)
                    {
                        // nullは許可しない
                        if (value == null) { return; }

                        // Wraps CARD__POS once. If the layer is missing, the texture is dropped
                        // and the card never becomes ready.
                        if (avatarFootage == null)
                        {
                            avatarFootage = AEWidget.Footage.TextureFootage.Override(comp.FindLayerByName("CARD__POS"));
                            if (avatarFootage == null) { return; }
                        }

                        // Later calls reuse the wrapper and replace the art in place.
                        avatarFootage.UpdateTexture(value, true);
                        avatarFootage.Layer.videoActive = true;
                        // Only a texture that was actually applied marks the card ready.
                        isReady = true;

                    }


                    /// <summary>
                    /// チャレンジカード名の描画設定
                    /// </summary>
                    /// <param name="value">カード名</param>
                    public void SetItemName(string value)
                    {
                        // Looked up once; without a NAME__TEXT layer the call does nothing.
                        if (nameFootage == null)
                        {
                            nameFootage = AEW.Footage.FontFootage.LayerOverride(comp.FindLayerByName("NAME__TEXT"));
                            if (nameFootage == null) { return; }
                        }

                        // A null or empty name hides the text and leaves the GameObject name
                        // untouched.
                        if (string.IsNullOrEmpty(value))
                        {
                            nameFootage.Layer.videoActive = false;
                        }
                        else
                        {
                            nameFootage.Text = value;

                            // テキストが一定以上の長さになったら倍率を下げる
                            if (nameFootage.Width > 230)
                            {
                                // Fits the name into 230 units by scaling X only; a width of 345
                                // gives scaleX about 0.67. Narrower names reset to 1 so an earlier
                                // shrink does not persist.
                                float scale = 230f / nameFootage.Width;
                                nameFootage.Layer.scaleX = scale;
                            }
                            else
                            {
                                nameFootage.Layer.scaleX = 1f;
                            }

                            // Re-shown because an earlier empty name may have hidden it.
                            nameFootage.Layer.videoActive = true;

                            // GameObject名も変える
                            gameObject.name = value;
                        }
                    }

                    /// <summary>
                    /// 説明文章を変更します
                    /// </summary>
                    public void SetDescription(string value)
                    {
                        // Looked up once; without a DESCRIPTION__TEXT layer the call does nothing.
                        if (descriptionFootage == null)
                        {
                            descriptionFootage = AEW.Footage.FontFootage.LayerOverride(comp.FindLayerByName("DESCRIPTION__TEXT"));
                            if (descriptionFootage == null) { return; }
                        }

                        // Null or empty hides the description layer.
                        if (string.IsNullOrEmpty(value))
                        {
                            descriptionFootage.Layer.videoActive = false;
                        }
                        else
                        {
                            descriptionFootage.Text = value;

                            descriptionFootage.Layer.videoActive = true;
                        }
                    }

                    /// <summary>
                    /// Selects inside MODE: OfficialSanma shows SANMA, OfficialTonpu shows TONPU,
                    /// and any other mode shows the child named UNKOWN; every other child is
                    /// hidden.
                    /// </summary>
                    public void SetTargetMode(MJM.CardItem.TargetMode value)
                    {
                        if (modeIconLayer == null)
                        {
                            modeIconLayer = comp.FindLayerByName("MODE");
                            if (modeIconLayer == null) { return; }
                        }

                        // Default for modes the switch does not list.
                        string layerName = "UNKOWN";
                        switch (value)
                        {
                            case MJM.CardItem.TargetMode.OfficialSanma:
                                layerName = "SANMA";
                                break;
                            case MJM.CardItem.TargetMode.OfficialTonpu:
                                layerName = "TONPU";
                                break;
                        }

                        visibleSwitch(modeIconLayer, layerName, true);
                        modeIconLayer.videoActive = true;
                    }

                    /// <summary>
                    /// Lights one pip per step, so _2 shows "1" and "2" and hides "3" to "5". A
                    /// value outside _1 to _5 lights only "1".
                    /// </summary>
                    public void SetDifficulty(MJM.CardItem.CardDifficulty value)
                    {
                        if (difficultyLayer == null)
                        {
                            difficultyLayer = comp.FindLayerByName("DIFFICULTY");
                            if (difficultyLayer == null) { return; }
                        }

                        string[] targetLayers;

                        switch (value)
                        {
                            case MJM.CardItem.CardDifficulty._1:
                                targetLayers = new string[] { "1" };
                                break;
                            case MJM.CardItem.CardDifficulty._2:
                                targetLayers = new string[] { "1", "2" };
                                break;
                            case MJM.CardItem.CardDifficulty._3:
                                targetLayers = new string[] { "1", "2", "3" };
                                break;
                            case MJM.CardItem.CardDifficulty._4:
                                targetLayers = new string[] { "1", "2", "3", "4" };
                                break;
                            case MJM.CardItem.CardDifficulty._5:
                                targetLayers = new string[] { "1", "2", "3", "4", "5" };
                                break;

                            default:
                                targetLayers = new string[] { "1" };
                                break;
                        }

                        visibleSwitchMultiple(difficultyLayer, targetLayers);

                        difficultyLayer.videoActive = true;
                    }

                    /// <summary>
                    /// Resolves the layer's source composition. A layer whose source is not a
                    /// composition leaves everything as it was.
                    /// </summary>
                    private void visibleSwitchMultiple(ILayer layer, params string[] targetLayers)
                    {
                        IComposition comp = layer.sourceItem as IComposition;

                        visibleSwitchMultiple(comp, targetLayers);
                    }

                    /// <summary>
                    /// Every child is set visible or hidden by whether its exact name is in
                    /// targetLayers, so nothing from an earlier call lingers.
                    /// </summary>
                    private void visibleSwitchMultiple(IComposition comp, params string[] targetLayers)
                    {
                        if (comp == null) { return; }

                        List<string> setting = targetLayers.ToList();

                        for (int i = 0;
                            i < comp.layerCount;
                            i++)
                        {



                            ILayer layer = comp.GetLayer(i);

                            if (setting.Contains(layer.name))
                            {
                                layer.videoActive = true;
                            }
                            else
                            {
                                layer.videoActive = false;
                            }
                        }

                        setting.Clear();
                    }

                    /// <summary>
                    /// Single-name version of visibleSwitchMultiple, with the same source lookup.
                    /// </summary>
                    private void visibleSwitch(ILayer layer, string targetLayer, bool hideOther = false)
                    {
                        IComposition comp = layer.sourceItem as IComposition;

                        visibleSwitch(comp, targetLayer, hideOther);
                    }

                    /// <summary>
                    /// Shows the child whose name equals targetLayer. With hideOther true the rest
                    /// are hidden, otherwise they keep their state.
                    /// </summary>
                    private void visibleSwitch(IComposition comp, string targetLayer, bool hideOther = false)
                    {
                        if (comp == null) { return; }

                        for (int i = 0; i < comp.layerCount; i++)
                        {
                            ILayer layer = comp.GetLayer(i);

                            if (layer.name == targetLayer)
                            {
                                layer.videoActive = true;
                            }
                            else if (hideOther)
                            {
                                layer.videoActive = false;
                            }
                        }
                    }


                    #endregion //内部処理

                }
            }
        }
    }
}
