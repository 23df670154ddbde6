/*
 * Queues requests to the application server and runs work handed over for the main thread. Each
 * Request* method builds one request object and appends it to the shared uploads list. Most of
 * them first check GameModeUtil.IsOfflineMode() and, when it is true, return without queueing
 * anything. Update takes the actions queued through AddMainThreadTask, runs them in the order they
 * were added, and then drops every request whose IsFinish is true. Only the task queue is guarded
 * by a lock. The uploads list is read and changed without one.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine;

using MJM.Item;
using MJM.Network.Userdata;
using MJM.Network.AvatarParts;
using MJM.Network.ItemData;
using MJM.InAppPurchase;
using MJM.Network.Payment;

namespace MJM.Network {
    public static partial class ApplicationServerAPI {
        #region private member

        /// <summary>
        /// Holds every request created by this class until RemoveFinishedUploads sees its IsFinish
        /// flag set. Until then the list keeps a reference to the request. Unlike mainThreadTasks,
        /// nothing here locks around Add or RemoveAll.
        /// </summary>
        private static List< HttpPostBase > uploads;
        /// <summary>
        /// Pending actions for Update. Update replaces this whole list with a new one, so it should
        /// only be read or swapped while mainThreadTasksLock is held.
        /// </summary>
        private static List< Action > mainThreadTasks;
        /// <summary>
        /// This separate object is what gets locked, not the list itself. The list reference is
        /// replaced in Update, so locking on the list would let two threads hold locks on different
        /// objects at once.
        /// </summary>
        private static object mainThreadTasksLock = new object();

        #endregion

        #region constructor

        /// <summary>
        /// The static constructor runs before any member is first used, so both lists exist before
        /// any Request* method or Update touches them.
        /// </summary>
        static ApplicationServerAPI() {
            uploads = new List< HttpPostBase >();
            mainThreadTasks = new List< Action >();
        }

        #endregion

        #region public static メソッド

        /// <summary>
        /// Each call runs the batch of tasks queued since the previous call, then prunes finished
        /// uploads. If a task throws, the tasks after it in that batch are not run and the
        /// exception leaves Update. The finally block still clears the batch, so those skipped
        /// tasks are discarded rather than kept for the next call.
        /// </summary>
        public static void Update() {
            // AddMainThreadTask takes the same lock, so a task queued from another thread while
            // this runs waits until the queue has been cleared. A task that calls
            // AddMainThreadTask itself re-enters the lock on the same thread, and its new task
            // goes to a fresh queue that runs on the next Update.
            lock( mainThreadTasksLock ) {
                // The queue is detached before any task runs. The ForEach then walks a list that
                // nothing else adds to, and tasks queued meanwhile wait for the next Update.
                List< Action > tasks = mainThreadTasks;
                mainThreadTasks = new List< Action >();
                try {
                    tasks.ForEach( ( task ) => {
                        // Null entries are skipped here as well, although AddMainThreadTask
                        // already refuses to store null.
                        if( task != null ) {
                            task.Invoke();
                        }
                    } );
                }
                catch {
                    // The exception is rethrown unchanged, so it reaches the caller once the
                    // finally block below has run.
                    throw;
                }
                finally {
                    // The detached batch is emptied whether the tasks finished or one threw.
                    tasks.Clear();

                    // Pruning happens on every Update, including one where a task threw. A request
                    // is therefore removed no later than the first Update after it reports
                    // IsFinish.
                    RemoveFinishedUploads();
                }
            }
        }

        #region Account

        /// <summary>
        /// None of the Account requests check offline mode, so they are queued even when
        /// GameModeUtil.IsOfflineMode() is true.
        /// </summary>
        public static void RequestGenerateAccount( Account.ReceiveGenerateCallback receiveCallback ) {
            uploads.Add( new Account.RequestGenerate( receiveCallback ) );
        }

        public static void RequestCreatePlaydata( string mjmID, string password, string nickname, Region region, CharacterAvatar avatar, Account.ReceiveCreatePlayDataCallback receiveCallback ) {
            uploads.Add( new Account.RequestCreatePlayData( mjmID, password, nickname, region, avatar, receiveCallback ) );
        }

        public static void RequestCheckNickname( string nickname, Account.ReceiveCheckNicknameCallback receiveCallback ) {
            uploads.Add( new Account.RequestCheckNickname( nickname, receiveCallback ) );
        }

        public static void RequestFindInitAvatar( CharacterType characterType, Account.ReceiveFindInitAvatarCallback receiveCallback ) {
            uploads.Add( new Account.RequestFindInitAvatar( characterType, receiveCallback ) );
        }

        #endregion

        #region Login

        /// <summary>
        /// RequestLogin, RequestPostLogin and RequestLicenseAgreement have no offline check and are
        /// always queued. The other Login requests below are skipped in offline mode.
        /// </summary>
        public static void RequestLogin( string loginID, string password, Regist.AccountData.AccountType type, Login.ReceiveIndexCallback receiveCallback ) {
            uploads.Add( new Login.RequestIndex( loginID, password, type, receiveCallback ) );
        }

        public static void RequestPostLogin( bool isForceLogin, string oneTimeKey, Login.ReceivePostLoginCallback receiveCallback ) {
            uploads.Add( new Login.RequestPostLogin( isForceLogin, oneTimeKey, receiveCallback ) );
        }

        public static void RequestLicenseAgreement( string licenseAgreeKey, Login.ReceiveLicenseAgreementCallback receiveCallback ) {
            uploads.Add( new Login.RequestLicenseAgreement( licenseAgreeKey, receiveCallback ) );
        }
        
        /// <summary>
        /// In offline mode this returns before queueing, and receiveCallback is not called by this
        /// method. A caller that waits on the callback gets no answer in that case.
        /// </summary>
        public static void RequestRecoverStatus( string errorKind, Login.ReceiveRecoverStatusCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Login.RequestRecoverStatus( errorKind, receiveCallback ) );
        }

        public static void RequestStamp( Login.ReceiveStampCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Login.RequestStamp( receiveCallback ) );
        }

        public static void RequestNewAccountStamp( Login.ReceiveNewAccountStampCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Login.RequestNewAccountStamp( receiveCallback ) );
        }

        #endregion

        #region Logout

        /// <summary>
        /// quitGameID defaults to null and is passed on as is, so a logout without a game ID sends
        /// the request with a null value.
        /// </summary>
        public static void RequestLogout( Logout.ReceiveIndexCallback receiveCallback, int? quitGameID = null ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Logout.RequestIndex( receiveCallback, quitGameID ) );
        }

        #endregion

        #region Playdata

        /// <summary>
        /// Turns the per-player part of sendData into flat form fields, then queues one upload
        /// carrying those fields together with the other arguments unchanged. The field names are a
        /// fixed prefix followed by the ID that NetworkUtil.SeatToID returns for the player's seat.
        /// For example, a seat that maps to 2 produces "play_id2", "score2", "rank2" and so on. In
        /// offline mode nothing is built or queued, and the callback is not called here.
        /// </summary>
        public static void RequestUploadGameResult( string playSerial
                                                  , int gameID
                                                  , string gameTime
                                                  , GameMode gameMode
                                                  , List< string > uncertaintyList //不確定性リスト
                                                  , PlayResultData myPlayData
                                                  , Playdata.GameResultSendData sendData
                                                  , List< PaiData > agariPaiDataList
                                                  , Playdata.ReceiveUploadGameResultCallback receiveCallback
                                                  , int? eventID
                                                  , Playdata.MidGameDataForRecovery midGameData
                                                  , Playdata.MidGameDataForRecovery dyingGameData
                                                  , bool isForceResult
                                                  , bool isGamePlayed
                                                  ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }


            // The collection is created even when there is no player data, so the request still
            // receives an empty collection rather than null.
            NameValueCollection nameValueCollection = new NameValueCollection();

            #region PlayerInfo

            // A null sendData or a null PlayerInfoArray adds no player fields, and the rest of the
            // result is still uploaded. Null entries inside the array are skipped one by one.
            if( sendData != null && sendData.PlayerInfoArray != null ) {
                foreach( Playdata.GameResultSendData.PlayerInfo pinfo in sendData.PlayerInfoArray ) {
                    if( pinfo == null ) {
                        continue;
                    }

                    // If two players map to the same ID, NameValueCollection.Add keeps both values
                    // under one key. Reading that key later gives the values joined by commas.
                    int id = NetworkUtil.SeatToID( pinfo.Seat );

                    nameValueCollection.Add( "play_id"    + id, pinfo.PlayID.ToString() );
                    nameValueCollection.Add( "nick_name"  + id, (pinfo.Nickname).ToString() );
                    nameValueCollection.Add( "dani_exp"   + id, pinfo.DaniExp.ToString() );
                    // Dani is cast to int, so the field carries the enum's numeric value rather
                    // than its name.
                    nameValueCollection.Add( "dani"       + id, ((int)pinfo.Dani).ToString() );
                    nameValueCollection.Add( "rating"     + id, pinfo.Rating.ToString() );
                    nameValueCollection.Add( "rank"       + id, pinfo.Rank.ToString() );
                    nameValueCollection.Add( "score"      + id, pinfo.Score.ToString() );
                    nameValueCollection.Add( "tenbou"     + id, pinfo.Tenbou.ToString() );
                    nameValueCollection.Add( "kyoutaku"   + id, pinfo.Kyoutaku.ToString() );
                    nameValueCollection.Add( "abs_rank"   + id, pinfo.AbsRank.ToString() );
                    nameValueCollection.Add( "rand_seed"  + id, (pinfo.RandomSeed).ToString() );
                    nameValueCollection.Add( "killer"     + id, pinfo.nbKill.ToString() );
                }
            }

            #endregion

            // The request gets the flattened nameValueCollection in place of sendData, so the
            // player fields are final once this call returns.
            uploads.Add( new Playdata.RequestUploadGameResult(
                  playSerial
                , gameID
                , gameTime
                , gameMode
                , uncertaintyList
                , myPlayData
                , nameValueCollection
                , agariPaiDataList
                , receiveCallback
                , eventID
                , midGameData
                , dyingGameData
                , isForceResult
                , isGamePlayed
            ) );
        }

        public static void RequestRecoveryData( uint uid, Playdata.ReceiveRecoveryDataCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Playdata.RequestRecoveryData( uid, receiveCallback ) );
        }

        #endregion

        #region Userdata

        /// <summary>
        /// In offline mode this returns before encoding, so no PNG work is done. Otherwise
        /// imageData must be non-null, and Unity's EncodeToPNG needs a readable texture. The
        /// encoding runs synchronously on the calling thread before the request is queued.
        /// </summary>
        public static void RequestUploadAvatar(
              CharacterAvatar characterAvatar
            , EquipItemUID equipItemUID
            , Texture2D imageData
            , ReceiveUploadAvatarCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            byte[] encodedImageData = imageData.EncodeToPNG();

            uploads.Add( new RequestUploadAvatar( characterAvatar, equipItemUID, encodedImageData, receiveCallback ) );
        }

        public static void RequestDownloadAvatar( ReceiveDownloadAvatarCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new RequestDownloadAvatar( receiveCallback ) );
        }
        /// <summary>
        /// This overload passes a userID to the request. The overload above builds the same request
        /// type without one.
        /// </summary>
        public static void RequestDownloadAvatar( int userID, ReceiveDownloadAvatarCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new RequestDownloadAvatar( userID, receiveCallback ) );
        }

        public static void RequestCountMail( ReceiveCountMailCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new RequestCountMail( receiveCallback ) );
        }

        /// <summary>
        /// RequestNews has no offline check, unlike the other Userdata requests around it.
        /// </summary>
        public static void RequestNews( ReceiveGetNewsCallback receiveCallback ) {
            uploads.Add( new RequestGetNews( receiveCallback ) );
        }

        /// <summary>
        /// This is the only request in this class that reports offline mode through its callback.
        /// The callback is called synchronously with false and HttpStatusCode.BadRequest, and
        /// nothing is queued. The callback may be null, in which case the method just returns.
        /// </summary>
        public static void RequestGetReview( bool isSelectWrite, ReceiveGetReviewCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                if( receiveCallback != null ) {
                    receiveCallback.Invoke( false, HttpStatusCode.BadRequest, false, null );
                }
                return;
            }

            uploads.Add( new RequestGetReview( isSelectWrite, receiveCallback ) );
        }

        #endregion

        #region Playdata

        public static void RequestSendPlayLog( StringBuilder play_log, MJM.Network.Playdata.ReceiveSendPlayLogCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MJM.Network.Playdata.RequestSendPlayLog( play_log, receiveCallback ) );
        }

        public static void RequestGetPlaydata( MJM.Network.Playdata.ReceiveGetPlaydataCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MJM.Network.Playdata.RequestGetPlaydata( receiveCallback ) );
        }

        public static void RequestGetGroupInfo( string groupKey, MJM.Network.Playdata.ReceiveGetGroupInfoCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MJM.Network.Playdata.RequestGetGroupInfo( groupKey, receiveCallback ) );
        }

		/// <summary>
		/// Every argument is forwarded to the request in the same order. The nullable parameters
		/// (the special mode IDs, ticketUniqueID, isDoubleupChallenge) can be null to leave that
		/// value unset.
		/// </summary>
		public static void RequestPlayAuth(GameMode mode, bool is_slow_table, string pvGroupKey, string pvGroupPass, int? specialModeTableID, int? specialModeScheduleID, string settingUpdateTime,int deposit,int rate,int fee, string configHash, long? ticketUniqueID, bool? isDoubleupChallenge, Menu.TournamentV2ModeMenuData.TournamentV2Schedule tournamentSchedule, Playdata.ReceivePlayAuthCallback receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

			uploads.Add (new MJM.Network.Playdata.RequestPlayAuth (mode, is_slow_table, pvGroupKey, pvGroupPass, specialModeTableID, specialModeScheduleID, settingUpdateTime, deposit, rate, fee, configHash, ticketUniqueID, isDoubleupChallenge, tournamentSchedule, receiveCallback));
        }

        public static void RequestPlayCancel(Playdata.PlayCancelReason reason, Playdata.ReceivePlayCancelCallback receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MJM.Network.Playdata.RequestPlayCancel( reason, receiveCallback ) );
        }

        public static void RequestGameStart( Playdata.ReceiveGameStartCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MJM.Network.Playdata.RequestGameStart( receiveCallback ) );
        }

        /// <summary>
        /// Only user_id[1] through user_id[4] are read, and element 0 is never sent. The array
        /// therefore needs at least five elements. An array of length 4, for example, throws
        /// IndexOutOfRangeException at user_id[4] before anything is queued.
        /// </summary>
        public static void RequestGameInfo( int[] user_id ,Playdata.ReceiveGameInfoCallback receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MJM.Network.Playdata.RequestGameInfo( receiveCallback ,user_id [1],user_id[2],user_id[3],user_id[4]) );
        }

		public static void RequestGameModeSetting(Playdata.ReceiveGameModeSettingCallback receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

			uploads.Add( new MJM.Network.Playdata.RequestGameModeSetting( receiveCallback ) );
		}

		public static void RequestSpecialModeSetting(Playdata.ReceiveGetSpecialModeCallback receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

			uploads.Add( new MJM.Network.Playdata.RequestGetSpecialMode( receiveCallback ) );
		}

		public static void RequestModeData(Menu.MainModeType mainModeType, Playdata.ReceiveGetModeData receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

			uploads.Add( new MJM.Network.Playdata.RequestGetModeData( mainModeType,receiveCallback ) );
		}

		/// <summary>
		/// The tournament stage is passed as a Tournament.StageID value alongside the plain
		/// tournament_id and the chosen user ID.
		/// </summary>
		public static void RequestTournamentV2SelectPro(int tournament_id, Tournament.StageID stage_id, int select_pro_user_id, Playdata.ReceiveTournamentV2SelectProCallback receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

			uploads.Add( new MJM.Network.Playdata.RequestTournamentV2SelectPro( tournament_id, stage_id, select_pro_user_id, receiveCallback ) );
		}

		/// <summary>
		/// purchase_num and purchase_price are forwarded unchanged. This method does not check
		/// their range or compare them against each other.
		/// </summary>
		public static void RequestTournamentV2BuyEntryTicket(int tournament_id, Tournament.StageID stage_id, int purchase_num, int purchase_price, Playdata.ReceiveTournamentV2BuyEntryTicketCallback receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

			uploads.Add( new MJM.Network.Playdata.RequestTournamentV2BuyEntryTicket( tournament_id, stage_id, purchase_num, purchase_price,  receiveCallback ) );
		}

		public static void RequestTournamentV2SpendEntryTicket(int tournament_id, Tournament.StageID stage_id, Playdata.ReceiveTournamentV2SpendEntryTicketCallback receiveCallback) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

			uploads.Add( new MJM.Network.Playdata.RequestTournamentV2SpendEntryTicket( tournament_id, stage_id, receiveCallback ) );
		}

        /// <summary>
        /// This is internal, unlike most requests here, so only code in the same assembly can queue
        /// it.
        /// </summary>
        internal static void RequestApplyResult( Playdata.ReceiveApplyResultCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Playdata.RequestApplyResult( receiveCallback ) );
        }

        #endregion

        #region Playdata

        public static void RequestCancelFreeScore( string score_cancel_key, Playdata.ReceiveCancelFreeScoreCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Playdata.RequestCancelFreeScore( score_cancel_key, receiveCallback ) );
        }

        #endregion

        #region AvatarParts

        /// <summary>
        /// Offline mode skips the request. Otherwise the character type, category and item ID are
        /// forwarded to RequestDownloadAvatarPartsTar.
        /// </summary>
        public static void RequestDownloadAvatarParts(
            CharacterType charaType,
            ItemCategory itemCategory,
            uint itemID,
            ReceiveDownloadAvatarPartsTarCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new RequestDownloadAvatarPartsTar( charaType, itemCategory, itemID, receiveCallback ) );
        }

        public static void RequestDownloadPaiColorInfo(
            uint itemID,
            RequestDownloadPaiColorInfoTarCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new RequestDownloadPaiColorInfoTar( itemID, receiveCallback ) );
        }

        #endregion
        
        #region ItemData

        /// <summary>
        /// page is forwarded unchanged together with the category and sort order. This method does
        /// not check it.
        /// </summary>
        public static void RequestGetItemHeaderList(
            ItemCategory itemCategory,
            int page,
            ItemSort itemSort,
            ReceiveGetItemHeaderCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new RequestGetItemHeader( itemCategory, page, itemSort, receiveCallback ) );
        }

        #endregion

        #region UserCustomize

        public static void RequestGetItemLocations(
            UserCustomize.ReceiveGetItemLocationsCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestGetItemLocations( receiveCallback ) );
        }

        /// <summary>
        /// index and count are forwarded unchanged to select a range of items at the given
        /// location. This method does not check either of them.
        /// </summary>
        public static void RequestGetLocationItems(
            ItemLocation location,
            ItemCategory itemCategory,
            CharacterType charaType,
            int index,
            int count,
            ItemSort itemSort,
            UserCustomize.ReceiveGetLocationItemsCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestGetLocationItems( location, itemCategory, charaType, index, count, itemSort, receiveCallback ) );
        }

        public static void RequestGetDefaultItems(
            CharacterType characterType, 
            UserCustomize.ReceiveGetDefaultItemsCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestGetDefaultItems( characterType, receiveCallback ) );
        }

        public static void RequestGetEquipItems(
            UserCustomize.ReceiveGetEquipItemsCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestGetEquipItems( receiveCallback ) );
        }

        /// <summary>
        /// This overload and the next one build the same RequestMoveItem type. This one sends the
        /// item's UItemUID, the next sends a card's UCardUID. In both, the header must be non-null
        /// once the offline check has passed.
        /// </summary>
        public static void RequestMoveItem(
            ItemLocation src,
            ItemLocation dst,
            ItemHeader itemHeader,
            UserCustomize.ReceiveMoveItemCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestMoveItem( src, dst, itemHeader.UItemUID, receiveCallback ) );
        }

        public static void RequestMoveItem(
            ItemLocation src,
            ItemLocation dst,
            MJM.CardItem.CardItemHeader cardItemHeader,
            UserCustomize.ReceiveMoveItemCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestMoveItem( src, dst, cardItemHeader.UCardUID, receiveCallback ) );
        }

        public static void RequestSellItem(
            ItemLocation itemLocation,
            ItemHeader itemHeader,
            UserCustomize.ReceiveSellItemCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestSellItem( itemLocation, itemHeader.UItemUID, receiveCallback ) );
        }

        /// <summary>
        /// Sends the item's UItemUID. RequestCardToMedal below reuses the same request type with a
        /// card UID.
        /// </summary>
        public static void RequestItemToMedal(
            ItemLocation itemLocation,
            ItemHeader itemHeader,
            UserCustomize.ReceiveItemToMedalCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestItemToMedal( itemLocation, itemHeader.UItemUID, receiveCallback ) );
        }

        /// <summary>
        /// A card is turned into medals through RequestItemToMedal, with the card's UCardUID in
        /// place of an item UID.
        /// </summary>
        public static void RequestCardToMedal(
            ItemLocation itemLocation,
            MJM.CardItem.CardItemHeader itemHeader,
            UserCustomize.ReceiveItemToMedalCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestItemToMedal( itemLocation, itemHeader.UCardUID, receiveCallback ) );
        }

        public static void RequestDiscardItem(
            ItemLocation itemLocation,
            ItemHeader itemHeader,
            UserCustomize.ReceiveDiscardItemCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestDiscardItem( itemLocation, itemHeader.UItemUID, receiveCallback ) );
        }

        /// <summary>
        /// This card overload of RequestSellItem uses the same request type as the item overload
        /// above and passes UCardUID.
        /// </summary>
        public static void RequestSellItem(
            ItemLocation itemLocation,
            MJM.CardItem.CardItemHeader cardItemHeader,
            UserCustomize.ReceiveSellItemCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestSellItem( itemLocation, cardItemHeader.UCardUID, receiveCallback ) );
        }

        /// <summary>
        /// Both card headers are forwarded unchanged alongside the paging arguments index and
        /// count. This method does not check either header.
        /// </summary>
        public static void RequestGetCardItems(
              int index
            , int count
            , ItemSort itemSort
            , MJM.CardItem.CardItemHeader initialEquipCard
            , MJM.CardItem.CardItemHeader currentEquipCard
            , UserCustomize.ReceiveGetCardItemsCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestGetCardItems( index, count, itemSort, initialEquipCard, currentEquipCard, receiveCallback ) );
        }

        /// <summary>
        /// Unlike the move and sell methods, the card equip, release and discard requests take the
        /// ucardUID directly instead of a header.
        /// </summary>
        public static void RequestEquipCard(
              ulong ucardUID
            , UserCustomize.ReceiveEquipCardCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestEquipCard( ucardUID, receiveCallback ) );
        }

        public static void RequestReleaseCard(
              ulong ucardUID
            , UserCustomize.ReceiveReleaseCardCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestReleaseCard( ucardUID, receiveCallback ) );
        }

        public static void RequestDiscardCard(
              ulong ucardUID
            , UserCustomize.ReceiveDiscardCardCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestDiscardCard( ucardUID, receiveCallback ) );
        }

        public static void RequestGetUserItemHeader(
              uint itemID
            , UserCustomize.ReceiveGetItemHeaderCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestGetItemHeader( itemID, receiveCallback ) );
        }
        
        #endregion
        
        #region UserCustomize : Bgm

        public static void RequestGetUserEquipBgm(
              UserCustomize.ReceiveGetUserEquipBgmCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestGetUserEquipBgm( receiveCallback ) );
        }

        /// <summary>
        /// list_id and the two default item IDs are forwarded unchanged. This method does not
        /// validate them.
        /// </summary>
        public static void RequestUpdateEquipBgm(
              uint list_id
            , uint bgm_default_item_id
            , uint reach_default_item_id
            , UserCustomize.ReceiveUpdateEquipBgmCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestUpdateEquipBgm( list_id, bgm_default_item_id, reach_default_item_id, receiveCallback ) );
        }

        /// <summary>
        /// The whole set_list array is forwarded as one request.
        /// </summary>
        public static void RequestUpdateEquipBgmList(
              Sound.BgmSetList[] set_list
            , UserCustomize.ReceiveUpdateEquipBgmListCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestUpdateEquipBgmList( set_list, receiveCallback ) );
        }

        #endregion

        #region プロ アバター情報取得

        /// <summary>
        /// proUserIDList is passed on as an IEnumerable without being turned into a list or array
        /// here.
        /// </summary>
        public static void RequestGetProAvatarDataV2(
              IEnumerable< int > proUserIDList
            , int tournamentID
            , UserCustomize.ReceiveGetProAvatarDataV2Callback receiveCallback ) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }
            
            uploads.Add( new UserCustomize.RequestGetProAvatarDataV2( proUserIDList, tournamentID, receiveCallback ) );
        }
        
        #endregion

        #region paicolor

        public static void RequestGetUserEquipPaiColor(
              UserCustomize.ReceiveGetUserEquipPaiColorCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestGetUserEquipPaiColor( receiveCallback ) );
        }

        /// <summary>
        /// item_id is an int here, while the other item IDs in this class are uint.
        /// </summary>
        public static void RequestUpdateEquipPaiColor(
              int item_id
            , UserCustomize.ReceiveUpdateEquipPaiColorCallback receiveCallback) {

            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new UserCustomize.RequestUpdateEquipPaiColor( item_id, receiveCallback ) );
        }

        #endregion
        #region agarieffect

        public static void RequestGetUserEquipAgariEffect(
              UserCustomize.ReceiveGetUserEquipAgariEffectCallback receiveCallback)
        {

            if (GameModeUtil.IsOfflineMode())
            {
                return;
            }

            uploads.Add(new UserCustomize.RequestGetUserEquipAgariEffect(receiveCallback));
        }

        public static void RequestUpdateEquipAgariEffect(
              int item_id
            , UserCustomize.ReceiveUpdateEquipAgariEffectCallback receiveCallback)
        {

            if (GameModeUtil.IsOfflineMode())
            {
                return;
            }

            uploads.Add(new UserCustomize.RequestUpdateEquipAgariEffect(item_id, receiveCallback));
        }
        #endregion
        #region Payment

        /// <summary>
        /// None of the Payment requests check offline mode, so they are always queued.
        /// </summary>
        public static void RequestPurchaseStatus( Payment.ReceiveStatusCallback receiveCallback ) {
            uploads.Add( new Payment.RequestStatus( receiveCallback ) );
        }

        public static void RequestProductList( Payment.ReceiveProductListCallback receiveCallback ) {
            uploads.Add( new Payment.RequestProductList( receiveCallback ) );
        }

        /// <summary>
        /// receipt must be non-null. A null or empty receipt.Data throws ArgumentNullException
        /// before anything is queued, and the same check is repeated in the overload below.
        /// </summary>
        public static void RequestPurchase( Receipt receipt, string mjmID, Prj.Tuple<int,string> payment, Payment.ReceivePurchaseCallback receiveCallback ) {
            if( string.IsNullOrEmpty( receipt.Data ) ) {
                throw new System.ArgumentNullException( "receipt data is null." );
            }

            uploads.Add( new Payment.RequestPurchase( receipt, mjmID, payment, receiveCallback ) );
        }

        /// <summary>
        /// This overload also takes a signature and passes payment as a string instead of a tuple.
        /// It builds the same RequestPurchase type.
        /// </summary>
        public static void RequestPurchase( Receipt receipt, string signature, string mjmID, string payment, Payment.ReceivePurchaseCallback receiveCallback ) {
            if( string.IsNullOrEmpty( receipt.Data ) ) {
                throw new System.ArgumentNullException( "receipt data is null." );
            }

            uploads.Add( new Payment.RequestPurchase( receipt, signature, mjmID, payment, receiveCallback ) );
        }

        internal static void RequestAgeVerification( int payment, Payment.ReceiveAgeVerificationCallback receiveCallback ) {
            uploads.Add( new Payment.RequestAgeVerification( payment, receiveCallback ) );
        }

        #endregion

        #region event

        /// <summary>
        /// Event info has no offline check and is always queued.
        /// </summary>
        public static void RequestGetEventInfo( Event.ReceiveGetEventInfoCallback receiveCallback ) {
            uploads.Add( new Event.RequestGetEventInfo( receiveCallback ) );
        }

        #endregion

        #region MedalExchage

        /// <summary>
        /// Every MedalExchange request is skipped in offline mode, and its callback is not called
        /// by these methods.
        /// </summary>
        public static void RequestGetShopIcon( int shopID, MedalExchange.ReceiveGetShopIconCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MedalExchange.RequestGetShopIcon( shopID, receiveCallback ) );
        }

        public static void RequestShopList( MedalExchange.ReceiveShopCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MedalExchange.RequestShop( receiveCallback ) );
        }

        public static void RequestGetShopItems( ShopData shop, ItemCategory itemCategory, CharacterType charaType, int index, int count, ItemSort itemSort, MedalExchange.ReceiveIndexCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MedalExchange.RequestIndex( shop, itemCategory, charaType, index, count, itemSort, receiveCallback ) );
        }

        /// <summary>
        /// The exchange token is forwarded unchanged, and items is mapped to its MasterID values as
        /// described at the next line.
        /// </summary>
        public static void RequestBuyItem( ShopData shop, IEnumerable< IMasterIDItem > items, string exchangeToken, MedalExchange.ReceiveBuyItemCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            // Select is deferred in LINQ. The MasterID values are read when the request enumerates
            // the sequence, not at this call, so items must still be valid by then.
            uploads.Add( new MedalExchange.RequestBuyItem( shop, items.Select( ( item ) => item.MasterID ), exchangeToken, receiveCallback ) );
        }

        #endregion

        #region Keepalive

        /// <summary>
        /// The keep-alive is not queued in offline mode.
        /// </summary>
        public static void RequestKeepAlive( Keepalive.ReceiveIndexCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Keepalive.RequestIndex( receiveCallback ) );
        }

        #endregion

        #region Report

        /// <summary>
        /// The report counts and trainingReportData are forwarded in one request. Offline mode
        /// skips it.
        /// </summary>
        public static void RequestSendReport(
              int reportCount
            , int availableRecoveryDataCount
            , int noRecoveryDataCount
            , string investigationRecovery
            , Report.TrainingReportData trainingReportData
            , int cpu_game_count
            , int offline_cpu_game_count
            , Report.ReceiveIndexCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new Report.RequestIndex(
                reportCount,
                availableRecoveryDataCount,
                noRecoveryDataCount,
                investigationRecovery,
                trainingReportData,
	            cpu_game_count,
	            offline_cpu_game_count,
                receiveCallback ) );
        }

        /// <summary>
        /// type, free and total are forwarded unchanged. The free and total memory sizes are long
        /// values.
        /// </summary>
        public static void RequestSendReportMemWarn( int type, long free, long total, Report.ReceiveMemWarnCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MJM.Network.Report.RequestMemWarn( type, free, total, receiveCallback ) );
        }


        /// <summary>
        /// Device info has no offline check, unlike the other Report requests.
        /// </summary>
        public static void RequestSendDeviceInfo( Report.ReceiveUploadDeviceInfoCallback receiveCallback ) {
            uploads.Add( new MJM.Network.Report.RequestUploadDeviceInfo(receiveCallback ) );
        }


        internal static void RequestSendAppError( ErrorCounter.ErrorType errorType,  Report.ReceiveAppErrorCallback receiveCallback ) {
            if( GameModeUtil.IsOfflineMode() ) {
                return;
            }

            uploads.Add( new MJM.Network.Report.RequestAppError( errorType, receiveCallback ) );
        }

        #endregion

        #region Config

        /// <summary>
        /// None of the Config requests check offline mode.
        /// </summary>
        public static void RequestFoxSetting( Config.ReceiveFoxSettingCallback receiveCallback ) {
            uploads.Add( new Config.RequestFoxSetting( receiveCallback ) );
        }

        public static void RequestBannerSetting( Config.ReceiveBannerSettingCallback receiveCallback ) {
            uploads.Add( new Config.RequestBannerSetting( receiveCallback ) );
        }
        
        internal static void RequestDownloadList( Config.ReceiveDownloadListCallback receiveCallback ) {
            uploads.Add( new Config.RequestDownloadList( receiveCallback ) );
        }

        /// <summary>
        /// Selects which list RequestGetAssetBundleSoundList asks for. Unknown is the first member
        /// and so the enum's default value.
        /// </summary>
        public enum SoundListType {
              Unknown
            , BGM
            , COMMENTARY
            , VOICE
            , CHARA_VOICE
            , CASINO
			, AGARI_EFFECT_ITEM
            , BUNDLE_FILE_LIST
            , BGM_FILE_LIST
            , COMMENTARY_FILE_LIST
        }

        public static void RequestGetAssetBundleSoundList(
              SoundListType listType,
              Config.ReceiveGetAssetBundleSoundListCallback receiveCallback ) {
            uploads.Add( new Config.RequestGetAssetBundleSoundList( listType, receiveCallback ) );
        }

        public static void RequestGetHostURL(
              Config.ReceiveGetHostURLCallback receiveCallback ) {
            uploads.Add( new Config.RequestGetHostURL( receiveCallback ) );
        }
        #endregion

        #region Nickname

        /// <summary>
        /// The nickname requests are internal and have no offline check.
        /// </summary>
        internal static void RequestGetChangeNicknameInfo( ChangeNickname.ReceiveGetChangeNicknameInfoCallback receiveCallback ) {
            uploads.Add( new ChangeNickname.RequestGetChangeNicknameInfo( receiveCallback ) );
        } 

        internal static void RequestChangeNickname(string nickname, ChangeNickname.ReceiveChangeNicknameCallback receiveCallback ) {
            uploads.Add( new ChangeNickname.RequestChangeNickname(nickname, receiveCallback ) );
        }

        #endregion

        #region CasinoMenu

        /// <summary>
        /// The casino menu request has no offline check.
        /// </summary>
        internal static void RequestCasinoMenuGet( CasinoMenu.ReceiveGetCallback receiveCallback ) {
            uploads.Add( new CasinoMenu.RequestGet( receiveCallback ) );
        }

        #endregion

        #region CasinoPlay

        /// <summary>
        /// None of the CasinoPlay requests check offline mode. After the auth request, the end,
        /// recovery and reset requests each take the authKey string from their caller.
        /// </summary>
        internal static void RequestCasinoPlayAuth( int casinoModeID, string configHash, CasinoPlay.ReceiveAuthCallback receiveCallback ) {
            uploads.Add( new CasinoPlay.RequestAuth( casinoModeID, configHash, receiveCallback ) );
        }

        internal static void RequestCasinoPlayCancel( CasinoPlay.ReceiveCancelCallback receiveCallback ) {
            uploads.Add( new CasinoPlay.RequestCancel( receiveCallback ) );
        }

        internal static void RequestCasinoPlayEnd( string authKey, CasinoPlay.ReceiveEndCallback receiveCallback ) {
            uploads.Add( new CasinoPlay.RequestEnd( authKey, receiveCallback ) );
        }

        internal static void RequestCasinoPlayRecovery( string authKey, CasinoPlay.ReceiveRecoveryCallback receiveCallback ) {
            uploads.Add( new CasinoPlay.RequestRecovery( authKey, receiveCallback ) );
        }

        internal static void RequestCasinoPlayReset( string authKey, string resetKey, CasinoPlay.ReceiveResetCallback receiveCallback ) {
            uploads.Add( new CasinoPlay.RequestReset( authKey, resetKey, receiveCallback ) );
        }

        #endregion

        /// <summary>
        /// メインスレッドで実行するタスクを登録する
        /// </summary>
        /// <param name='task'>
        /// Task.
        /// </param>
        public static void AddMainThreadTask( Action task ) {
            // This is the same lock Update holds while it swaps and runs the queue. A call from
            // another thread during Update therefore waits until that batch is done. A null task
            // is dropped here and never queued.
            lock( mainThreadTasksLock ) {
                if( task != null ) {
                    mainThreadTasks.Add( task );
                }
            }
        }

        /// <summary>
        /// RemoveAll removes every request whose IsFinish is true and keeps the unfinished ones in
        /// their current order. Update calls this after each batch, and because it is public it can
        /// also be called directly.
        /// </summary>
        public static void RemoveFinishedUploads() {
            uploads.RemoveAll( ( x ) => x.IsFinish );
        }

        #endregion
    }
}
