/*
 * Four-way sort button that cycles through New, Available, Rarity and Name, then back to New, with
 * one animation composition per option loaded from the shared menu item file set. Each option gets
 * an IN state played once and a LOOP state repeated. A tap in a LOOP sets
 * TouchManager.IsIgnoreTouchesByButton and moves to the next option's IN. PlayEnd of that IN
 * enters the LOOP, raises the option's event and clears the flag. Construction leaves the button
 * in the New LOOP without raising OnByNew. Dispose releases the compositions and, like the
 * finalizer, clears the shared flag.
 */
using UnityEngine;
using AE;
using AEU = DraveBex;
using TouchWrapper;
using AEWidget.State;
using MJM.Network;

namespace AEWidget
{
	public class ItemMenuSortButton : TouchableBase 
	{
		/// <summary>
		/// Only this reference is dropped in Dispose; the four compositions loaded from it are
		/// disposed individually.
		/// </summary>
		AEAuthFileSet aeFileSet = null;
		AE.IComposition compByNew = null;
		AE.IComposition compByAvailable = null;
		AE.IComposition compByRarity = null;
		AE.IComposition compByName = null;
		
		public ItemMenuSortButton(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User ) 
			: this(name, DraveBex.AEFunctions.GetAEManager(aeScreen))
		{}
		
		/// <summary>
		/// Raised with this button as argument once the matching IN animation has finished. For
		/// example, a tap in the New LOOP raises OnByAvailable after the Available IN ends.
		/// </summary>
		public EventHandlerObject OnByNew = new EventHandlerObject();
		public EventHandlerObject OnByAvailable = new EventHandlerObject();
		public EventHandlerObject OnByRarity = new EventHandlerObject();
		public EventHandlerObject OnByName = new EventHandlerObject();
		
		public ItemMenuSortButton(string name, AEAuthScreenManager aeManager) : base(name, 0, aeManager)
		{
			// AEファイルを読み込む.
			aeFileSet = DraveBex.FileSets.MENU.ITEM.FileSet;
			compByNew		= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NEW );
			compByAvailable	= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_AVAILABLE );
			compByRarity	= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_RARITY );
			compByName		= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NAME );
			
			
			/* 新着順ボタン =============================== */
			MarkerAuthState stateByNew_In = new MarkerAuthState(aePlayer, compByNew,
			                                                   "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByNew_Loop = new MarkerAuthState(aePlayer, compByNew,
			                                                     "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			// PlayEnd of the single-play IN is the only place where the option's event fires and
			// the touch block is lifted.
			AddTransition(stateByNew_In, Command.PlayEnd, stateByNew_Loop, 
			              obj =>
				{
				OnByNew.Exec(this);
				TouchManager.IsIgnoreTouchesByButton = false;
				});
			
			/* 装備可能順ボタン =============================== */
			MarkerAuthState stateByAvailable_In = new MarkerAuthState(aePlayer, compByAvailable,
			                                                   "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByAvailable_Loop = new MarkerAuthState(aePlayer, compByAvailable,
			                                                     "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			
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
			
			// Tap transitions leave only from LOOP states, so MouseOnDown cannot interrupt an IN.
			// The flag set here stays on until the target IN's PlayEnd.
			AddTransition(stateByNew_Loop, Command.MouseOnDown, stateByAvailable_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});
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
			// Name wraps back to New, closing the four-option cycle.
			AddTransition(stateByName_Loop, Command.MouseOnDown, stateByNew_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});
			
			// No event fires for this initial state, since no IN animation is played.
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
			// Reset unconditionally, because disposal during an IN would otherwise leave the
			// shared flag set with no PlayEnd to clear it.
			TouchManager.IsIgnoreTouchesByButton = false;
		}
		
		~ItemMenuSortButton()
		{
			// The finalizer repeats the reset for buttons that are dropped without Dispose.
			TouchManager.IsIgnoreTouchesByButton = false;
		}
	}

}
