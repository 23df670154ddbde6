/*
 * Builds chains of sequence decorators that fetch file lists and resources before a target
 * sequence runs. Each chain is assembled inside out: the target is wrapped first, and the
 * outermost decorator is returned. CreateOnlineLoginDecorator places sound loading, an optional
 * commentary download and header-list loading under a resource download, reading
 * Manager.IsMahjongRecoveryLogin and then clearing it. The menu helpers either pass straight to
 * the target through EmptyDecorator or build a download chain from the two static delegates, which
 * read local statuses only when invoked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using MJM.Sequence;
using UnityEngine;


namespace DLFileList
{
	/// <summary>
	/// ダウンロードファイルリストを見て、リソース、アドオンをダウンロードするデコレーターです。
	/// </summary>
	public class SequenceUtil<T> where T : SequenceManager< T >
        {
		/// <summary>
		/// Ids whose header lists are loaded after the menu download. Kept as a delegate so that a
		/// fresh list is produced on each invocation.
		/// </summary>
		static System.Func<List<Defines.FileListID> > createIdListFunc = () =>
                {
                    List<Defines.FileListID> list = new List<Defines.FileListID>();

                    list.Add(Defines.FileListID.BundleAssets);
                    list.Add(Defines.FileListID.BgmAssets);

                    return list;
                };

                /// <summary>
                /// Builds the menu download requests at the moment it is invoked. Only entries
                /// whose local status is NeedResourceCheck at that moment are included; if none
                /// qualify, the list is empty.
                /// </summary>
                static System.Func<List<DLFileListResourceDownloader.ReqArgs> > createReqListFunc = () =>
                {
                    List<DLFileListResourceDownloader.ReqArgs> list = new List<DLFileListResourceDownloader.ReqArgs>();


                    if (Manager.GetLocalStatus(Defines.FileListID.BundleAssets) == Manager.LocalStatus.NeedResourceCheck)
                    {
                        list.Add(Util.CreateDLFileListResourceDownloaderReqArgs(Defines.FileListID.BundleAssets));
                    }

                    if (Manager.GetLocalStatus(Defines.FileListID.BgmAssets) == Manager.LocalStatus.NeedResourceCheck)
                    {
                        DLFileListResourceDownloader.ReqArgs args;
                        // BGM is requested here with an empty item id list, unlike the login path,
                        // which passes the ids used by the rule kinds.
                        args = new DLFileListResourceDownloader.ReqArgs(Defines.FileListID.BgmAssets, 
                                                                        Util.GetAssetDLFileListFullPath(DLFileListReceiver.AssetFileListType.Bgm), 
                                                                        MJM.Delivery.FileType.Addon,
                                                                        new List<uint>());
                        list.Add(args);
                    }

                    List<DLFileListResourceDownloader.ReqArgs> deliveryFileList = Util.CreateDeliveryResourceReqArgs();

                    foreach (DLFileListResourceDownloader.ReqArgs req in deliveryFileList)
                    {
                        // Delivery and event entries are filtered by their own path-keyed status,
                        // not by a file list id.
                        if (Manager.GetLocalStatus_Event(req.Path) == Manager.LocalStatus.NeedResourceCheck)
                        {
                            list.Add(req);
                        }
                    }

                    return list;
                };



		/// <summary>
		/// Returns the outer DownloadFileListResourceDecorator for the online addon and bundle
		/// lists; every decorator built below ends up inside it as its target.
		/// </summary>
		public static SequenceDecorator<T> CreateOnlineLoginDecorator(SequenceBase<T> target, SequenceBase<T> onErrorSequence, T parent)
		{
			// 通常ログインのダウンロード
			List< DLFileListResourceDownloader.ReqArgs > reqList = new List< DLFileListResourceDownloader.ReqArgs >()
			{
				Util.CreateDLFileListResourceDownloaderReqArgs(Defines.FileListID.OnlineAddon),
				Util.CreateDLFileListResourceDownloaderReqArgs(Defines.FileListID.BundleAssets)
			};


			// BGM ダウンロード
                        if ( !MJM.GameModeUtil.IsOfflineMode() && !BribeVex.SpAPI.IsReplayGSE()) 
                        {
                                // 牌譜再生時、ゲスト時はBGMをダウンロードしない。

                                List<uint> bgm_id = new List<uint>();
 
                                // ゲームで利用するBGMのみ選択してダウンロードします。
                                const int RULEKIND_NUM = 8;
                                // Each of the eight rule kinds contributes its default and reach
                                // BGM ids. An id of 0 is skipped, and repeated ids are kept.
                                // Example: kind 0 giving 12 and 0 adds only 12.
                                for ( uint ruleKindNo = 0; ruleKindNo < RULEKIND_NUM; ruleKindNo++ )
				{
					uint defaultBgmId = SoundManager.getSetListBgmID( ruleKindNo, Sound.BgmKind.BGM_DEFAULT );
					uint reachBgmId   = SoundManager.getSetListBgmID( ruleKindNo, Sound.BgmKind.REACH_DEFAULT );
					
                                        if ( defaultBgmId > 0 )
                                        {
                                                bgm_id.Add( defaultBgmId );
                                        }

                                        if ( reachBgmId > 0 )
                                        {
                                                bgm_id.Add( reachBgmId );
                                        }
                                }


                                // The collected ids travel with the BGM request. In offline mode
                                // or during replay, this request is not added at all.
                                reqList.Add(new DLFileListResourceDownloader.ReqArgs(Defines.FileListID.BgmAssets, 
                                                                                     Util.GetAssetDLFileListFullPath(DLFileListReceiver.AssetFileListType.Bgm),
                                                                                     MJM.Delivery.FileType.Addon,
                                                                                     bgm_id));
			}

			// デリバリー追加リソースのダウンロード
			List< DLFileListResourceDownloader.ReqArgs > deliveryFileList = Util.CreateDeliveryResourceReqArgs();
			reqList.AddRange(deliveryFileList);


			// ダイアログ設定
			DLFileListResourceDownloader.DialogSetting dialogSetting = Util.CreateDLFileListResourceDownloaderDialogSetting(Defines.FileListID.OnlineAddon);


			// Config is loaded once here to decide whether the commentary download is added.
			Config.ConfigSetting configSetting = Config.ConfigWatcher.Load();

			// Innermost layer, directly around target. Each later step wraps whatever
			// afterDownloadDecorator currently holds, so each new layer sits outside the previous
			// one.
			SequenceBase<T> afterDownloadDecorator = new SoundFileListUpdateWaitCountDecorator<T>(target, parent);

			// サウンドリソースロードのデコレーター
			if ( Manager.IsMahjongRecoveryLogin )
			{
				// BGM item loading is added only on a recovery login.
				afterDownloadDecorator = new Sound.LoadBgmItemDecorator<T>(afterDownloadDecorator, parent);
			}

			// 解説・実況リソースダウンロードのデコレーター
			if ( Manager.IsMahjongRecoveryLogin && configSetting.Addon.CommentEnable != Config.AddonEnable.Off ){
				// Commentary chain, from outermost in: commentary download, header-list load for
				// bundle, BGM and commentary, comment voice load, then the layers built earlier.
				SequenceBase<T> loadHeaderSequence = new Sound.LoadCommentVoiceDecorator<T>(afterDownloadDecorator, parent);

				var headerListFuncCommentary = new List< Defines.FileListID >();
				headerListFuncCommentary.Add(Defines.FileListID.BundleAssets);
				headerListFuncCommentary.Add(Defines.FileListID.BgmAssets);
				headerListFuncCommentary.Add(Defines.FileListID.CommentaryAssets);

				loadHeaderSequence = new LoadAssetHeaderListDecorator< T >(loadHeaderSequence, headerListFuncCommentary, parent);

				DLFileListResourceDownloader.DialogSetting dialogSettingCommentary = Util.CreateDLFileListResourceDownloaderDialogSetting(Defines.FileListID.CommentaryAssets);

				List< DLFileListResourceDownloader.ReqArgs > commentaryReqList = new List< DLFileListResourceDownloader.ReqArgs >()
	    			{
		    			Util.CreateDLFileListResourceDownloaderReqArgs(Defines.FileListID.CommentaryAssets)
			    		};

		    		// The commentary download passes true, where the main download at the end
		    		// passes false, and it uses its own dialog setting.
		    		afterDownloadDecorator = new DownloadFileListResourceDecorator<T>(loadHeaderSequence, onErrorSequence, true, commentaryReqList, dialogSettingCommentary, parent);
			}
		    	else{
				// Without commentary, only the bundle and BGM header lists are loaded.
				var headerListFunc = new List< Defines.FileListID >();
				headerListFunc.Add(Defines.FileListID.BundleAssets);
				headerListFunc.Add(Defines.FileListID.BgmAssets);
				afterDownloadDecorator = new LoadAssetHeaderListDecorator<T>(afterDownloadDecorator, headerListFunc, parent);
		    	}

			// ダウンロードデコレーター生成
			Manager.IsMahjongRecoveryLogin = false;
			// IsMahjongRecoveryLogin was cleared just above, after its last read, so a later call
			// builds the chain without the recovery-only layers. This outer decorator covers the
			// online addon, bundle, optional BGM and delivery entries.
			DownloadFileListResourceDecorator<T> decorator = new DownloadFileListResourceDecorator<T>(afterDownloadDecorator, onErrorSequence, false, reqList, dialogSetting, parent);

		    	return decorator;
		}

		/// <summary>
		/// 更新ダウンロード対象のアドオンをダウンロードするデコレーターを作ります。
		/// 「更新ダウンロード対象があるかどうかを確認する」デコレーターの後に利用してください。
		/// </summary>
                public static SequenceDecorator< MenuSequenceManager > CreateUpdatedAddonsDownloadDecorator(SequenceBase< MenuSequenceManager > target, SequenceBase< MenuSequenceManager > onErrorSequence, MenuSequenceManager parent)
                {
			// Outside offline mode, and once the main menu has been passed, the update download
			// runs. Otherwise EmptyDecorator hands control to target without downloading.
			if (!MJM.GameModeUtil.IsOfflineMode() &&
                            parent.IsPassedMainMenu )
			{
				return CreateUpdatedAddonsDownloadDecorator_MyItem(target, onErrorSequence, parent);
			}
			else
			{
				return new EmptyDecorator< MenuSequenceManager >(target, parent);
			}
		}

                /// <summary>
		/// マイアイテム画面から呼ぶときはこちらを使って下さい
		/// </summary>
                public static SequenceDecorator< MenuSequenceManager > CreateUpdatedAddonsDownloadDecorator_MyItem(SequenceBase<MenuSequenceManager> target, SequenceBase<MenuSequenceManager> onErrorSequence, MenuSequenceManager parent)
                {
                    // ダイアログ設定
                    DLFileListResourceDownloader.DialogSetting dialogSetting = Util.CreateUpdatedDLFileListResourceDownloaderDialogSetting();

                    // After the download, header lists are loaded for bundle and BGM, using the
                    // shared delegate.
                    var _target = new LoadAssetHeaderListDecorator<MenuSequenceManager>(target, createIdListFunc, parent);

                    // ダウンロードデコレーター生成
                    SequenceDecorator<MenuSequenceManager> decorator = new DownloadFileListResourceDecorator<MenuSequenceManager>(_target, onErrorSequence, false, createReqListFunc, dialogSetting, parent);

                    return decorator;
                }

		/// <summary>
		/// ダウンロードをスキップして次に進むためのデコレーターです。
		/// </summary>
		private class EmptyDecorator< T1 > : SequenceDecorator< T1 > where T1 : SequenceManager< T1 >
		{
			/// <summary>
			/// Stays false until base.OnEntry has returned, so IsFinish cannot report completion
			/// before the target has been entered.
			/// </summary>
			private bool	 isTargetBegin = false;

			public EmptyDecorator(SequenceBase< T1 > target, T1 parent) : base(target, parent)
			{
			}

			public override bool    IsFinish()
			{
				if (!isTargetBegin)	{ return false; }

				return base.IsFinish() ;
			}

			public override void    OnEntry()
			{
				base.OnEntry();

				isTargetBegin = true;
			}

		}

                /// <summary>
                /// 更新ダウンロード対象のファイルリストを監視開始するデコレーターです。
                /// </summary>
                public class RestartFileListObservationDecorator : SequenceDecorator<MenuSequenceManager>
                {
                    private bool isTargetBegin = false;

                    public RestartFileListObservationDecorator(SequenceBase<MenuSequenceManager> target, MenuSequenceManager parent) : base(target, parent)
                    {
                    }

                    public override bool IsFinish()
                    {
                        if (!isTargetBegin) { return false; }
                        return base.IsFinish();
                    }

                    public override void OnEntry()
                    {
                        // Observation restarts only when the parent wants file-list updates and
                        // the bundle assets are already Completed; in either case the target is
                        // then entered.
                        if (this.parent.IsUpdateFileList && Manager.GetLocalStatus(Defines.FileListID.BundleAssets) == Manager.LocalStatus.Completed)
                        {
                            this.parent.RestartObserverUpdateFileList();
                        }
                        base.OnEntry();
                        isTargetBegin = true;
                    }

                }


	}

}
