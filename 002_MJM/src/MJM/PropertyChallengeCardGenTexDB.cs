/*
 * Challenge card display whose art is requested from the local item database. The callback stores
 * the returned clip texture and draws its texture through SetTexture, which marks the card ready.
 * The card holds that clip texture and releases it in Dispose after the base card.
 */
using UnityEngine;
using AE;
using AEU = DraveBex;
using AEW = AEWidget;
using AsyncTexture;
using MJM.Item.ItemTexture.Card;

namespace MJM
{
    namespace Item
    {
        namespace Treasure
        {
            namespace TreasureProperty
            {
                class PropertyChallengeCardGenTexDB : MJM.Item.Treasure.TreasureProperty.PropertyChallengeCard
                {
                    /// <summary>
                    /// 使用したテクスチャ
                    /// </summary>
                    private AEW.IClipTexture texRef;

                    public PropertyChallengeCardGenTexDB(MJM.CardItem.CardItemChallenge itemHeader, int priority, AEAuthScreenManager aeManager) : base(itemHeader, priority, aeManager)
                    {
                        // The callback may run after Dispose, in which case the texture is released
                        // instead of stored and set.
                        LocalItemDB.RequestCardItemImage(itemHeader, (_header, _clipTexture) =>
                        {
                            // Storing texRef ties the clip texture's lifetime to this card, so
                            // only Dispose releases it.
                            if (!IsDisposed)
                            {
                                // テクスチャを保存して
                                texRef = _clipTexture;
                                // テクスチャを設定する
                                SetTexture(_clipTexture.Texture);
                            }
                            else if (_clipTexture != null)
                            {
                                _clipTexture.Dispose();
                            }


                        });
                    }

                    /// <summary>
                    /// The base runs first and sets IsDisposed, so a callback arriving afterwards
                    /// takes the release branch instead of storing a texture nothing would free.
                    /// </summary>
                    public override void Dispose()
                    {
                        base.Dispose();

                        if (texRef != null)
                        {
                            texRef.Dispose();
                            texRef = null;
                        }
                    }
                }

            }
        }
    }
}
