/*
 * A bingo card display that requests its own card image from LocalItemDB and holds the returned
 * clip texture until it is disposed.
 */
using AE;
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using UnityEngine;
using MJM.Item.Treasure.TreasureDisp;
using MJM.CardItem;

namespace MJM.Item.Treasure.TreasureDisp
	{
		internal class TreasureDispBingoCardGenTex	: TreasureDispBingoCard
		{
			public TreasureDispBingoCardGenTex( MJM.CardItem.CardItemBingo cardItemHeader, int priority, AEAuthScreenManager aeManager) : base ( cardItemHeader , priority, aeManager )
				{
					LocalItemDB.RequestCardItemImage( cardItemHeader , ( MJM.CardItem.CardItemHeader _header , AEWidget.IClipTexture _clipTexture) =>
					{
						// Whenever the callback runs after Dispose, the texture is released at
						// once instead of being applied.
						if( IsDisposed )
							{
								_clipTexture.Dispose();
							}
						else
							{
								texRef	= _clipTexture;
								// Calls the bingo card override, so IsReady becomes true as well.
								base.SetClipRenderTexture( _clipTexture );
							}
					});
				}


			/// <summary>
			/// The held clip texture is released after the base teardown.
			/// </summary>
			public override void Dispose()
				{
					base.Dispose();

					if( texRef != null )
						{
							texRef.Dispose();
							texRef = null;
						}
				}
		 	

			IClipTexture		texRef;
		}
	}
