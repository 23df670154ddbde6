/*
 * Two-state sort toggle that switches between newest-first and name order by playing one animation
 * composition per option. Each option has an IN state that plays once and a LOOP state that
 * repeats. A tap in one option's LOOP sets the shared TouchManager.IsIgnoreTouchesByButton flag
 * and starts the other option's IN. When that IN ends, the state machine enters its LOOP, raises
 * the option's event and clears the flag, so listeners hear the new order only after the animation
 * finishes. The button starts in the newest-first LOOP without raising OnByNew.
 */
using UnityEngine;
using AE;
using AEU = DraveBex;
using TouchWrapper;
using AEWidget.State;
using MJM.Network;

namespace AEWidget
{
	public class BgmSelectorSortButton : TouchableBase 
	{
		/// <summary>
		/// Both compositions are loaded from this one file set; Dispose only drops this reference
		/// and does not dispose it.
		/// </summary>
		AEAuthFileSet aeFileSet = null;
		AE.IComposition compByNew = null;
		AE.IComposition compByName = null;
		
		public BgmSelectorSortButton(string name, DraveBex.AEScreens aeScreen = DraveBex.AEScreens.User ) 
			: this(name, DraveBex.AEFunctions.GetAEManager(aeScreen))
		{}
		
		public EventHandlerObject OnByNew = new EventHandlerObject();
		public EventHandlerObject OnByName = new EventHandlerObject();
		
		public BgmSelectorSortButton(string name, AEAuthScreenManager aeManager) : base(name, 0, aeManager)
		{
			// AEファイルを読み込む.
			aeFileSet = DraveBex.FileSets.MENU.ITEM.FileSet;
			compByNew		= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NEW );
			compByName		= DraveBex.FileManager.LoadComposition( aeFileSet, DraveBex.FileSets.MENU.ITEM.CompList.COMMON_BUTTON_SORT_NAME );
			
			/* 新着順ボタン =============================== */
			MarkerAuthState stateByNew_In = new MarkerAuthState(aePlayer, compByNew,
			                                                   "IN", true, true, AEU.WrapMode.Once, AEU.PlayState.Playing, 1.0f);
			MarkerAuthState stateByNew_Loop = new MarkerAuthState(aePlayer, compByNew,
			                                                     "LOOP", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
			// PlayEnd fires once the single-play IN finishes, and only then is OnByNew raised and
			// the touch block released.
			AddTransition(stateByNew_In, Command.PlayEnd, stateByNew_Loop, 
			              obj =>
				{
				OnByNew.Exec(this);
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
			
			// The IN states have no tap transition, and the flag set here stays on until the
			// target IN reaches PlayEnd.
			AddTransition(stateByNew_Loop, Command.MouseOnDown, stateByName_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});
			AddTransition(stateByName_Loop, Command.MouseOnDown, stateByNew_In,
			              obj =>
				{
				TouchManager.IsIgnoreTouchesByButton = true;
				});
			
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
			if ( compByName != null )
			{
				compByName.Dispose();
				compByName = null;
			}
			
			if (aeFileSet != null)
			{
				aeFileSet = null;
			}
			// Reset unconditionally because a button disposed during an IN never reaches the
			// PlayEnd handler that would clear the shared flag.
			TouchManager.IsIgnoreTouchesByButton = false;
		}
		
		~BgmSelectorSortButton()
		{
			TouchManager.IsIgnoreTouchesByButton = false;
		}
	}

}
