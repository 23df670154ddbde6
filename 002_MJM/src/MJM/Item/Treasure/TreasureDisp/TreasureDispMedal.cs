/*
 * Holds two medal displays. TreasureDispMedal builds on the shared base display, using a
 * DISP_MEDAL composition per kind and a formatted count. TreasureDispMedalOld is a bare looping
 * player of a MEDAL composition. The old type implements ITreasureDisp itself, is ready at once
 * and ignores name, price and equip changes. Both fall back to the bronze composition for any kind
 * other than gold or silver.
 */
using AE;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEWidget;
using AEWidget.Footage;
using MJM.Item.Treasure.TreasureDisp.Impl;
using AEU = DraveBex;


namespace MJM.Item.Treasure.TreasureDisp
	{
		internal class TreasureDispMedal	: TreasureDispBase
		{
			/// <summary>
			/// The base constructor names the item after the enum value. It is renamed at once with
			/// the display name from TreasureUtil, which also renames the GameObject.
			/// </summary>
			public TreasureDispMedal( MedalKind medalKind , int count , int priority , AEAuthScreenManager aeManager)	: base( medalKind.ToString() , (string)getCompData(medalKind) , priority , aeManager )
				{
					SetItemName( TreasureUtil.GetMedalName(medalKind) );
					SetMedalCount( count );
				}


			/// <summary>
			/// COUNT__TEXT is found through aePlayer and cached. The count uses N0 grouping
			/// followed by "枚"; for example, 12345 becomes "12,345枚" under a culture with comma
			/// separators.
			/// </summary>
			public void SetMedalCount( int count )
				{
					if( countFootage == null )
						{
							countFootage = aePlayer.FindTextLayer( "COUNT__TEXT" );	
							if( countFootage == null ) { return; }
						}

					countFootage.Text = string.Format( "{0:N0}" , count) +	"枚" ;
				}


			/// <summary>
			/// Returns CompData, which is cast to string for the base constructor. The default
			/// branch covers bronze and any other kind.
			/// </summary>
			private static DraveBex.FileManage.CompData getCompData( MedalKind medalKind )
				{
					switch( medalKind )
						{
							case MedalKind.Gold		: return FileSets.TREASURE.TREASURE_DISP.CompList.DISP_MEDAL_GOLD;
							case MedalKind.Silver	: return FileSets.TREASURE.TREASURE_DISP.CompList.DISP_MEDAL_SILVER;
							default					: return FileSets.TREASURE.TREASURE_DISP.CompList.DISP_MEDAL_BRONZE;
						}
				}


			FontFootage		countFootage;
		}



		internal class TreasureDispMedalOld : ITreasureDisp
		{
			/// <summary>
			/// Creates the player from the given file set, using the composition chosen by medal
			/// kind, then sets it to loop and gives it the priority.
			/// </summary>
			public TreasureDispMedalOld( TreasureMedal medalData , int priority , AEAuthFileSet aeFileSet, AEAuthScreenManager aeManager)
				{
					this.OnWaitEnded	= new EventHandlerObject();
					OnPushAnimEnded		= new EventHandlerObject();
					OnPush				= new EventHandlerObject();

	
					name = GetCompName( medalData );
					aePlayer = DraveBex.AEItemCreator.CreateAEPlayar(name, aeFileSet, aeManager) ;
					aePlayer.priority = priority;
					aePlayer.wrapMode = AEU.WrapMode.Loop;

					IsReady = true;
					EquipState = EquipStates.NONE;
					IsDefaultItem = false;
				}	
		
	
			/// <summary>
			/// Uses the TREASURE_DISP file set.
			/// </summary>
			public TreasureDispMedalOld( TreasureMedal medalData , int priority , AEAuthScreenManager aeManager): this( medalData , priority , DraveBex.FileSets.TREASURE.TREASURE_DISP.FileSet , aeManager )
				{
				}
	
	
			public string name { get; set; }
			public bool Visible
				{
					get { return aePlayer.videoActive; }
					set { aePlayer.videoActive = value; }
				}
	
			public int Priority
				{
					get { return aePlayer.priority; }
					set { aePlayer.priority = value;    }
				}
	
			public UnityEngine.GameObject gameObject	{ get { return aePlayer.gameObject; } }
			public UnityEngine.Transform transform		{ get { return aePlayer.transform; } }
			public AEU.SpriteBase aeItem					{ get { return aePlayer; } }

			public bool IsReady { get; private set; }
			public bool IsLoading => IsReady == false;
	
			public bool IsTouchable { get; set; }
			public bool IsDefaultItem { get; private set; }
			public EquipStates EquipState { get; set; }

	
			public EventHandlerObject	OnWaitEnded		{ get; private set; }
			public EventHandlerObject	OnPush			{ get; private set; }
			public EventHandlerObject	OnPushAnimEnded	{ get; private set; }

			public void SetItemName( string name ){}	
			public bool IsDisposed { get; private set; } 

			/// <summary>
			/// Disposes the player only once.
			/// </summary>
			public void Dispose()
				{
					if( IsDisposed == false )
						{
							aePlayer.Dispose();
							IsDisposed = true;
						}
				}
	
	
			/// <summary>
			/// Does nothing; the EquipState setter only stores the value.
			/// </summary>
			public void SetEquipState( EquipStates state )
				{
				}

	
			/// <summary>
			/// Gold and silver have their own compositions, and every other kind gets MEDAL_BRONZ.
			/// </summary>
			static string GetCompName( TreasureMedal medalData )
				{
					switch( medalData.Kind )
						{
							case MedalKind.Gold		: return FileSets.TREASURE.TREASURE_DISP.CompList.MEDAL_GOLD;
							case MedalKind.Silver	: return FileSets.TREASURE.TREASURE_DISP.CompList.MEDAL_SILVER;
							default					: return FileSets.TREASURE.TREASURE_DISP.CompList.MEDAL_BRONZ;
						}
				}
	
			DraveBex.AEPlayer aePlayer ;

			public void SetPriceInMedal( PriceTagState priceTagState , MedalKind medalKind , int count ){}

		}
}
