/*
 * Runs the user-facing cache clear. A confirm dialog hands the pressed button to a callback, and
 * the default callback starts a coroutine that deletes downloaded files under persistentDataPath
 * behind a touch mask. Finishing calls a second callback, whose default opens a completion dialog;
 * tapping it calls a third callback, empty by default. The three callbacks come from
 * CacheClearManagerOption, so callers can replace any step while the rest keep their defaults.
 * Dispose stops the coroutine and closes the mask and any open dialogs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MJM.SystemUI;
using MJM.Item;
using Menu;
using AEWidget.Generic;
using Sound;

namespace MJM
{
	/// <summary>
	/// キャッシュクリアの管理を行うクラス.
	/// 
	/// 処理の概要.
	/// 1. キャッシュクリア実行の最終確認ダイアログを表示.
	/// 2. キャッシュクリア実行.
	/// 3. キャッシュクリア実行完了ダイアログを表示.
	/// 4. 完了ダイアログをタップしたらこのクラスの破棄.
	/// </summary>
	public class CacheClearManager:System.IDisposable
	{
		public delegate void CompleteDelegate(CacheClearManager manager);
		public delegate void ExecCheckDialogDelegate(CacheClearManager manager,MessageDialog.ButtonType button);
		public delegate void CompleteCheckDialogDelegate(CacheClearManager manager);
		
		public CacheClearManager(CacheClearManagerOption option=null)
		{
			isDispose=false;
			// Each null delegate in the passed option is swapped for its default separately, so a
			// caller may override just one step. A fresh option object is stored in both cases.
			_option=option!=null
							?	new CacheClearManagerOption(option.completeDelegate??new CompleteDelegate(DefaultCompleteCacheClearDelegate),
															option.execCheckDialogDelegate??new ExecCheckDialogDelegate(DefaultExecCheckDialogDelegate),
															option.completeCheckDialogDelegate??new CompleteCheckDialogDelegate(DefaultCompleteCheckDialogDelegate))
							:	new CacheClearManagerOption(new CompleteDelegate(DefaultCompleteCacheClearDelegate),
															new ExecCheckDialogDelegate(DefaultExecCheckDialogDelegate),
															new CompleteCheckDialogDelegate(DefaultCompleteCheckDialogDelegate));
		}
		
		public bool isDispose {get; private set;}
		
		/// <summary>
		/// Deletes files recursively but keeps every directory, so the folder tree stays in place,
		/// empty. A path naming a file is deleted directly and a missing path is ignored; for
		/// example, the headerlist.json entry in CacheClearAddon takes the file branch.
		/// </summary>
		public static void DeleteFilesInDirectory(params string[] in_directoryPaths)
		{
			foreach(string directoryPath in in_directoryPaths){
				if(System.IO.Directory.Exists(directoryPath)==true){
					string[] directoryPaths = System.IO.Directory.GetDirectories(directoryPath);
					string[] files = System.IO.Directory.GetFiles(directoryPath);
					foreach(string filePath in files){
						if(System.IO.File.Exists(filePath)==true){
							System.IO.File.Delete(filePath);
						}
					}
					DeleteFilesInDirectory(directoryPaths);
				}else if(System.IO.File.Exists(directoryPath)==true){
					System.IO.File.Delete(directoryPath);
				}
			}
		}
		
		public void Dispose()
		{
			if(!isDispose){
				// Stopping the task mid-run leaves deletions already done in place and skips the
				// completion callback.
				if(_task!=null){
					CoroutineBeh.StopCoroutine(_task);
					_task=null;
				}
				
				if(_nowLoading!=null){
					_nowLoading.Dispose();
					_nowLoading=null;
				}
				
				if(_checkDialog!=null){
					_checkDialog.Dispose();
					_checkDialog=null;
				}
				
				if(_completeDialog!=null){
					_completeDialog.Dispose();
					_completeDialog=null;
				}
				
				_option=null;
			}
		}
		
		public void StartConfirmSequence()
		{
			ShowDialogOfCacheClaerExecCheck();
		}
		
		public void ShowDialogOfCacheClaerExecCheck()
		{
			// A second call while the dialog is open does nothing, so only one confirm dialog
			// exists at a time.
			if(_checkDialog==null){
				_checkDialog=new MessageDialog_IgnoreBackKey(CHECK_DIALOG_MESSAGE,
					                                               	new MessageDialog.ButtonType[]{MessageDialog.ButtonType.OK,MessageDialog.ButtonType.Cancel});

	        	_checkDialog.OnPush.AddOnceEventListener((btn)=>
	       	 	{
					// The callback runs before the dialog is disposed; with the default callback,
					// OK starts the clearing task and Cancel just closes.
					_option.execCheckDialogDelegate(this,btn);
	        		_checkDialog.Dispose();
					_checkDialog=null;
	       	 	});
			}
		}
		
		public void ShowDialogOfCompleteCheckCacheClear()
		{
			if(_completeDialog==null){
				_completeDialog=new MessageDialog_IgnoreBackKey(COMPLETE_DIALOG_MESSAGE,
					                                                new MessageDialog.ButtonType[]{MessageDialog.ButtonType.OK});

	        	_completeDialog.OnPush.AddOnceEventListener((btn)=>
	       	 	{
					_option.completeCheckDialogDelegate(this);
					// The callback may dispose this manager, which already disposes and nulls
					// _completeDialog, so it is checked again.
					if(_completeDialog!=null){
	        			_completeDialog.Dispose();
						_completeDialog=null;
					}
	       	 	});
			}
		}
		
		public void RequestCacheClear()
		{
			// Each call starts a new task and overwrites _task, so Dispose can stop only the
			// latest one.
			_task=CoroutineBeh.StartCoroutine(CacheClearTask());
		}
		
		private static readonly string CHECK_DIALOG_MESSAGE="キャッシュデータをクリアしますか？\nプレイデータには影響ありません。";
		private static readonly string COMPLETE_DIALOG_MESSAGE="キャッシュデータをクリアしました。";
		
		private UnityEngine.Coroutine _task=null;
		
		private CacheClearManagerOption _option=null;
		
		private void DefaultExecCheckDialogDelegate(CacheClearManager manager,MessageDialog.ButtonType btn)
		{
			if(btn==MessageDialog.ButtonType.OK){
				RequestCacheClear();
			}
		}
		
		private void DefaultCompleteCacheClearDelegate(CacheClearManager manager)
		{
			ShowDialogOfCompleteCheckCacheClear();
		}
		
		private void DefaultCompleteCheckDialogDelegate(CacheClearManager manager)
		{
			
		}
		
		private NowLoadingWithTouchMask _nowLoading=null;
		
		private MessageDialog_IgnoreBackKey _checkDialog=null;
		
		private MessageDialog_IgnoreBackKey _completeDialog=null;
		
		private IEnumerator CacheClearTask()
		{
			// The mask stays up through the four deletion steps and the download list reset, and
			// is removed before the completion callback runs.
			using(_nowLoading=new NowLoadingWithTouchMask()){
				yield return CacheClearAddon();
				yield return CacheClearAddonSound();
				yield return CacheClearDelivery();
				yield return CacheClearImageCache();
				DLFileList.Manager.Reset();
			}
			
			_task=null;
	        _option.completeDelegate(this);
		}
		
		private IEnumerator CacheClearAddon()
		{
			string[] removePaths =new string[]{
				Application.persistentDataPath + "/DLResources/headerlist.json",
				Application.persistentDataPath + "/DLResources/Addon",
			};
			DeleteFilesInDirectory(removePaths);
			yield return null;
		}
		
		private IEnumerator CacheClearAddonSound()
		{
			// Loaded sounds and assets are released before their AssetBundles folder is emptied.
			CommentVoiceLoader.DisposeLoadedSounds();
			CommentVoiceAssetBundleLoader.DisposeLoadedAssets();
			
			string[] removePaths=new string[]{Application.persistentDataPath + "/DLResources/AssetBundles"};
			DeleteFilesInDirectory(removePaths);
			
			yield break;
		}
		
		private IEnumerator CacheClearDelivery()
		{
			string[] dirPaths=new string[]{Application.persistentDataPath + "/DLResources/Delivery"};
			DeleteFilesInDirectory(dirPaths);
			
			yield break;
		}
		
		private IEnumerator CacheClearImageCache()
		{
			// Yields what DeleteAllLocalItemResource returns, so the task waits on it before the
			// mask comes down.
			yield return global::MJM.Item.LocalItemDB.DeleteAllLocalItemResource();
		}
	}
}
