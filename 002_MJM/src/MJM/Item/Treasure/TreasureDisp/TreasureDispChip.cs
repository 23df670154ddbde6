/*
 * Shows the chip treasure as a plain looping AE player built from the CHIP composition, with no
 * touch state machine, name, price tag or equip badge. It implements ITreasureDisp directly and is
 * ready as soon as it is built. Visibility, priority, GameObject and transform are all read from
 * and written to that player.
 */
using AE;
using DraveBex;
using FileSets = DraveBex.FileSets;
using AEWidget;
using AEU = DraveBex;


namespace MJM.Item.Treasure.TreasureDisp
{
		internal class TreasureDispChip : ITreasureDisp
		{
			/// <summary>
			/// The player is created from the given file set, set to loop, and given the priority.
			/// </summary>
			public TreasureDispChip( TreasureMJChip chipData , int priority , AEAuthFileSet aeFileSet , AEAuthScreenManager aeManager)
				{
					this.OnWaitEnded	= new EventHandlerObject();
					OnPushAnimEnded		= new EventHandlerObject();
					OnPush				= new EventHandlerObject();
					name = FileSets.TREASURE.TREASURE_DISP.CompList.CHIP;
	
					aePlayer = DraveBex.AEItemCreator.CreateAEPlayar(name, aeFileSet, aeManager) ;
					aePlayer.wrapMode = AEU.WrapMode.Loop;
					aePlayer.priority = priority;

					IsReady = true;
					EquipState = EquipStates.NONE;
					IsDefaultItem = false;
				}	


	
			/// <summary>
			/// Uses the TREASURE_DISP file set.
			/// </summary>
			public TreasureDispChip( TreasureMJChip chipData , int priority , AEAuthScreenManager aeManager): this( chipData , priority , DraveBex.FileSets.TREASURE.TREASURE_DISP.FileSet , aeManager )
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
	
			public UnityEngine.GameObject gameObject { get { return aePlayer.gameObject; } }
			public UnityEngine.Transform transform { get { return aePlayer.transform; } }
			public AEU.SpriteBase aeItem => aePlayer;

			public bool IsReady { get; private set; }
			public bool IsLoading => IsReady == false;
			public bool IsTouchable { get; set; }
	
			public bool IsDefaultItem { get; private set; }
			public EquipStates EquipState { get; set; }
	
			public EventHandlerObject	OnWaitEnded		{ get; private set; }
			public EventHandlerObject	OnPush			{ get; private set; }
			public EventHandlerObject	OnPushAnimEnded	{ get; private set; }
	
			/// <summary>
			/// Accepts a name from the interface without changing the display.
			/// </summary>
			public void SetItemName( string name ){}	// dummy


			public bool IsDisposed { get; private set; } 

			/// <summary>
			/// Disposes the player only once; later calls do nothing.
			/// </summary>
			public void Dispose()
				{
					if( IsDisposed == false )
						{
							aePlayer.Dispose();
							IsDisposed = true;
						}
				}
	
			DraveBex.AEPlayer aePlayer ;

	
			/// <summary>
			/// Accepts a price from the interface without changing the display.
			/// </summary>
			public void SetPriceInMedal( PriceTagState priceTagState , MedalKind medalKind , int count ){}	// dummy
		}

	}
