/*
 * Loads the commentary voice addon sounds into the SYSTEM_COMMENTARY scope through the
 * AddonSoundLoader base and reports progress through IsDLDone and IsReady. LoadFromDLResources
 * starts a coroutine: in test mode it loads every commentary voice, otherwise only files matching
 * regex patterns for the current host and then the current commentator, waiting each frame while
 * the base loader is busy. A successful load sets the static IsLoadRequestLocked, so later calls
 * on any instance report done and ready without loading again. A cancel or an error disposes the
 * loaded sounds and unlocks, as does DisposeLoadedSounds, so the next call loads again.
 */
using System.Collections;
using System.Collections.Generic;
using Commentary;
using UnityEngine;
using System.Text.RegularExpressions;

namespace Sound {
/// <summary>
/// 一般公開用：コメント音声ローダー
/// 呼ぶ時は□□□□□Utilを呼ぶようにしましょう
/// ex : var loader = new CommentVoiceLoader();
/// ex : loader.LoadFromDLResources();
/// </summary>
public class CommentVoiceLoader : AddonSoundLoader
{
	/// <summary>
	/// ダウンロードが完了したかどうか
	/// </summary>
	public bool IsDLDone { get; private set; }

	/// <summary>
	/// True only after a successful load; IsDLDone is also set on cancel or error, so callers need
	/// both to tell success from failure.
	/// </summary>
	public bool IsReady { get; private set; }

	/// <summary>
	/// 現時点のロックの状態
	/// </summary>
	public static bool IsLoadRequestLocked { get; private set; }

	public CommentVoiceLoader():base(AddonSoundInfo.SoundGroup.COMMENTARY)
	{
		// ロック
		IsLoadRequestLocked = false;
	}

	/// <summary>
	/// ロードの完了後、使わなくなったtableを破棄する
	/// </summary>
	public static void DisposeLoadedSounds()
	{
		SoundManager.disposeSystemCommentarySE();
		IsLoadRequestLocked = false; // ロック解除
	}

	/// <summary>
	/// アドオン実行
	/// </summary>
	public void LoadFromDLResources()
	{
		// DL完了済み
		if(IsLoadRequestLocked)
		{
			// Sounds from an earlier successful load are still held, so this instance reports
			// completion at once.
			IsDLDone = true;
			IsReady = true;
			return;
		}
		// 初期化
		IsDLDone = false;
		IsReady = false;

		if(DispConfig.getStartupMode() == DispConfig.StartupMode.TEST_MODE)
		{
			GlobalSceneManager.StartGlobalCoroutine(loadAllTask());
		}
		else
		{
			GlobalSceneManager.StartGlobalCoroutine(loadTask());
		}
	}

	/// <summary>
	/// 音声テストメニュー用
	/// </summary>
	private IEnumerator loadAllTask()
	{
		LoadFromDLResources(AddonSoundInfo.SoundCategory.VOICE, SoundManager.SoundDataScope.SYSTEM_COMMENTARY);
		while(IsLoading)
		{
			yield return new WaitForEndOfFrame();
		}
		IsDLDone = true;
		if(IsCancelled || IsError)
		{
			DisposeLoadedSounds();
			yield break;
		}
		else
		{
			IsReady = true;
			IsLoadRequestLocked = true;
		}
	}



	/// <summary>
	/// 実行処理
	/// </summary>
	private IEnumerator loadTask()
	{
		// ------- ホスト
		var host_pattern = CommentVoiceUtil.GetHostAssetFileMatchPatternString(Manager.CurrentHost);
		// ホストは必要ないことがあるようだが･････
		if(!string.IsNullOrEmpty(host_pattern))
		{
			var host_order = new AddonSoundDefines.MatchPatternOrder(AddonSoundDefines.MatchPatternCheckType.Regex, host_pattern);
			LoadFromDLResources(AddonSoundInfo.SoundCategory.VOICE, SoundManager.SoundDataScope.SYSTEM_COMMENTARY, host_order);
			while(IsLoading)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		// A failed or cancelled host load stops before the commentator step and frees whatever was
		// loaded.
		if(IsCancelled || IsError)
		{
			DisposeLoadedSounds();
			IsDLDone = true;
			yield break;
		}
		// ------ 解説
		var commentator_pattern = CommentVoiceUtil.GetCommentatorAssetFileMatchPatternString(Manager.CurrentCommentator);
		// ロード
		if(!string.IsNullOrEmpty(commentator_pattern))
		{
			var commentator_order = new AddonSoundDefines.MatchPatternOrder(AddonSoundDefines.MatchPatternCheckType.Regex, commentator_pattern);
			LoadFromDLResources(AddonSoundInfo.SoundCategory.VOICE, SoundManager.SoundDataScope.SYSTEM_COMMENTARY, commentator_order);
			while(IsLoading)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		// 終了処理
		IsDLDone = true;
		// IsDLDone is set before the outcome check so waiters stop on failure too, while IsReady
		// stays false in that case.
		if(IsCancelled || IsError)
		{
			DisposeLoadedSounds();
			yield break;
		}
		else
		{
			IsReady = true;
			IsLoadRequestLocked = true;
		}
	}
}
}
