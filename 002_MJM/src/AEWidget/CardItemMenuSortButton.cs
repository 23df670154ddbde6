/*
 * Sort button that cycles through several sort orders, loading five animation compositions from
 * one file set and building an IN state (plays once) and a LOOP state (repeats) for each. A tap in
 * a LOOP state sets the shared TouchManager.IsIgnoreTouchesByButton flag and jumps to the next
 * option's IN. When that IN ends, PlayEnd moves to the option's LOOP, raises its event and clears
 * the flag. The tap chain runs New, ModeTonpu, ModeSanma, Rarity, then back to New, starting from
 * the New LOOP with no event raised. Dispose and the finalizer both clear the flag, so a button
 * torn down mid-animation cannot leave touches blocked.
 */
using UnityEngine;
using AE;
using AEU = DraveBex;
using TouchWrapper;
using AEWidget.State;
using MJM.Network;

namespace AEWidget
{
	public class CardItemMenuSortButton : TouchableBase 
	{
		/// <summary>
		/// Shared source for all five compositions; Dispose only drops this reference and disposes
		/// the compositions individually.
		/// </summary>
		AEAuthFileSet aeFileSet = null;
		AE.IComposition compByNew = null;
		AE.IComposition compByMode = null;
		AE.IComposition compByModeTonpu = null;
		AE.IComposition compByModeSanma = null;
		AE.IComposition compByRarity = null;
		
		public CardItemMenuSortButton(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User ) 
			: this(name, DraveBex.AEFunctions.GetAEManager(aeScreen))
		{}
		
		/// <summary>
		/// Each handler is raised with this button as argument after its option's IN animation
		/// finishes; none is raised at construction.
		/// </summary>
		public EventHandlerObject OnByNew = new EventHandlerObject();
		public EventHandlerObject OnByMode = new EventHandlerObject();
		public EventHandlerObject OnByModeTonpu = new EventHandlerObject();
		public EventHandlerObject OnByModeSanma = new EventHandlerObject();
		public EventHandlerObject OnByRarity = new EventHandlerObject();
		
		public CardItemMenuSortButton(string name, AEAuthScreenManager aeManager) : base(name, 0, aeManager)
		{
			// AEファイルを読み込む.
			aeFileSet = DraveBex.FileSets.MENU.ITEM.FileSet;
			compByNew		= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NEW );
			compByMode		= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_MODE );
			compByModeTonpu	= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_MODE_TONPU );
			compByModeSanma	= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_MODE_SANMA );
			compByRarity	= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_RARITY );
			
			
			/* 新着順ボタン =============================== */
			MarkerAuthState stateByNew_In = new MarkerAuthState(aePlayer, compByNew,
			                                                   "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByNew_Loop = new MarkerAuthState(aePlayer, compByNew,
			                                                     "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(stateByNew_In, Command.PlayEnd, stateByNew_Loop, 
			              obj =>
				{
				OnByNew.Exec(this);
				TouchManager.IsIgnoreTouchesByButton = false;
				});
			
			/* モード順ボタン =============================== */
			MarkerAuthState stateByMode_In = new MarkerAuthState(aePlayer, compByMode, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByMode_Loop = new MarkerAuthState(aePlayer, compByMode, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			// Same pattern as the New option: OnByMode fires only after the Mode IN has played
			// through, together with the flag release.
			AddTransition(stateByMode_In, Command.PlayEnd, stateByMode_Loop, obj => { OnByMode.Exec(this); TouchManager.IsIgnoreTouchesByButton = false; });
			
			/* モード順ボタン（東風） =============================== */
			MarkerAuthState stateByModeTonpu_In = new MarkerAuthState(aePlayer, compByModeTonpu, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByModeTonpu_Loop = new MarkerAuthState(aePlayer, compByModeTonpu, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(stateByModeTonpu_In, Command.PlayEnd, stateByModeTonpu_Loop, obj => { OnByModeTonpu.Exec(this); TouchManager.IsIgnoreTouchesByButton = false; });
			
			/* モード順ボタン（三麻） =============================== */
			MarkerAuthState stateByModeSanma_In = new MarkerAuthState(aePlayer, compByModeSanma, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByModeSanma_Loop = new MarkerAuthState(aePlayer, compByModeSanma, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(stateByModeSanma_In, Command.PlayEnd, stateByModeSanma_Loop, obj => { OnByModeSanma.Exec(this); TouchManager.IsIgnoreTouchesByButton = false; });
			
			/* レアリティ順ボタン =============================== */
			MarkerAuthState stateByRarity_In = new MarkerAuthState(aePlayer, compByRarity, "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByRarity_Loop = new MarkerAuthState(aePlayer, compByRarity, "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			AddTransition(stateByRarity_In, Command.PlayEnd, stateByRarity_Loop, obj => { OnByRarity.Exec(this); TouchManager.IsIgnoreTouchesByButton = false; });
			
			
			/* 遷移 =============================== */
			AddTransition(stateByNew_Loop, Command.MouseOnDown, stateByModeTonpu_In, obj => { TouchManager.IsIgnoreTouchesByButton = true; });
			AddTransition(stateByMode_Loop, Command.MouseOnDown, stateByRarity_In, obj => { TouchManager.IsIgnoreTouchesByButton = true; });
			AddTransition(stateByModeTonpu_Loop, Command.MouseOnDown, stateByModeSanma_In, obj => { TouchManager.IsIgnoreTouchesByButton = true; });
			// From ModeSanma the chain goes on to Rarity, and Rarity wraps back to New, closing
			// the cycle.
			AddTransition(stateByModeSanma_Loop, Command.MouseOnDown, stateByRarity_In, obj => { TouchManager.IsIgnoreTouchesByButton = true; });
			AddTransition(stateByRarity_Loop, Command.MouseOnDown, stateByNew_In, obj => { TouchManager.IsIgnoreTouchesByButton = true; });
			
			// The button starts looping on New directly, so OnByNew is not raised for the initial
			// order.
			SetState(stateByNew_Loop);
		}

		public override void Dispose()
		{
			// The base class is torn down before the compositions its states refer to are
			// released.
			base.Dispose();
			
			if ( compByNew != null )
			{
				compByNew.Dispose();
				compByNew = null;
			}
			if ( compByMode != null )
			{
				compByMode.Dispose();
				compByMode = null;
			}
			if ( compByModeTonpu != null )
			{
				compByModeTonpu.Dispose();
				compByModeTonpu = null;
			}
			if ( compByModeSanma != null )
			{
				compByModeSanma.Dispose();
				compByModeSanma = null;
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
			// Cleared unconditionally, because if disposal happens during an IN animation, its
			// PlayEnd callback never runs to release the flag.
			TouchManager.IsIgnoreTouchesByButton = false;
		}
		
		~CardItemMenuSortButton()
		{
			// Fallback for buttons that are never disposed. The flag is static shared state, so it
			// is reset from the finalizer as well.
			TouchManager.IsIgnoreTouchesByButton = false;
		}
	}

}
