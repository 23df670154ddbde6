/*
 * Builds the treasure display for a special voice item. It picks a composition by rarity from the
 * TREASURE_DISP file set, attaches it to a new paused AE player, and fills named layers inside it:
 * NAME__TEXT, VOICE_TYPE__POS, INFO__TEXT and, when a texture is given, AVATAR__POS. Each setter
 * looks up its layer on first use and caches the wrapper in a field; if the layer is missing, the
 * setter returns quietly. If the file set is not loaded, the constructor returns early, leaving
 * comp and aePlayer null and IsReady false. Dispose drops the cached layers, then the composition,
 * then the player.
 */
using UnityEngine;

using AEU = DraveBex;
using MJM.Item;


namespace MJM.Item.Treasure.TreasureProperty
{
	internal class PropertyVoice : ITreasureProperty
	{
		public enum EquipState
		{
			NONE	= 0,
			CURRENT	= 1,
			DISABLE	= 2,
		}

		/// <summary>
		/// The composition that every setter searches for its layers. It is disposed in Dispose
		/// before the player.
		/// </summary>
		private AE.IComposition							comp;
		private AE.ILayer								voiceItemIconTypeLayer;
		private AEU.AEPlayer							aePlayer;

		private AEWidget.Footage.TextureFootage			avatarFootage;

		private AEWidget.Footage.FontFootage			nameFootage;

		private	AEWidget.Footage.FontFootage			infoFootage;

		private bool					isDisposed;

		private bool	isReady;

		/// <summary>
		/// Resolves the screen manager from an AEScreens value and delegates to the other
		/// constructor.
		/// </summary>
		public PropertyVoice( ItemHeader itemHeader, int priority, DraveBex.AEScreens screen )
			: this( itemHeader, priority, DraveBex.AEFunctions.GetAEManager( screen ) )
		{
		}
		public PropertyVoice( ItemHeader itemHeader, int priority, AEAuthScreenManager screen )
		{
			// When the file set is absent, nothing is created and isReady stays false. Callers can
			// check IsReady before using members that go through aePlayer.
			if ( !DraveBex.FileSets.TREASURE.TREASURE_DISP.IsLoaded )
			{
				return;
			}

			comp	= DraveBex.FileSets.TREASURE.TREASURE_DISP.FileSet.NewComposition( RarityToCompName( itemHeader.Rarity ) );
			aePlayer = DraveBex.AEItemCreator.CreateAEItem<DraveBex.AEPlayer>( itemHeader.NameJP, screen );
			aePlayer.priority		= priority;
			aePlayer.composition	= comp;
			aePlayer.playState		= AEU.PlayState.Paused;
			// Anchors the player at the centre of its content. For example, a 400×200 content size
			// gives an anchor of (200, 100).
			aePlayer.anchorPoint	= new Vector3( aePlayer.contentSize.x * 0.5f, aePlayer.contentSize.y * 0.5f );

			SetItemName( itemHeader.NameJP );
			SetVoiceItemIconType( itemHeader.VoiceItemIconType );
			// Passing null hides the info text layer until SetInfo is called with real text.
			SetInfo( null );

			isReady = true;
		}

		public string name
		{
			get
			{
				return aePlayer.name;
			}
			set
			{
				aePlayer.name = value;
			}
		}
		
		public bool Visible
		{
			get
			{
				return aePlayer.videoActive;
			}
			set
			{
				aePlayer.videoActive = value;
			}
		}

		public int Priority
		{
			get
			{
				return aePlayer.priority;
			}
			set
			{
				aePlayer.priority = value;
			}
		}

		/// <summary>
		/// リソース(フォント、フィルタ)が取得出来ているか
		/// </summary>
		public virtual bool IsReady
		{
			get
			{
				return isReady;
			}
		}

		public bool IsDisposed
		{
			get
			{
				return isDisposed;
			}
		}

		public GameObject gameObject
		{
			get
			{
				return aePlayer.gameObject;
			}
		}

		public Transform transform
		{
			get
			{
				return aePlayer.transform;
			}
		}

		public AEU.SpriteBase aeItem
		{
			get
			{
				return aePlayer;
			}
		}

		/// <summary>
		/// AEプロパティのリソースを破棄
		/// </summary>
		public virtual void Dispose()
		{
			if ( isDisposed )
			{
				return;
			}

			avatarFootage			= null;
			voiceItemIconTypeLayer	= null;
			nameFootage				= null;
			infoFootage				= null;

			if ( comp != null )
			{
				comp.Dispose();
				comp = null;
			}

			if ( aePlayer != null )
			{
				aePlayer.Dispose();
				aePlayer = null;
			}

			isDisposed = true;
		}

		/// <summary>
		/// Any rarity not listed, such as Unknown, keeps the common composition chosen as the
		/// default.
		/// </summary>
		protected virtual string RarityToCompName( ItemRarity itemRarity )
		{
			string compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_SPVOICE_COMMON;

			switch ( itemRarity )
			{
			case ItemRarity.Common:
				compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_SPVOICE_COMMON;
				break;
			case ItemRarity.Uncommon:
				compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_SPVOICE_UNCOMMON;
				break;
			case ItemRarity.Rare:
				compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_SPVOICE_RARE;
				break;
			case ItemRarity.SuperRare:
				compName = DraveBex.FileSets.TREASURE.TREASURE_DISP.CompList.PROPERTY_SPVOICE_SUPERRARE;
				break;
			}

			return compName;
		}


		public void SetTexture( Texture value )
		{
			if ( value == null )
			{
				return;
			}

			if ( avatarFootage == null )
			{
				// Wraps the AVATAR__POS layer once. If that layer is absent, the texture is
				// ignored and nothing else changes.
				avatarFootage = AEWidget.Footage.TextureFootage.Override( comp.FindLayerByName( "AVATAR__POS" ) );

				if ( avatarFootage == null )
				{
					return;
				}
			}

			avatarFootage.UpdateTexture( value, true );

			avatarFootage.Layer.videoActive = true;


			isReady = true;
		}

		/// <summary>
		/// アイテム名を設定
		/// </summary>
		public void SetItemName( string value )
		{
			if ( nameFootage == null )
			{
				nameFootage = AEWidget.Footage.FontFootage.LayerOverride( comp.FindLayerByName( "NAME__TEXT" ) );

				if ( nameFootage == null )
				{
					return;
				}
			}

			if ( string.IsNullOrEmpty( value ) )
			{
				nameFootage.Layer.videoActive = false;
			}
			else
			{
				nameFootage.Text = value;

				// A name wider than NAME_WIDTH_LIMIT (230) is squeezed horizontally; a 460-wide
				// name gets scaleX 0.5. Narrower names reset scaleX to 1 so an earlier shrink does
				// not carry over.
				if ( nameFootage.Width > TreasurePropertyUtil.NAME_WIDTH_LIMIT )
				{
					float scale = TreasurePropertyUtil.NAME_WIDTH_LIMIT / nameFootage.Width;
					nameFootage.Layer.scaleX = scale;
				}
				else
				{
					nameFootage.Layer.scaleX = 1.0f;
				}

				nameFootage.Layer.videoActive = true;
				// The game object is renamed only for a non-empty name.
				gameObject.name = value;
			}
		}

		/// <summary>
		/// スペシャルボイスタイプを設定
		/// </summary>
		public void SetVoiceItemIconType( VoiceItemIconType value )
		{
			if ( voiceItemIconTypeLayer == null )
			{
				voiceItemIconTypeLayer = comp.FindLayerByName( "VOICE_TYPE__POS" );

				if ( voiceItemIconTypeLayer == null )
				{
					return;
				}
			}

			// The icon layer's source composition holds child layers named GIRL, LADY and MAN. The
			// chosen child is shown and the others are hidden. Man and every other value show MAN.
			switch ( value )
			{
			case VoiceItemIconType.Girl:
				visibleSwitch( voiceItemIconTypeLayer, "GIRL", true );
				voiceItemIconTypeLayer.videoActive = true;
				break;

			case VoiceItemIconType.Lady:
				visibleSwitch( voiceItemIconTypeLayer, "LADY", true );
				voiceItemIconTypeLayer.videoActive = true;
				break;

			case VoiceItemIconType.Man:
			default:
				visibleSwitch( voiceItemIconTypeLayer, "MAN", true );
				voiceItemIconTypeLayer.videoActive = true;
				break;
			}
		}

		public void SetInfo( string value )
		{
			if ( infoFootage == null )
			{
				infoFootage = AEWidget.Footage.FontFootage.LayerOverride( comp.FindLayerByName( "INFO__TEXT" ) );

				if ( infoFootage == null )
				{
					return;
				}
			}

			if ( string.IsNullOrEmpty( value ) )
			{
				infoFootage.Layer.videoActive = false;
			}
			else
			{
				infoFootage.Text = value;
				infoFootage.Layer.videoActive = true;
			}
		}

		private void visibleSwitch( AE.ILayer layer, string targetLayer, bool hideOther = false )
		{
			// If the layer's source is not a composition, the cast gives null and the overload
			// below does nothing.
			AE.IComposition comp = layer.sourceItem as AE.IComposition;

			visibleSwitch( comp, targetLayer, hideOther );
		}

		private void visibleSwitch( AE.IComposition comp, string targetLayer, bool hideOther = false )
		{
			if ( comp != null )
			{
				for ( int i = 0; i < comp.layerCount; ++i )
				{
					AE.ILayer layer = comp.GetLayer( i );

					// The match is by exact layer name. When hideOther is false, layers that do
					// not match keep their current visibility.
					if ( layer.name == targetLayer )
					{
						layer.videoActive = true;
					}
					else if ( hideOther )
					{
						layer.videoActive = false;
					}
				}
			}
		}
	}
}
