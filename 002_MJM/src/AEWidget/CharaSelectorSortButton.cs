/*
 * Two-option sort button that toggles between newest and rarity order. Each option is an IN
 * animation played once, followed by a repeating LOOP from the same composition. A tap in one LOOP
 * sets the shared TouchManager.IsIgnoreTouchesByButton flag and starts the other option's IN.
 * PlayEnd of that IN enters its LOOP, raises OnByNew or OnByRarity and clears the flag. The button
 * begins in the newest LOOP without raising any event, and Dispose or the finalizer clears the
 * flag in case teardown interrupts an IN.
 */
using UnityEngine;
using AE;
using AEU = DraveBex;
using TouchWrapper;
using AEWidget.State;
using MJM.Network;

namespace AEWidget
{
	public class CharaSelectorSortButton : TouchableBase 
	{
		/// <summary>
		/// Both compositions come from this file set; only the compositions are disposed, while
		/// this reference is just cleared.
		/// </summary>
		AEAuthFileSet aeFileSet = null;
		AE.IComposition compByNew = null;
		AE.IComposition compByRarity = null;
		
		public CharaSelectorSortButton(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User ) 
			: this(name, DraveBex.AEFunctions.GetAEManager(aeScreen))
		{}
		
		public EventHandlerObject OnByNew = new EventHandlerObject();
		public EventHandlerObject OnByRarity = new EventHandlerObject();
		
		public CharaSelectorSortButton(string name, AEAuthScreenManager aeManager) : base(name, 0, aeManager)
		{
			// AEファイルを読み込む.
			aeFileSet = DraveBex.FileSets.MENU.ITEM.FileSet;
			compByNew		= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NEW );
			compByRarity	= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_RARITY );

			
			/* 新着順ボタン =============================== */
			MarkerAuthState stateByNew_In = new MarkerAuthState(aePlayer, compByNew,
			                                                   "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByNew_Loop = new MarkerAuthState(aePlayer, compByNew,
			                                                     "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			// The event is raised on PlayEnd rather than on tap, so listeners re-sort only after
			// the switch animation has finished.
			AddTransition(stateByNew_In, Command.PlayEnd, stateByNew_Loop, 
			              obj =>
				{
				OnByNew.Exec(this);
				TouchManager.IsIgnoreTouchesByButton = false;
				});
			
			/* レアリティ順ボタン =============================== */
			MarkerAuthState stateByRarity_In = new MarkerAuthState(aePlayer, compByRarity,
			                                                   "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByRarity_Loop = new MarkerAuthState(aePlayer, compByRarity,
			                                                     "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			
			AddTransition(stateByRarity_In, Command.PlayEnd, stateByRarity_Loop, 
			              obj =>
				{
				OnByRarity.Exec(this);
				TouchManager.IsIgnoreTouchesByButton = false;
				});
			
			// Setting the flag here and clearing it in the PlayEnd handler brackets the whole IN
			// animation of the target option.
			AddTransition(stateByNew_Loop, Command.MouseOnDown, stateByRarity_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});
			AddTransition(stateByRarity_Loop, Command.MouseOnDown, stateByNew_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});

			
			// Entering the LOOP directly plays no IN, so OnByNew is not raised for the starting
			// order.
			SetState(stateByNew_Loop);
		}

		public override void Dispose()
		{
			base.Dispose();
			
			if ( compByNew != null )
			{
				compByNew.Dispose();
				compByNew = null;
			}
			if ( compByRarity != null )
			{
				compByRarity.Dispose();
				compByRarity = null;
			}
			
			if (aeFileSet != null)
			{
				aeFileSet = null;
			}
			// Needed because an IN interrupted by disposal never reaches the PlayEnd handler that
			// would clear the shared flag.
			TouchManager.IsIgnoreTouchesByButton = false;
		}
		
		~CharaSelectorSortButton()
		{
			TouchManager.IsIgnoreTouchesByButton = false;
		}
	}

}
