/*
 * Card property that takes its image from LocalItemDB. The constructor requests the card image,
 * and the callback applies the returned texture and keeps the clip, so that Dispose can release
 * it.
 */
using MJM.CardItem;
using AE;
using DraveBex;
using AEWidget.Footage;
using FontRender;
using UnityEngine;
using AEWidget;

namespace MJM.Item.Treasure.TreasureProperty
{
    /// <summary>
    /// カードのプロパティクラス
    /// ビンゴの画像を事前にLocalItemDBにリクエストして取得済みのものを利用する
    /// </summary>
    class PropertyBingoCardGenTex : PropertyBingoCard
    {
        /// <summary>
        /// Holds the clip whose texture is shown on the card.
        /// </summary>
        private IClipTexture texRef = null;
        public PropertyBingoCardGenTex(CardItemBingo itemHeader, int priority, AEAuthScreenManager aeManager) : base(itemHeader,priority,aeManager)
        {
            LocalItemDB.RequestCardItemImage(itemHeader, delegate (CardItemHeader _header, IClipTexture _clipTexture)
            {
                // The callback can arrive after Dispose, and in that case the texture is released
                // instead of kept and applied.
                if (!IsDisposed)
                {
                    texRef = _clipTexture;
                    SetTexture(_clipTexture.Texture);
                }
                else if (_clipTexture != null)
                {
                    _clipTexture.Dispose();
                }
            });

        }
        /// <summary>
        /// The base resources are released first and then the held clip; a clip that arrives later
        /// is disposed by the callback instead.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if(texRef != null){
                texRef.Dispose();
                texRef = null;
            }
        }
    }
}
