/*
 * Displays a ticket or coin reward as a prebuilt composition chosen by the ticket's image type.
 * Unlike the chip and medal effects, these compositions come from TREASURE_DISP rather than
 * TREASURE_BOX_EFFECT. The constructor builds a player bound to the chosen composition, applies
 * the draw priority, pauses it and marks the item ready at once. SetTexture does nothing. Dispose
 * releases the player, after which the forwarding properties throw.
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
                /// チケットエフェクト
                /// </summary>
                public class PropertyTicket : MJM.Item.Treasure.TreasureProperty.ITreasureProperty
                {
                    // エフェクト
                    private DraveBex.AEPlayer _aePlayer;

                    /// <summary>
                    /// 表示準備できているか
                    /// </summary>
                    private bool _isReady;

                    /// <summary>
                    /// Dispose済みか
                    /// </summary>
                    private bool _isDisposed;

                    #region プロパティ
                    #region ITreasureProperty
                    
                    /// <summary>
                    /// The interface properties from here on forward to _aePlayer, which Dispose
                    /// sets to null.
                    /// </summary>
                    public string name
                    {
                        get { return _aePlayer.name; }
                        set { _aePlayer.name = value; }
                    }
                    public bool Visible
                    {
                        get { return _aePlayer.videoActive; }
                        set { _aePlayer.videoActive = value; }
                    }
                    public int Priority
                    {
                        get { return _aePlayer.priority; }
                        set { _aePlayer.priority = value; }
                    }
                    /// <summary>
                    /// Virtual, unlike IsDisposed, so a subclass can override readiness.
                    /// </summary>
                    public virtual bool IsReady { get { return _isReady; } }

                    public bool IsDisposed { get { return _isDisposed; } }

                    public GameObject gameObject { get { return _aePlayer.gameObject; } }

                    public Transform transform { get { return _aePlayer.transform; } }

                    public AEU.SpriteBase aeItem { get { return _aePlayer; } }
                    #endregion //ITreasureProperty
                    #endregion //プロパティ

                    #region コンストラクタ
                    /// <summary>
                    /// The image type picks the composition before the player is created.
                    /// </summary>
                    public PropertyTicket(TreasureTicket in_treasureTicket, int in_priority, AEAuthScreenManager in_aeManager)
                    {
                        // aeItemを作る
                        _aePlayer = DraveBex.AEItemCreator.CreateAEPlayar(GetCompDate(in_treasureTicket.ImageType), in_aeManager);

                        _aePlayer.priority = in_priority;
                        // Held paused after creation; this class does not start playback.
                        _aePlayer.Pause();
                        // Ready at once, since the composition needs no texture.
                        _isReady = true;
                    }
                    #endregion //コンストラクタ

                    #region 公開メソッド ITreasureProperty
                    /// <summary>
                    /// A second call returns immediately. The player is released once and the
                    /// reference cleared.
                    /// </summary>
                    public void Dispose()
                    {
                        if (_isDisposed) { return; }

                        if (_aePlayer != null)
                        {
                            _aePlayer.Dispose();
                            _aePlayer = null;
                        }
                        _isDisposed = true;
                    }

                    /// <summary>
                    /// Ignores the texture; the ticket composition is drawn as it is.
                    /// </summary>
                    public void SetTexture(Texture in_texture)
                    {
                    }
                    /// <summary>
                    /// エフェクト取得
                    /// </summary>
                    private static DraveBex.FileManage.CompData GetCompDate(TicketImageType in_imageType)
                    {

                        // Each listed ticket image type has its own composition. Any other type,
                        // including values added to the enum later, shows DISP_UNKNOWN.
                        switch (in_imageType)
                        {
                            case TicketImageType.ChipGacha:
                                return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.GACHA_TICKET;
                            case TicketImageType.ChipGachaSP:
                                return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.GACHASP_TICKET;
                            case TicketImageType.DaniPlayTicket:
                                return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PLAY_TICKET;
                            case TicketImageType.SPCharaGachaCoin:
                                return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CG_COIN;                                
                            case TicketImageType.GarageTicket:
                                return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.SOKO_TICKET;                                
                            default:
                                return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.DISP_UNKNOWN;
                        }
                    }

                    #endregion //公開メソッド ITreasureProperty

                }
            }
        }
    }
}
