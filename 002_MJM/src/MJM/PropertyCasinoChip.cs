/*
 * Displays a casino chip reward as a prebuilt effect composition chosen by how many chips are
 * awarded. The constructor builds a player already bound to that composition, sets its draw
 * priority, pauses it and marks the item ready at once, because it has no texture to wait for.
 * SetTexture does nothing. Dispose releases the player, after which the forwarding properties can
 * no longer be used.
 */
using AE;
using AEU = DraveBex;
using UnityEngine;

namespace MJM
{
    namespace Item
    {
        namespace Treasure
        {
            namespace TreasureProperty
            {
                /// <summary>
                /// カジノチップエフェクト
                /// </summary>
                public class PropertyCasinoChip : MJM.Item.Treasure.TreasureProperty.ITreasureProperty
                {
                    // エフェクト
                    DraveBex.AEPlayer aePlayer;

                    /// <summary>
                    /// 表示準備できているか
                    /// </summary>
                    bool isReady = false;

                    /// <summary>
                    /// Dispose済みか
                    /// </summary>
                    bool isDisposed = false;

                    #region プロパティ
                    #region ITreasureProperty
                    
                    /// <summary>
                    /// The interface properties from here on forward to aePlayer, which Dispose
                    /// sets to null.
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
                    /// Virtual, unlike IsDisposed, so a subclass can override when the item counts
                    /// as ready.
                    /// </summary>
                    public virtual bool IsReady { get { return isReady; } }

                    public bool IsDisposed { get { return isDisposed; } }

                    public GameObject gameObject { get { return aePlayer.gameObject; } }

                    public Transform transform { get { return aePlayer.transform; } }

                    public AEU.SpriteBase aeItem { get { return aePlayer; } }
                    #endregion //ITreasureProperty
                    #endregion //プロパティ

                    #region コンストラクタ
                    /// <summary>
                    /// The chip count picks the effect through its rarity, and the player is
                    /// created bound to that composition.
                    /// </summary>
                    public PropertyCasinoChip(TreasureCasinoChip treasureCasinoChip, int priority, AEAuthScreenManager aeManager)
                    {
                        // aeItemを作る
                        aePlayer = DraveBex.AEItemCreator.CreateAEPlayar(getCompDate(treasureCasinoChip.AddCasinoChip), aeManager);

                        aePlayer.priority = priority;
                        // Held paused after creation; nothing in this class starts playback.
                        aePlayer.Pause();
                        // Ready immediately, since the effect needs no external texture.
                        isReady = true;
                    }
                    #endregion //コンストラクタ

                    #region 公開メソッド ITreasureProperty
                    /// <summary>
                    /// A second call returns at once. The player is released only once and its
                    /// reference cleared.
                    /// </summary>
                    public void Dispose()
                    {
                        if (isDisposed) { return; }

                        if (aePlayer != null)
                        {
                            aePlayer.Dispose();
                            aePlayer = null;
                        }
                        isDisposed = true;
                    }

                    /// <summary>
                    /// Ignores the texture; the chosen effect composition is drawn as it is.
                    /// </summary>
                    public void SetTexture(Texture texture)
                    {
                    }
                    /// <summary>
                    /// エフェクト取得
                    /// </summary>
                    private static DraveBex.FileManage.CompData getCompDate(int chipCount)
                    {

                        // TreasureUtil turns the chip count into a rarity. SuperRare and Rare get
                        // their own effects, and Common, Uncommon or any other rarity fall back to
                        // CASINO_NORMAL.
                        switch (TreasureUtil.GetCasinoChipRarity(chipCount))
                        {
                            case ItemRarity.SuperRare:
                                return DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.CASINO_SR;
                            case ItemRarity.Rare:
                                return DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.CASINO_RARE;

                            case ItemRarity.Common:
                            case ItemRarity.Uncommon:
                            default:
                                return DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.CASINO_NORMAL;
                        }
                    }

                    #endregion //公開メソッド ITreasureProperty

                }
            }
        }
    }
}
