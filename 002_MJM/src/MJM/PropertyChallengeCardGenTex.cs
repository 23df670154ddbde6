/*
 * Challenge card display that generates its own card art. The constructor starts a
 * ChallengeCardTexture for the card, and an error-free result is handed to SetTexture, which is
 * what finally marks the card ready. Dispose releases the base card first and then the generator.
 */
using MJM.Item.ItemTexture.Card;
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
                class PropertyChallengeCardGenTex : MJM.Item.Treasure.TreasureProperty.PropertyChallengeCard
                {
                    ChallengeCardTexture itemTexture;

                    public PropertyChallengeCardGenTex(MJM.CardItem.CardItemChallenge itemHeader, int priority, AEAuthScreenManager aeManager) : base(itemHeader, priority, aeManager)
                    {
                        // Results that arrive after Dispose, or that report any error, are
                        // ignored, leaving the card without art and not ready.
                        itemTexture = new ChallengeCardTexture(itemHeader, (asyncTex) =>
                        {
                            if (!IsDisposed)
                            {
                                if (asyncTex.Error == AsyncTexture.AsyncError.None)
                                {
                                    SetTexture(asyncTex.Texture);
                                }
                            }
                        });
                    }

                    /// <summary>
                    /// Base disposal runs first, so IsDisposed is already true and any late
                    /// callback does nothing.
                    /// </summary>
                    public override void Dispose()
                    {
                        base.Dispose();

                        if (itemTexture != null)
                        {
                            itemTexture.Dispose();
                            itemTexture = null;
                        }
                    }
                }
            }
        }
    }
}
