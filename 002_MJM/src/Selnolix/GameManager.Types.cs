/*
 * Part of GameManager holding the enums for game flow, button kinds and startup steps, plus small
 * data classes for results and player status. It also starts and disposes the level-up demo, and
 * builds the mahjong hand area under UnderCanvas from the common asset bundle. MakeUnderWindow
 * must create each prefab before registering entries under it, and must register entries before
 * the button, ball count and tile setup reads them.
 */
using UnityEngine;
using Selnolix;
using Selnolix.Mahjong;

using Selnolix.Mahjong.Image;

using MJM;

namespace Selnolix
{
	public partial class GameManager : SingletonMonoBehaviour<GameManager>
	{
		public static int _NONE = -1;

		public enum ExitButtonType
		{
			None,
			Exit,
		}

		public class ExternalExitButtonListener : UnityEngine.Events.UnityEvent {}

		public enum GameState
		{
			None,
			BetWait,
			BetRun,
			StartEffect,
			YakuCheck,
			UserWait,
			SuteRun,
			AgariRun,
			RyukyokuRun,
			TouryoRun,
			ShootWait,
			ShootRun,
			BallEnter,
			RetryRun,
			Result,
			ModeChange,
			ForcedBonus,
			CheckInterrupt,
			ShootCheck,
		};

		public enum MainButtonType
		{
			None,
			Bet,
			Shot,
			Agari,
			Free
		};

		public enum PaiButtonType
		{
			None,
			Sute,
			Shoot,
			Wait,
			End,
		};

		public enum ReachButtonType
		{
			None,
			ReachOff, 
			ReachOn, 
			Reach,
			Exit,
		};

		public enum ResignButtonType
		{
			None,
			Disable,
			Resign,
			ResignOk,
			ResignNg,
		};

		public enum InitState
		{
			None,
			AssetLoad,
			StartConnect,
			GameStart,
			GameNext,
		};

		public enum SideNumGrafic 
		{
			BallCount,
			Syanten,
			Num,
		};

		private class BgmInfo
		{
			public CriAtomSource mSource;
			public float mVolNow;
			public float mVolRequest;
			public float mVolAdd;
			public float mVolWait;
			public bool mEndStop;
		}

		public delegate void SelnolixBetMenuUpdatePlayerStatusEvent(CasinoDisp.Defines.CasinoPlayerStatus playerStatus);

		[System.Serializable]
		public class ResultState
		{
			/// <summary>
			/// Priority and level default to -1 and mPais is null until assigned.
			/// </summary>
			public YAKU mYaku = default( YAKU );		//Selnolix.Mahjong.YAKU
			public int mState = 0;
			public int mPriorty = -1;
			public int mLevel = -1;
			public int[] mPais;
		}

		public class ResultPlayerStatus
		{
			public int mMjChip = default( int );
			public int mGold = default( int );
			public int mCChip = default( int );
			public int mLevel = default( int );
			public int mBetRate = default( int );
		}

		//
		// レベルアップデモ
		//
		public static void DeactivateMaintenancePlate()
		{
			// Static, so it can be called with no instance at hand; does nothing when the
			// singleton is absent.
			if( GameManager.Instance != null )
			{
				GameManager.Instance.SetActive( EntryId.Maintenance, false );
			}
		}

		/// <summary>
		/// Disposes any running demo first, so at most one exists at a time.
		/// </summary>
		public void RequestLevelUpDemo( int in_new_level )
		{
			mCurrentCasinoLevel = in_new_level;
			DisposeLevelUpDemo();

			var pos = Vector3.zero;
			var prefab = this.GetEntry( EntryId.Casino_Level );
			var casino = prefab.transform.parent;

			// The canvas is the parent of the TopCanvas entry; its worldCamera must be set to
			// project the level display's parent to screen space.
			var canvas = this.GetEntry( EntryId.TopCanvas ).transform.parent.GetComponent<Canvas>();
			var camera = canvas.worldCamera;
			pos = camera.WorldToScreenPoint( casino.transform.position );
			pos.z = 0f;

			// The callback writes the level it receives into the Casino_Level text.
			mLevelUpDemo = new CasinoDisp.Selnolix.SelnolixLevelUpDemo( in_new_level, pos, 
				( int new_level ) => {
					this.SetText( EntryId.Casino_Level, new_level.ToString() );
				}
			);
		}

		public void DisposeLevelUpDemo()
		{
			// Setting the field to null makes later calls do nothing.
			if( mLevelUpDemo != null )
			{
				mLevelUpDemo.Dispose();
				mLevelUpDemo = null;
			}
		}

		//
		// 麻雀画面に使用するのゲームのリソースを作成
		//
		void MakeUnderWindow()
		{
			// Every prefab below comes from this one bundle, so it must already be loaded.
			AssetBundle obj = GetAssetBundle( AssetBundlePath.E000Common );

			//手牌の下の板周りを初期化する
			InstantiatePrefab( obj, DataLoadId.TehaiBg, EntryId.UnderCanvas );
			InstantiatePrefab( obj, DataLoadId.TehaiAll, EntryId.UnderCanvas );
			InstantiatePrefab( obj, DataLoadId.PushButton, EntryId.UnderCanvas );
			InstantiatePrefab( obj, DataLoadId.TumoEf, EntryId.UnderCanvas );		
			
			SetEntry( EntryId.Tehai_Bg,		"TehaiBg",	EntryId.UnderCanvas );
			SetEntry( EntryId.Tehai,		"TehaiAll",	EntryId.UnderCanvas );
			SetEntry( EntryId.Tumo_Effect,	"TumoEf",	EntryId.UnderCanvas );

			// Goes under the Tehai entry, so Tehai must be registered first.
			InstantiatePrefab( obj, DataLoadId.TehaiHold, EntryId.Tehai );
			
			SetEntry( EntryId.Tehai_Hold, "TehaiHold", EntryId.Tehai );

			//下の生成の時の見だしとして用意
			for( int i = 0; i < 14; i++ )
			{
				// Registers 14 slots; for example i = 3 gives name "null_03" as EntryId.NullPrefab
				// + 3.
				SetEntry(EntryId.NullPrefab+i, string.Format( "null_{0:D2}", i ), EntryId.Tehai );
			}
			

			GameObject parentObj = obj.LoadAsset<GameObject>( mLoadNames.mNames[(int)DataLoadId.Null] );
			
			// Uses the same "null_" prefix, "D2" format and 14 count as the loop above, so the
			// names match.
			SetChilds( GetEntry( EntryId.Tehai ).transform, parentObj, "null_", "D2", 0, 14 );


			//ボタンを作成
			SetEntry( EntryId.BT_Base,	"PushButton",					EntryId.UnderCanvas );
			SetEntry( EntryId.BT_Button,	"PushButton/LayerMiddle/Button", EntryId.UnderCanvas );
			InstantiatePrefab( obj, DataLoadId.Announce, EntryId.BT_Base );
			SetEntry( EntryId.BT_guide, "Announce",		EntryId.BT_Base );

			//プッシュボタン周りのメニュー表示
			MainButtonInit();
			
			
			// Must be registered before SetBallCount, which reads UI_Tumo.
			SetEntry( EntryId.UI_Tumo, 		"LayerMiddle/TumoNum", EntryId.BT_Base );

			// Starts the display at the full ball count.
			SetBallCount( mMaxBalls );

			//牌の動作に必要な要素をセットアップ
			PaiButtonInit(GetEntry(EntryId.Tehai));
		}

		//残りの玉の数を表示する
		void SetBallCount(int num)
		{
			// Uses the digit sprite set kept for the ball count.
			NumImage image		= mSideNumImages[(int)SideNumGrafic.BallCount];

			string[] objpath = { "TumoNum_X" };

			GameObject parent		= GetEntry(EntryId.UI_Tumo);
			SetPoint(parent, objpath, image, num, false);
		}
	}
}
