/*
 * Three-way sort button that cycles through Available, Rarity and Name, then back to Available,
 * built from three compositions of the menu item file set. Each option is an IN state played once,
 * followed by a repeating LOOP. A tap in a LOOP sets the shared
 * TouchManager.IsIgnoreTouchesByButton flag and starts the next option's IN. Its PlayEnd enters
 * the LOOP, raises that option's event and clears the flag. This button has no newest option, and
 * its start state is the Available LOOP.
 */
using UnityEngine;
using AE;
using AEU = DraveBex;
using TouchWrapper;
using AEWidget.State;
using MJM.Network;

namespace AEWidget
{
	public class MedalExchangeSortButton : TouchableBase 
	{
		/// <summary>
		/// The three compositions are loaded from this set; Dispose disposes them but only clears
		/// this reference.
		/// </summary>
		AEAuthFileSet aeFileSet = null;
		AE.IComposition compByAvailable = null;
		AE.IComposition compByRarity = null;
		AE.IComposition compByName = null;
		
		public MedalExchangeSortButton(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User ) 
			: this(name, DraveBex.AEFunctions.GetAEManager(aeScreen))
		{}
		
		/// <summary>
		/// Raised only from PlayEnd handlers, so a listener sees the new order once the switch
		/// animation is done. OnByAvailable is not raised for the initial state.
		/// </summary>
		public EventHandlerObject OnByAvailable = new EventHandlerObject();
		public EventHandlerObject OnByRarity = new EventHandlerObject();
		public EventHandlerObject OnByName = new EventHandlerObject();
		
		public MedalExchangeSortButton(string name, AEAuthScreenManager aeManager) : base(name, 0, aeManager)
		{
			// AEファイルを読み込む.
			aeFileSet = DraveBex.FileSets.MENU.ITEM.FileSet;
			compByAvailable	= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_AVAILABLE );
			compByRarity	= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_RARITY );
			compByName		= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NAME );
			
			
			/* 装備可能順ボタン =============================== */
			MarkerAuthState stateByAvailable_In = new MarkerAuthState(aePlayer, compByAvailable,
			                                                   "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByAvailable_Loop = new MarkerAuthState(aePlayer, compByAvailable,
			                                                     "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			
			// WrapMode.Once lets the IN end so that PlayEnd can fire; the LOOP state uses
			// WrapMode.Loop and is left only by a tap.
			AddTransition(stateByAvailable_In, Command.PlayEnd, stateByAvailable_Loop, 
			              obj =>
				{
				OnByAvailable.Exec(this);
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
			
			/* 名前順ボタン =============================== */
			MarkerAuthState stateByName_In = new MarkerAuthState(aePlayer, compByName,
			                                                   "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByName_Loop = new MarkerAuthState(aePlayer, compByName,
			                                                     "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			
			AddTransition(stateByName_In, Command.PlayEnd, stateByName_Loop, 
			              obj =>
				{
				OnByName.Exec(this);
				TouchManager.IsIgnoreTouchesByButton = false;
				});
			
			// The flag set on tap stays on through the whole Rarity IN and is cleared in its
			// PlayEnd handler.
			AddTransition(stateByAvailable_Loop, Command.MouseOnDown, stateByRarity_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});
			
			AddTransition(stateByRarity_Loop, Command.MouseOnDown, stateByName_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});
			// Name wraps back to Available, so three taps return to the starting order.
			AddTransition(stateByName_Loop, Command.MouseOnDown, stateByAvailable_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});
			
			SetState(stateByAvailable_Loop);
		}

		public override void Dispose()
		{
			// Base teardown runs first; the compositions used by the states are disposed
			// afterwards.
			base.Dispose();
			
			if ( compByAvailable != null )
			{
				compByAvailable.Dispose();
				compByAvailable = null;
			}
			if ( compByRarity != null )
			{
				compByRarity.Dispose();
				compByRarity = null;
			}
			if ( compByName != null )
			{
				compByName.Dispose();
				compByName = null;
			}
			
			if (aeFileSet != null)
			{
				aeFileSet = null;
			}
			// Cleared here because an IN interrupted by disposal never reaches the PlayEnd handler
			// that would clear the flag.
			TouchManager.IsIgnoreTouchesByButton = false;
		}
		
		~MedalExchangeSortButton()
		{
			TouchManager.IsIgnoreTouchesByButton = false;
		}
	}

}
