/*
 * Displays a bingo card treasure on the shared base display, choosing one of the BINGO
 * compositions by card rarity and filling in the base game count and the game mode. IsReady
 * becomes true only after an image is set through SetTexture or SetClipRenderTexture, and the
 * GenTex subclass supplies that image.
 */
using AE;
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using UnityEngine;
using MJM.CardItem;
using MJM.Item.Treasure.TreasureDisp.Impl;


namespace MJM.Item.Treasure.TreasureDisp
	{
		internal class TreasureDispBingoCard 	:	TreasureDispBase , ITreasureDisp 
		{
			/// <summary>
			/// The price is written in chip units, but the tag is then hidden.
			/// </summary>
			public TreasureDispBingoCard( MJM.CardItem.CardItemBingo cardItemHeader , int priority , AEAuthScreenManager aeManager ) : base ( cardItemHeader.ShortName , rarityToCompName( cardItemHeader.Rarity )  , priority , aeManager )
				{
					ItemRarity = cardItemHeader.Rarity ;
					SetPriceInChip( cardItemHeader.TradeinPrice );
					SetPriceVisible( false );

					SetBaseGameCount( cardItemHeader.BaseGameNum.ToString() );
					SetTargetMode( cardItemHeader.Mode );
				}

			/// <summary>
			/// Stays false until an image arrives through either texture setter.
			/// </summary>
			public override bool IsReady => isReady;
			public bool IsLoading => isReady == false ;

			public override void Dispose()
				{
					base.Dispose();
				}


			public override void SetTexture( Texture value )
				{
					base.SetTexture( value );
					isReady = true;

				}

			public override void SetClipRenderTexture( IClipTexture value )
				{
					base.SetClipRenderTexture( value );
					isReady = true;

				}


			/// <summary>
			/// Finds and caches BASEGAME__TEXT through the inherited lookup. The count arrives as
			/// ready-made text.
			/// </summary>
			public void SetBaseGameCount( string restCount )
				{
					if( restFootage	== null )
						{
							restFootage	= FindTextLayer( "BASEGAME__TEXT" );	
							if( restFootage == null ) { return; }

						}

					restFootage.Text = restCount;
				}
		
			/// <summary>
			/// Tonpu and Sanma show their child of MODE and the layer itself; any other mode hides
			/// MODE.
			/// </summary>
			public void SetTargetMode( TargetMode targetMode )
				{
					if( modeLayer == null )
						{
							modeLayer	= FindLayerByName( "MODE" );
							if( modeLayer == null ) { return; }
						}

					switch( targetMode )
						{
							case TargetMode.OfficialTonpu	: visibleSwitch( modeLayer, "TONPU" , true ) ; modeLayer.videoActive = true; break;
							case TargetMode.OfficialSanma 	: visibleSwitch( modeLayer, "SANMA" , true ) ; modeLayer.videoActive = true; break;
							default							: modeLayer.videoActive = false; break;
						}
				}


			/// <summary>
			/// Static because it runs as an argument to the base constructor, before the instance
			/// exists. Unlisted rarities, Unknown included, use BINGO_UNKNOWN.
			/// </summary>
			static string	rarityToCompName( Item.ItemRarity	itemRarity )
				{
					switch( itemRarity )
						{
							case Item.ItemRarity.Common		: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.BINGO_COMMON;
							case Item.ItemRarity.Uncommon	: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.BINGO_UNCOMMON;
							case Item.ItemRarity.Rare		: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.BINGO_RARE;
							case Item.ItemRarity.SuperRare	: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.BINGO_SUPERRARE;
							default							: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.BINGO_UNKNOWN;
						}
				}






			private	FontFootage		restFootage;

			ILayer			modeLayer;




			private	bool			isReady;

		}




	}
