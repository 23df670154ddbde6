/*
 * Keeps one shared set of event information for the game. Start launches a global coroutine that
 * builds a new EventInfoManager and requests the data; on failure it sets IsGetEventInfoFailed and
 * tries again after about five seconds until a request succeeds. Only after success does the new
 * manager replace the stored one, so queries keep reading the previous set, or nothing, while a
 * request runs. The queries filter the stored event list by today's date and by the game rule
 * derived from a GameMode, and the login-banner check matches addon headers on disk against the
 * announce list. Several members return null or throw while no manager is stored, so callers
 * should check IsReady first.
 */
namespace MJM.Event
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using MJM.Network.Event;
	using MJM.Event.Internal;
	using System;
	using MJM.Delivery;
    
    /// <summary>
    /// マネージャ
    /// </summary>
	internal static class EventManager
    {
		#region プロパティ

		/// <summary>
		/// 準備完了したか
		/// </summary>
		public static bool IsReady
		{
			get
			{
				// Ready only once a manager has been stored and that manager reports a completed
				// response.
				if( eventInfoManager == null ) return false;
				if( eventInfoManager.IsReady == false ) return false;
				return true;
			}
		}

		/// <summary>
		/// リクエスト中か
		/// </summary>
		public static bool IsBusy
		{
			// Stays true for the whole run of requestEventInfoTask, retries included; Start reads
			// it so that a second request coroutine is not launched.
			get { return isCoroutineBusy; }
        }
        
        /// <summary>
        /// 情報取得に失敗したか
        /// </summary>
        public static bool IsGetEventInfoFailed
        {
            // Set true after any failed attempt and left true during the retry wait; after a
            // success it is reset from the stored manager's IsFailed.
            get;
            private set;
        }

        /// <summary>
        /// イベント情報リストを取得
        /// </summary>
        public static IEnumerable<EventInfo> EventInfoList
		{
			get
			{
				// Like the two lists below, this returns null, not an empty sequence, until the
				// first successful request has stored a manager.
				if( eventInfoManager != null )
				{
					return eventInfoManager.EventInfoList;
				}
				return null;
			}
		}

		/// <summary>
		/// 配信ファイルリストを取得
		/// </summary>
		public static IEnumerable<DownloadData> DownloadDataList
		{
			get
			{
				if( eventInfoManager != null )
				{
					return eventInfoManager.DownloadDataList;
				}
				return null;
			}
		}

		/// <summary>
		/// お知らせバナー情報リストを取得
		/// </summary>
		public static IEnumerable<AnnounceData> AnnounceDataList
		{
			get
			{
				if( eventInfoManager != null )
				{
					return eventInfoManager.AnnounceDataList;
				}
				return null;
			}
		}
        
        /// <summary>
        /// ログイン前バナー表示を必要としているか
        /// </summary>
        /// <returns></returns>
        public static bool IsNeedDispLoginBanner()
        {
            // The result is true only when an addon key qualifies both on disk and in the announce
            // list; every early return and any thrown exception lead to false.
            try
            {
                if( IsReady == false ) return false;

                // Collects the header keys of addons that list a login-banner file and whose
                // delivery file exists; the break below keeps each key from being added more than
                // once.
                List<string> bannerAddons = new List<string>();

                // アドオンヘッダ情報リストを取得
                Hashtable headerListTable = DeliveryFileUtil.ReadHeaderListJSON();
                if( headerListTable == null ) return false;

                // addonキーを引く
                Hashtable addonListTable = JSONUtil.NoExeption.GetTableFromJSON( headerListTable, "Addon" );
                if( addonListTable == null ) return false;

                // 全headerをチェック
                foreach( string key in addonListTable.Keys )
                {
                    Hashtable headerTable = addonListTable[ key ] as Hashtable;
                    if( headerTable == null ) continue;

                    // ログインバナーがあるかチェック
                    string[] fileList = JSONUtil.NoExeption.GetStringArrayFromJSON( headerTable, "aeFileList" );
                    if( fileList == null || fileList.Length <= 0 ) continue;

                    foreach( string file in fileList )
                    {
                        // ログインバナーの名前を含む
                        string loginBannerName = typeof( DraveBex.FileSets.BANNER.BANNER_LOGIN ).Name;
                        if( file.Contains( loginBannerName ) )
                        {
                            // ファイルが存在？
                            string deliveryPath = string.Format( "{0}/{1}", DeliveryFileSettings.Delivery.BasePath , key );
                            if ( System.IO.File.Exists( deliveryPath ) )
                            {
                                // リストに追加
                                bannerAddons.Add( key );
                                break;
                            }
                        }
                    }
                }

                // 各バナー情報リストを見て、ログインバナーのアドオンがあるかチェック
                IEnumerable<AnnounceData> announceList = AnnounceDataList;
                if( announceList == null ) return false;
                // An addon counts only when an announce entry has the same Name as its header key;
                // the first such entry returns true.
                foreach( AnnounceData data in announceList )
                {
                    // 含めていたらOK
                    if( bannerAddons.Contains( data.Name ) ) return true;
                }
            }
            catch( Exception )
            {

            }

            // 何か失敗していたら出さない
            return false;
        }

        /// <summary>
        /// ミニゲーム解禁を知らせる必要があるか
        /// </summary>
        /// <returns></returns>
        public static bool IsNeedDispTreasureChanceNotice()
        {
            // Only events whose schedule includes today are used; null means no manager is stored
            // yet.
            IEnumerable<EventInfo> eventInfoList = GetOpenEventInfoList();
            if( eventInfoList == null ) return false;
            
            // ミニゲーム解禁時間帯のリストを作る
            List<Prj.Tuple<DateTime,DateTime>> openFlagTimeList =
                eventInfoList.Aggregate(
                new List<Prj.Tuple<DateTime, DateTime>>(),
                ( list, it ) => { 
                    // Flattens the TreasureChanceSchedule of every open event into one list of
                    // start and end pairs.
                    list.AddRange( it.TreasureChanceSchedule ); 
                    return list; 
                } );

            // 今の時刻がリストに含まれているか？
            DateTime now = DateTime.Now;
            // Each window is half-open, with the start inclusive and the end exclusive: a window
            // from 12:00 to 13:00 matches at 12:00 but not at 13:00.
            return openFlagTimeList.Any( a => a.Item1 <= now && now < a.Item2 );
        }
        #endregion

        #region メソッド

		/// <summary>
		/// ダウンロードリスト作成
		/// </summary>
		/// <returns></returns>
		public static DownloadList CreateDownloadList()
		{
			// Returns an empty list rather than null when no ready manager is stored, so callers
			// can always iterate the result.
			DownloadList dlList = new DownloadList();
			if( IsReady )
			{
				IEnumerable<DownloadData> downloadData = eventInfoManager.DownloadDataList;
				foreach(DownloadData data in downloadData)
				{
					dlList.AddDeliveryDownloadFile( data.Name, data.URL );
				}
			}

			return dlList;
		}

		/// <summary>
		/// 開催中のイベント情報を取得
		/// （スケジュールを参照して、開催中のイベント情報だけを取得）
		/// </summary>
		/// <returns></returns>
		public static IEnumerable<EventInfo> GetOpenEventInfoList()
		{
			if( eventInfoManager != null )
			{
				// Today gives midnight, so an event whose StartDate is later today, such as 10:00,
				// is not open until tomorrow, while any EndDate falling later today still counts
				// as open.
				DateTime now = DateTime.Today;
				List<EventInfo> openEventInfo = new List<EventInfo>();
				foreach( EventInfo info in eventInfoManager.EventInfoList )
				{
					if( info.Schedule.StartDate <= now )
					{
						if( now <= info.Schedule.EndDate )
						{
							openEventInfo.Add( info );
						}
					}
				}

				// A new list is built here, so the filtering never changes the manager's own
				// array.
				return openEventInfo;
			}

			return null;
		}


		/// <summary>
		/// ゲームモードから開催中のイベント情報を取得
		/// </summary>
		/// <param name="mode"></param>
		/// <returns></returns>
		public static EventInfo FindEventInfoByGameMode( GameMode mode )
		{
			// イベントルールかチェック
			if( GameModeUtil.IsEvent( mode ) == false )
			{
				throw new System.ArgumentException( "game mode is not event" );
			}

			if( eventInfoManager == null )
			{
				throw new System.NullReferenceException( "event info manager is null" );
            }
            
			// Sanma takes precedence over Hanchan. A mode that is neither maps to TONPUU, as in
			// Rule.SetRule.
			Game.Rule.Type rule = GameModeUtil.IsSanma( mode ) ? Game.Rule.Type.SANMA : GameModeUtil.IsHanchan( mode ) ? Game.Rule.Type.HANCHAN : Game.Rule.Type.TONPUU;
            
			// When several open events match the rule, the first one in the manager's order wins;
			// with no match, default(EventInfo) is returned.
			List<EventInfo> result = FindEventInfoByGameRule( rule );
            
			if( 0 < result.Count ) return result[0];
            
            return default( EventInfo );
        }

		/// <summary>
		/// ルールから開催中のイベント情報を取得
		/// </summary>
		/// <param name="rule"></param>
		/// <returns></returns>
		public static List<EventInfo> FindEventInfoByGameRule( Game.Rule.Type rule )
		{
			// Unlike GetOpenEventInfoList, this throws when no manager is stored instead of
			// returning null.
			if( eventInfoManager == null )
			{
				throw new System.NullReferenceException( "event info manager is null" );
			}

			List<EventInfo> openEventInfo = new List<EventInfo>();
			IEnumerable<EventInfo> openEvents = GetOpenEventInfoList();
			// Each event is added at most once, on the first of its settings entries whose
			// GameRule matches.
			foreach( EventInfo info in openEvents )
			{
				// ルールに一致する情報あり？
				foreach( SyumokuSettings settings in info.SyumokuSettings )
				{
					if( settings.GameRule == rule )
					{
						openEventInfo.Add( info );
						break;
					}

				}

			}

			if( openEventInfo.Count <= 0 )
			{
            }

			// May be empty, but is never null once the manager check above has passed.
			return openEventInfo;
		}

		/// <summary>
		/// ゲームモードから対戦設定情報を取得
		/// </summary>
		/// <param name="mode"></param>
		/// <returns></returns>
		public static SyumokuSettings FindSyumokuSettingsByGameMode( GameMode mode )
		{
			if( eventInfoManager == null )
			{
				throw new System.NullReferenceException( "event info manager is null" );
			}

			// Uses the same rule mapping as FindEventInfoByGameMode, but does not check here
			// whether the mode is an event mode.
			Game.Rule.Type rule = GameModeUtil.IsSanma( mode ) ? Game.Rule.Type.SANMA : GameModeUtil.IsHanchan( mode ) ? Game.Rule.Type.HANCHAN : Game.Rule.Type.TONPUU;
			IEnumerable<EventInfo> openEvents = GetOpenEventInfoList();
			// Returns the first matching settings entry across all open events in list order, or
			// default(SyumokuSettings) when none matches.
			foreach( EventInfo info in openEvents )
			{
				// ルールに一致する情報あり？
                foreach (SyumokuSettings syumoku in info.SyumokuSettings)
                {
                    if (syumoku.GameRule == rule)
                    {
                        return syumoku;
					}

				}

			}

			return default( SyumokuSettings );
        }
        #endregion

        #region コルーチン / 処理

        /// <summary>
        /// 起動処理
        /// </summary>
        public static void Start()
		{
			// A call made while a request coroutine is running does nothing, so repeated calls
			// cannot start parallel requests.
			if( IsBusy == false )
			{
				GlobalSceneManager.StartGlobalCoroutine( requestEventInfoTask() );
			}
			else
			{

			}
		}

		/// <summary>
		/// 情報取得リクエスト
		/// </summary>
		/// <returns></returns>
		private static IEnumerator requestEventInfoTask()
		{
			isCoroutineBusy = true;

            // The new manager stays local until it succeeds, so the stored one keeps answering
            // queries throughout the retries.
            EventInfoManager manager = new EventInfoManager();
            
			while( true )
			{
				// The same manager is reused on each attempt; Request resets its status to Unknown
				// before waiting for the new response.
				manager.Request();

				// 取得中
				while( manager.IsWaitingResponse == true )
				{
					// Polled once per frame; the manager's own coroutine clears the waiting flag
					// on a response or when its timeout runs out.
					yield return new WaitForEndOfFrame();
				}

				// 成功
				if( manager.IsReady )
				{
					break;
				}

				// 失敗
				IsGetEventInfoFailed = true;
                // Waits five seconds of wall-clock time before the next attempt; there is no retry
                // limit, so the outer loop ends only on success.
                System.TimeSpan retrySpan = new System.TimeSpan( 0, 0, 5 );
                System.DateTime begin = System.DateTime.Now;
                while( ( System.DateTime.Now - begin ) < retrySpan )
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            // マネージャ更新
            eventInfoManager = null;
            eventInfoManager = manager;
            // The loop exits only when the manager is ready, which means its status is Completed,
            // so this clears the failure flag.
            IsGetEventInfoFailed = eventInfoManager.IsFailed;

            // 解放
            isCoroutineBusy = false;
		}

        #endregion

        
        #region fields

        /// <summary>
        /// イベント情報管理
        /// </summary>
        private static EventInfoManager eventInfoManager = null;

        /// <summary>
        /// コルーチンビジー
        /// </summary>
        private static bool isCoroutineBusy = false;
        
        #endregion

    }

}
