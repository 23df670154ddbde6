/*
 * Displays a challenge card treasure the same way as the bingo card display, using a CHALLENGE
 * composition chosen by rarity and a game-mode badge, but without a base game count. IsReady
 * becomes true once an image is set.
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
		internal class TreasureDispChallengeCard 	:	TreasureDispBase , ITreasureDisp 
		{
			/// <summary>
			/// The price is written in chip units, but the tag is then hidden.
			/// </summary>
			public TreasureDispChallengeCard( MJM.CardItem.CardItemChallenge cardItemHeader , int priority , AEAuthScreenManager aeManager ) : base ( cardItemHeader.ShortName , rarityToCompName( cardItemHeader.Rarity )  , priority , aeManager )
				{
					ItemRarity = cardItemHeader.Rarity ;
					SetPriceInChip( cardItemHeader.TradeinPrice );
					SetPriceVisible( false );

					SetTargetMode( cardItemHeader.Mode );
				}

			/// <summary>
			/// Stays false until SetTexture or SetClipRenderTexture runs.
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
			/// Tonpu or Sanma shows the matching MODE child and the layer; any other mode hides the
			/// layer.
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
			/// Static because it is evaluated for the base constructor call. Any other rarity maps
			/// to CHALLENGE_UNKNOWN.
			/// </summary>
			static string	rarityToCompName( Item.ItemRarity	itemRarity )
				{
					switch( itemRarity )
						{
							case Item.ItemRarity.Common		: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGE_COMMON;
							case Item.ItemRarity.Uncommon	: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGE_UNCOMMON;
							case Item.ItemRarity.Rare		: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGE_RARE;
							case Item.ItemRarity.SuperRare	: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGE_SUPERRARE;
							default							: return DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.CHALLENGE_UNKNOWN;
						}
				}

			ILayer			modeLayer;

			private	bool			isReady;

		}




	}
