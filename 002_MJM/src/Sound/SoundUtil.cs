/*
 * Helpers for the menu BGM and for the step that downloads commentary assets.
 * CreateAssetSoundsDownloadDecorator wraps a menu sequence. In offline mode, or before the main
 * menu has been passed, it returns a pass-through decorator. Otherwise it returns a download
 * decorator that gets its work from createIdListFunc and createReqListFunc. Both of those return
 * an empty list when the comment addon is set to Off in the config.
 */
using DLFileList;
using static DLFileList.Defines;
using Menu;
using MJM;
using MJM.Sequence;
using System.Collections.Generic;

namespace Sound {
	public static class SoundUtil {
		/// <summary>
		/// BGMをロードとリクエストする
		/// </summary>
		public static void loadAndRequestMenuBGM_IfIsNotPlaying() {
			// Returns early so that BGM already playing is not loaded and started again.
			if( SoundManager.isPlayingSystemBGM() )
				return;

			SoundManager.loadSystemBGM( SoundDefines.MENU_BGM_PATH );
			SoundManager.requestSystemBGM_IntroLoop( SoundDefines.MENU_SELECTOR_BGM,
													 SoundManager.SourceCategory.BGM,
													 0.0f,
													 null,
													 SoundDefines.MENU_SELECTOR_BGM_LOOP_SIZE,
													 true );
		}


		public static void disposeMenuBGM() {
			SoundManager.disposeSystemBGM();
		}


		/// <summary>
		/// BGMをリクエストする
		/// </summary>
		public static void requestMenuBGM_IfIsNotPlaying() {
			if( SoundManager.isPlayingSystemBGM() )
				return;

			SoundManager.requestSystemBGM_IntroLoop( SoundDefines.MENU_SELECTOR_BGM,
													 SoundManager.SourceCategory.BGM,
													 0.0f,
													 null,
													 SoundDefines.MENU_SELECTOR_BGM_LOOP_SIZE,
													 true );
		}


		public static SequenceDecorator<MenuSequenceManager> CreateAssetSoundsDownloadDecorator( SequenceBase<MenuSequenceManager> target,
																								 MenuSequenceManager parent ) {
			if( GameModeUtil.IsOfflineMode() ) {
				// Offline mode never downloads, so the target sequence is wrapped without any
				// download step.
				return new EmptyDecorator<MenuSequenceManager>( target, parent );
			}

			if( parent.IsPassedMainMenu ) {
				DLFileListResourceDownloader.DialogSetting dialogSetting = Util.CreateDLFileListResourceDownloaderDialogSetting( FileListID.CommentaryAssets );

				// The asset-header loader sits innermost around the target and the download
				// decorator wraps it. MainMenu.Create(parent) is passed along with them.
				return new DownloadFileListResourceDecorator<MenuSequenceManager>(
					new LoadAssetHeaderListDecorator<MenuSequenceManager>( target, createIdListFunc, parent ),
					MainMenu.Create( parent ),
					true,
					createReqListFunc,
					dialogSetting,
					parent );
			}

			// メインメニューを通過 (していない).
			return new EmptyDecorator<MenuSequenceManager>( target, parent );
		}

		/// <summary>
		/// DL
		/// </summary>
		/// <returns></returns>
		private static List<DLFileListResourceDownloader.ReqArgs> createReqListFunc() {
			List<DLFileListResourceDownloader.ReqArgs> reqList = new List<DLFileListResourceDownloader.ReqArgs>();

			// 設定で OFF 設定かを持っているならばどの時点の処理かに関わらず、処理をスキップ.
			var config = Config.ConfigWatcher.Load();

			if( config.Addon.CommentEnable == Config.AddonEnable.Off ) {
				return reqList;
			}

			// A request is added only while the local copy is not Completed. Once the download has
			// finished, the list stays empty.
			if( Manager.GetLocalStatus( FileListID.CommentaryAssets ) != Manager.LocalStatus.Completed ) {
				reqList.Add( Util.CreateDLFileListResourceDownloaderReqArgs( FileListID.CommentaryAssets ) );
			}

			return reqList;
		}

		private static List<FileListID> createIdListFunc() {
			List<FileListID> list = new List<FileListID>();

			var config = Config.ConfigWatcher.Load();

			if (config.Addon.CommentEnable == Config.AddonEnable.Off)
			{
				return list;
			}

			list.Add( FileListID.CommentaryAssets );

			return list;
		}

		/// <summary>
		/// 素通りデコレータ
		/// </summary>
		/// <typeparam name="T"></typeparam>
		private class EmptyDecorator<T> : SequenceDecorator<T> where T : SequenceManager<T> {
			/// <summary>
			/// Stays false until OnEntry runs, so IsFinish cannot report the sequence finished
			/// before it has been entered.
			/// </summary>
			bool isTargetBegin = false;

			public EmptyDecorator( SequenceBase<T> target, T parent ) : base( target, parent ) { }

			/// <summary>
			/// 終了判定
			/// </summary>
			/// <returns></returns>
			public override bool IsFinish() {
				if( !isTargetBegin ) {
					return false;
				}

				return base.IsFinish();
			}

			/// <summary>
			/// 状態遷移に入った際に通る関数
			/// </summary>
			public override void OnEntry() {
				base.OnEntry();

				isTargetBegin = true;
			}
		}
	}
}
