/*
 * Shows one treasure item as an animated, pushable button built from a composition in the
 * TREASURE_DISP file set. The constructor creates the composition and wires a small state machine
 * driven by composition markers. It then puts the name, price tag and equip badge into a neutral
 * state. The display starts on the LOOP marker and may drop into WAIT when that loop plays out. It
 * becomes pushable only after an OnDataChange command, which ToggleMask sends when an image is
 * set. Each setter finds its layer on first use and caches it, and a missing layer makes that
 * setter return without effect.
 */
using AE;
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using UnityEngine;
using AEU = DraveBex;


namespace MJM.Item.Treasure.TreasureDisp.Impl
	{
		internal abstract class TreasureDispBase : TouchableBase , ITreasureDisp
		{
			/// <summary>
			/// compName selects the composition to create, and priority is also written onto aeItem
			/// once the base is set up.
			/// </summary>
			public TreasureDispBase( string itemName , string compName , int priority , AEAuthScreenManager aeManager ) : base( itemName , priority , aeManager )
				{
					// If the file set is not loaded, the constructor logs and returns here, so
					// comp, the three event objects and the state machine are never set up.
					if( DraveBex.FileSets.TREASURE.TREASURE_DISP.IsLoaded != true )
						{
							Debug.LogError ( "fileset is not ready" );
							return;
						}


					// A missing composition throws, unlike the unloaded file set above, which only
					// logs.
					comp = DraveBex.FileSets.TREASURE.TREASURE_DISP.FileSet.NewComposition ( compName );
					if( comp == null ) {
						throw new AEDebug.AEAssertException( compName + ":composition not found." );
					}


					aeItem.priority = priority;

					// The event objects must exist before the transitions below, because their
					// callbacks call Exec on them.
					OnWaitEnded			= new EventHandlerObject();					this.OnPushAnimEnded = new EventHandlerObject();					OnPush				= new EventHandlerObject();


					//アニメーションステート定義
					var waitAnim		= new AEWidget.State.MarkerAuthState( base.aePlayer , comp , WaitMarkerName , true , true , AEU.WrapMode.Loop , AEU.PlayState.Playing , 1f );
					// loopAnim and btnLoopAnim play the same LOOP marker but are separate states:
					// only btnLoopAnim has a touch transition, so MouseOnDown starts the push
					// animation only after the display has moved to btnLoopAnim.
					var loopAnim		= new AEWidget.State.MarkerAuthState( base.aePlayer , comp , LoopMarkerName , true , true , AEU.WrapMode.Loop , AEU.PlayState.Playing , 1f );
					var btnLoopAnim		= new AEWidget.State.MarkerAuthState( base.aePlayer , comp , LoopMarkerName , true , true , AEU.WrapMode.Loop , AEU.PlayState.Playing , 1f );
					// PUSH plays once so that PlayEnd fires and leads back to the button loop.
					var pushAnim 		= new AEWidget.State.MarkerAuthState( base.aePlayer , comp , PushMarkerName , true , true , AEU.WrapMode.Once , AEU.PlayState.Playing , 1f );

					//アニメーションのステート遷移
					base.AddTransition( loopAnim	,	AEWidget.Command.OnDataChange , btnLoopAnim , sender => OnWaitEnded.Exec( this ));
					// When a LOOP cycle finishes before any data has arrived, the display switches
					// to the WAIT marker.
					base.AddTransition( loopAnim	,	AEWidget.Command.PlayLooped , waitAnim );

					// Data arriving during WAIT leads to the same button state and the same
					// OnWaitEnded notification as data arriving during LOOP.
					base.AddTransition( waitAnim 	,	AEWidget.Command.OnDataChange , btnLoopAnim , sender => OnWaitEnded.Exec( this ));

					// A touch sets the global IsIgnoreTouchesByButton flag before raising OnPush,
					// so the flag is already set while OnPush listeners run; the flag is cleared
					// when PUSH ends.
					base.AddTransition( btnLoopAnim	,	AEWidget.Command.MouseOnDown , pushAnim , sender =>
																						{
																							TouchWrapper.TouchManager.IsIgnoreTouchesByButton = true;
																							OnPush.Exec(this);
																						}
																				  );


					// OnPushAnimEnded listeners run while touches are still blocked; the flag is
					// cleared only after they return.
					base.AddTransition( pushAnim 	,	AEWidget.Command.PlayEnd , btnLoopAnim , sender =>
																						{
																							OnPushAnimEnded.Exec(this);
																							TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
																						}
																				  );


					//ステート初期化
					base.SetState( loopAnim );



					// TouchableBase 初期化
					aeItem.anchorPoint	= new Vector3( aeItem.contentSize.x * 0.5f , aeItem.contentSize.y * 0.5f );
					// Hides WAIT_COUNTER whenever OnWaitEnded fires, that is, when the display
					// first becomes a button.
					OnWaitEnded.AddEventListener	( (object obj ) => 	ToggleWaitCounter ( false ) );

					touchArea.IsAutoExpandArea		= false;
				
					// Default look: item name shown, price tag hidden, Unknown rarity, not a
					// default item and no equip badge. Subclass constructors overwrite these
					// afterwards.
					SetItemName(itemName);
					SetPriceVisible( false );
					ItemRarity = Item.ItemRarity.Unknown;
					IsDefaultItem = false;
					SetEquipState(EquipStates.NONE);
				}



			/// <summary>
			/// Always true here. Card subclasses override it to report whether their image has
			/// arrived.
			/// </summary>
			public virtual bool IsReady => true;
			public Item.ItemRarity ItemRarity { get; protected set; }
			/// <summary>
			/// The setter goes through SetEquipState, so the badge layer follows the stored value.
			/// </summary>
			public EquipStates EquipState
				{
					get	{ return _equipState; }
					set	{ SetEquipState( value ); }
				}
			public bool IsDefaultItem { get; protected set; }
		
			/// <summary>
			/// Subclasses may override these marker names, but they are read during the base
			/// constructor, so an override must not depend on values set in a subclass constructor.
			/// </summary>
			protected virtual string WaitMarkerName 	=> "WAIT";
			protected virtual string LoopMarkerName 	=> "LOOP";
			protected virtual string PushMarkerName 	=> "PUSH";
			public EventHandlerObject OnWaitEnded			{ get; private set; }
			public EventHandlerObject OnPush			{ get; private set; }
			public EventHandlerObject OnPushAnimEnded	{ get; private set; }

			/// <summary>
			/// Also clears the global touch-block flag, so a display disposed in the middle of its
			/// PUSH animation does not leave other buttons blocked.
			/// </summary>
			public override void Dispose()
				{
					base.Dispose();

					avatarFootage	= null;
					nameFootage		= null;
					priceFootage	= null;
					equipStateLayer	= null;

					if( comp != null )
						{
							comp.Dispose();
							comp = null;
						}

					// ボタンの無効化通知を解除
					TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
				}


			/// <summary>
			/// The finalizer resets the same global flag again when the object is collected,
			/// whether or not Dispose ran.
			/// </summary>
			~TreasureDispBase()
				{
					TouchWrapper.TouchManager.IsIgnoreTouchesByButton = false;
				}
		

			/// <summary>
			/// Shows or hides the WAIT_COUNTER layer. A composition without that layer is left
			/// unchanged.
			/// </summary>
			public void ToggleWaitCounter( bool inVisible )
				{
					var layer = comp.FindLayerByName( "WAIT_COUNTER" );

					if( layer != null )
						{
							layer.videoActive = inVisible;
						}
				}


			/// <summary>
			/// Besides showing or hiding BG_MASK__POS, this sends OnDataChange, which moves a
			/// display still in LOOP or WAIT into the pushable button state.
			/// </summary>
			public void ToggleMask( bool inVisible ) 
				{
					var layer 				= comp.FindLayerByName( "BG_MASK__POS" );
					if( layer != null ) layer.videoActive = inVisible;
					stateMachine.Transition( Command.OnDataChange );
				}


			/// <summary>
			/// On the first call, ITEM__POS is overridden with a texture footage and cached. The
			/// image is then shown, the mask hidden, and, through ToggleMask, the state machine
			/// told that data has arrived.
			/// </summary>
			public virtual void SetTexture( Texture value )
				{
					if( avatarFootage == null )
						{
							avatarFootage	= TextureFootage.Override( comp.FindLayerByName ( "ITEM__POS" ) );
							if( avatarFootage == null ) return;
						}

					avatarFootage.UpdateTexture( value );	// 画像をアップデート
					avatarFootage.Layer.videoActive = true;
					ToggleMask( false );
				}


			/// <summary>
			/// Same steps as SetTexture but for a clip texture; both methods share the cached
			/// avatarFootage.
			/// </summary>
			public virtual void SetClipRenderTexture( IClipTexture value )
				{
					if( avatarFootage == null )
						{
							avatarFootage	= TextureFootage.Override( comp.FindLayerByName ( "ITEM__POS" ) );
							if( avatarFootage == null ) return;
						}

					avatarFootage.UpdateTexture( value );	// 画像をアップデート
					avatarFootage.Layer.videoActive = true;
					ToggleMask( false );
				}

			#region	name radnered
			/// <summary>
			/// The GameObject is renamed even when NAME__TEXT is missing and no text is set.
			/// </summary>
			public void	SetItemName( string value )
				{
					gameObject.name = value;
					// AEレイヤー初期化
					if( nameFootage == null ) 
						{
							nameFootage = FontFootage.LayerOverride( comp.FindLayerByName( "NAME__TEXT" ) );
							if( nameFootage == null ) return;
						}

					var	cutText		= FormatText( value );

					// なんか表示
					nameFootage.Text	= cutText;

					// Text wider than NAME_WIDTH_LIMIT is squeezed horizontally by limit divided
					// by width; for example, a width of 150 gives 120/150. Narrower text is reset
					// to scale 1, so a short name set after a long one is not left squeezed.
					if( nameFootage.Width > NAME_WIDTH_LIMIT )
						{
							var	rateX			= NAME_WIDTH_LIMIT / nameFootage.Width;
							nameFootage.Layer.scaleX = rateX;
						}
					else
						{
							nameFootage.Layer.scaleX = 1f;
						}
				}


			/// <summary>
			/// A name of NAME_CUT_COUNT (13) or more characters keeps its first 12 characters and
			/// gets "…" plus a line break from AppendLine. For example, a 15-character name loses
			/// 15 - 13 + 1 = 3 characters starting at index 12. Shorter names come back unchanged.
			/// </summary>
			protected string FormatText( string text )
				{
					var	buf		= new System.Text.StringBuilder( text );
					if( text.Length >= NAME_CUT_COUNT )
						{
							buf.Remove( 12 , text.Length - NAME_CUT_COUNT + 1 );
							buf.AppendLine( "…" );
						}

					return	buf.ToString();
				}


			private		const	int					NAME_CUT_COUNT		=	13;
			protected	const	int					NAME_WIDTH_LIMIT	=	120;
			private		FontFootage		nameFootage;

			#endregion
			
			TextureFootage					avatarFootage;

			/// <summary>
			/// Holds the last state passed to SetPriceTagState; only the medal-price overload that
			/// takes an explicit state updates it.
			/// </summary>
			public PriceTagState PriceTagState			{ get; private set; }
			
			


			#region price


			/// <summary>
			/// Finds and caches PRICE_TAG on first use. If the layer is missing, the call does
			/// nothing.
			/// </summary>
			public void SetPriceVisible( bool visible )
				{
					if( priceTagLayer	== null )
						{
							priceTagLayer 	= comp.FindLayerByName( "PRICE_TAG" ); 
							if( priceTagLayer == null ) { return; }
						}

					priceTagLayer.videoActive = visible;
				}

			/// <summary>
			/// Writes the price and the currency text "G"; the tag's visibility and colours are
			/// left as they were.
			/// </summary>
			public void SetPriceInChip(int chipPrice)
				{

					SetPriceText( chipPrice.ToString() );
					setCurrencyText( "G" );
				}


			/// <summary>
			/// The tag state is applied first, so visibility and colours are set before the count
			/// and the medal icon.
			/// </summary>
			public void SetPriceInMedal(PriceTagState priceTagState , MedalKind medalKind , int count)
				{
					SetPriceTagState( priceTagState );
					SetPriceText( count.ToString() );
					setCurrencyIcon( medalKind );
				}


			/// <summary>
			/// Uses the first of gold, silver and bronze with a positive amount; for example, gold
			/// 0 and silver 5 shows "5" with the SILVER icon. With no positive amount the text is
			/// "0" and the kind stays Unknown, which setCurrencyIcon shows as BRONZE. Tag state and
			/// visibility are not touched.
			/// </summary>
			public void SetPriceInMedal(MedalExchangeShopPrice medalPrice )
				{
					MedalKind		kind = MedalKind.Unknown;
					int				count = 0;
					if( medalPrice[MedalKind.Gold] > 0 )	{	kind = MedalKind.Gold;	count = medalPrice[MedalKind.Gold];		}
					else if( medalPrice[MedalKind.Silver] > 0 )	{	kind = MedalKind.Silver;count = medalPrice[MedalKind.Silver];	}
					else if( medalPrice[MedalKind.Bronze] > 0 )	{	kind = MedalKind.Bronze;count = medalPrice[MedalKind.Bronze];	}
					else																{	                                            }

					SetPriceText( count.ToString() );
					setCurrencyIcon( kind );
				}

								
			#region	private


			/// <summary>
			/// The PRICE__TEXT footage is shared with SetPriceTextColor; whichever method runs
			/// first creates it.
			/// </summary>
			private void SetPriceText( string text )
				{
					if( priceFootage	== null )
						{
							priceFootage	= FontFootage.LayerOverride( comp.FindLayerByName ( "PRICE__TEXT" ) );	
							if( priceFootage == null ) { return; }
						}

					priceFootage.Text	= text;
				}
	

			private void SetPriceTextColor( Color color )
				{
					if( priceFootage	== null )
						{
							priceFootage	= FontFootage.LayerOverride( comp.FindLayerByName ( "PRICE__TEXT" ) );	
							if( priceFootage == null ) { return; }
						}

					priceFootage.FontColor	= color;
				}


			/// <summary>
			/// The state is stored even when no case matches. INVISIBLE only hides the tag and
			/// keeps the previous colours.
			/// </summary>
			private void SetPriceTagState( PriceTagState priceTagState )
				{
					PriceTagState	= priceTagState;

					switch( priceTagState )
						{
							case PriceTagState.INVISIBLE:
								SetPriceVisible ( false );
								break;
					
							case PriceTagState.NORMAL:
								SetPriceVisible	( true );
								setPriceBase	( priceTagState );
								// Normal price: black digits on the ENABLE base, with dark
								// currency text.
								SetPriceTextColor( Design.ColorDefines.PriceBlack );
								setCurrencyTextColor( colorBlack );
								break;
					
							case PriceTagState.NOTENOUGH:
								SetPriceVisible	( true );
								setPriceBase	( priceTagState );
								// Not enough: red digits on the DISABLE base, with light currency
								// text.
								SetPriceTextColor( Design.ColorDefines.PriceRed );
								setCurrencyTextColor( colorWhite );
								break;
						}	
				}


			/// <summary>
			/// Unlike the other lookups, this one searches through aePlayer rather than comp. The
			/// footage is cached in currencyTextLayer and shared with setCurrencyTextColor.
			/// </summary>
			private void setCurrencyText( string currencyText )
				{
					if( currencyTextLayer == null )
						{
							currencyTextLayer = aePlayer.FindTextLayer( "CURRENCY__TEXT" );
							if( currencyTextLayer == null ) { return; }
						}

					currencyTextLayer.Text = currencyText ;
				}

	
			private void setCurrencyTextColor( Color color )
				{
					if( currencyTextLayer == null )
						{
							currencyTextLayer = aePlayer.FindTextLayer( "CURRENCY__TEXT" );
							if( currencyTextLayer == null ) { return; }
						}

					currencyTextLayer.FontColor = color ;
				}


			/// <summary>
			/// Shows only the GOLD, SILVER or BRONZE child of DATA/PRICE_TAG/CURRENCY, and any
			/// other kind falls back to BRONZE. It then sets the currency text to "枚", replacing a
			/// "G" written by SetPriceInChip.
			/// </summary>
			private void setCurrencyIcon( MedalKind medalKind )
				{
					if( currencyLayer	== null )
						{
							currencyLayer	= AEFunctions.FindLayerByPath( comp , "DATA/PRICE_TAG/CURRENCY" );
							if( currencyLayer == null ) { return; }
						}

					var		str = "BRONZE";
					switch( medalKind )
						{
							case MedalKind.Gold   	: str = "GOLD";         break;
							case MedalKind.Silver 	: str = "SILVER";       break;
							case MedalKind.Bronze 	: str = "BRONZE";       break;
						}

					visibleSwitch( currencyLayer , str , true );
					setCurrencyText( "枚" );
				}


			/// <summary>
			/// Shows the DISABLE child for NOTENOUGH and the ENABLE child otherwise, hiding the
			/// other children of DATA/PRICE_TAG/BASE.
			/// </summary>
			private void setPriceBase( PriceTagState priceTagState )
				{
					if( priceTagBaseLayer	== null )
						{
							priceTagBaseLayer	= AEFunctions.FindLayerByPath( comp , "DATA/PRICE_TAG/BASE" );
							if( priceTagBaseLayer == null ) { return; }
						}

					var		str = "ENABLE";
					switch( priceTagState )
						{
							case PriceTagState.NORMAL  		:   str = "ENABLE";        break;
							case PriceTagState.NOTENOUGH  	:   str = "DISABLE"; 	   break;
						}

					visibleSwitch( priceTagBaseLayer , str , true );
				}


			/// <summary>
			/// Light and dark greys for the currency text; the price digits take their colours from
			/// Design.ColorDefines.
			/// </summary>
			private static	readonly Color		colorWhite				= new Color( 0.8f , 0.8f , 0.8f , 1f );
			private static	readonly Color		colorBlack				= new Color( 0.2f , 0.2f , 0.2f , 1f );

			#endregion



			/// <summary>
			/// The display's composition, created in the constructor, disposed in Dispose and
			/// searched by the layer lookups, including those in subclasses.
			/// </summary>
			protected AE.IComposition				comp;

			AE.ILayer								priceTagLayer;
			FontFootage						priceFootage;

			FontFootage						currencyTextLayer;
			private	const	string					CURRENCYTEXT	=	"枚";
			AE.ILayer								currencyLayer;
			AE.ILayer								priceTagBaseLayer;

			#endregion


			EquipStates								_equipState;
			AE.ILayer								equipStateLayer;

			/// <summary>
			/// The value is stored before the layer lookup, so EquipState reflects it even when
			/// EQUIP_STATE is missing. CURRENT, DISABLE, FITTING and NOT_DOWNLOADED_YET each show
			/// their matching child and the layer; any other value, such as NONE, hides the whole
			/// layer.
			/// </summary>
			public void SetEquipState( EquipStates value )
				{
					_equipState = value;

					if( equipStateLayer	== null )
						{
							equipStateLayer = comp.FindLayerByName ( "EQUIP_STATE" ); 
							if( equipStateLayer == null ) { return; }
						}

					switch( value )
						{
								case EquipStates.CURRENT:
									visibleSwitch( equipStateLayer, "CURRENT" , true ) ;
									equipStateLayer.videoActive	= true;
									break;
					
								case EquipStates.DISABLE:
									visibleSwitch( equipStateLayer, "DISABLE" , true ) ; 
									equipStateLayer.videoActive	= true;
									break;
					
								case EquipStates.FITTING:
									visibleSwitch( equipStateLayer, "FITTING" , true ) ; 
									equipStateLayer.videoActive	= true;
									break;
					
								case EquipStates.NOT_DOWNLOADED_YET:
									visibleSwitch( equipStateLayer, "NOT_DOWNLOADED_YET" , true ) ; 
									equipStateLayer.videoActive	= true;
									break;

								default								: equipStateLayer.videoActive	= false; break;
						}
				}


			/// <summary>
			/// Acts only when the layer's source is a composition. Every child named targetLayer is
			/// shown, and with hideOther every other child is hidden; without it, other children
			/// keep their visibility. The local comp hides the field of the same name.
			/// </summary>
			protected void visibleSwitch( ILayer layer , string targetLayer , bool hideOther = false )
				{ 
					var	comp = layer.sourceItem as AE.IComposition;
					if( comp != null )
						{
							for( int i = 0; i < comp.layerCount; i++ )
								{
									var l = comp.GetLayer( i );
									if( l.name == targetLayer )
										{
											l.videoActive = true; 
										}
									else if( hideOther )
										{
											l.videoActive = false; 
										}
								}
						}
				}

		}

}
