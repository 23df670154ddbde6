/*
 * Manual test harness for file-set loading, in which five coroutines run side by side, each
 * waiting for its own key. L loads the YAKU file set and starts one looping player on it, and U
 * disposes that player and unloads the set. C asks Unity to unload unused assets. F loads a file
 * set from the persistent data folder and plays its BG composition, and G disposes that player and
 * unloads it. After each action a coroutine pauses half a second before polling its key again.
 */
using UnityEngine;
using System.Collections;

using DraveBex;
using DraveBex.SpriteDB;
using DraveBex.FileManage;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

public class TestDraveBexFileManager : MonoBehaviour
{
	private AEPlayer player;
	private AEFileSetManager loadFromFileManager;
	private AEPlayer loadFromAuthPlayer;

	void Start()
	{
		StartCoroutine(this.loadingTask());
		StartCoroutine(this.unloadingTask());
		StartCoroutine(this.cleanup());
		StartCoroutine(this.loadFromTask());
		StartCoroutine(this.unloadFromTask());
	}
	
	private IEnumerator loadingTask()
	{
		while (true)
		{
			UnityEngine.Debug.Log("start loadingTask");
			// Polls once per frame; GetKey stays true while the key is held, so holding it past
			// the half-second pause repeats the action.
			while (!UnityEngine.Input.GetKey(UnityEngine.KeyCode.L))
			{
				yield return new WaitForEndOfFrame();
			}
			FileSets.GAME.YAKU.Load();
			UnityEngine.Debug.Log("Fileset.Load requested.");
			// Waits while a load is in progress; if loading stops without IsLoaded becoming true,
			// the player step below is skipped.
			while (!FileSets.GAME.YAKU.IsLoaded && FileSets.GAME.YAKU.IsLoading)
			{
				yield return new WaitForEndOfFrame();
			}
			// Only one player is created; pressing L again while it exists calls Load again but
			// keeps the existing player.
			if (this.player == null  && FileSets.GAME.YAKU.IsLoaded)
			{
				this.player = AEItemCreator.CreateAEItem<AEPlayer>("hoge", AEFunctions.GetAEManager(AEScreens.User));
				this.player.composition = FileSets.GAME.YAKU.FileSet.NewComposition(FileSets.GAME.YAKU.CompList.YAKU);
				this.player.wrapMode = AEU.WrapMode.Loop;
				this.player.Play();
				if (FileSets.GAME.YAKU.FileSet.Contain("YAKU"))
				{
					UnityEngine.Debug.LogWarning("exist");
				}
				if (!FileSets.GAME.YAKU.FileSet.Contain("yaku"))
				{
					UnityEngine.Debug.LogWarning("not exist");
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	private IEnumerator unloadingTask()
	{
		while (true)
		{
			UnityEngine.Debug.Log("start unloadingTask");
			while (!UnityEngine.Input.GetKey(UnityEngine.KeyCode.U))
			{
				yield return new WaitForEndOfFrame();
			}
			// Clearing the field after Dispose lets the next L press create a fresh player.
			if (this.player != null)
			{
				this.player.Dispose();
				this.player = null;
			}
			FileSets.GAME.YAKU.Unload();
			UnityEngine.Debug.Log("Fileset.Unload requested.");
			while (FileSets.GAME.YAKU.IsLoaded)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	private IEnumerator cleanup()
	{
		while (true)
		{
			UnityEngine.Debug.Log("start cleanupTask");
			while (!UnityEngine.Input.GetKey(UnityEngine.KeyCode.C))
			{
				yield return new WaitForEndOfFrame();
			}
			// The pause only starts once the unload operation reports done.
			UnityEngine.AsyncOperation ao = Resources.UnloadUnusedAssets();
			UnityEngine.Debug.Log("cleanup requested");
			while (!ao.isDone)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	private IEnumerator loadFromTask()
	{
		while (true)
		{
			UnityEngine.Debug.Log("start loadFrom task");
			while (!UnityEngine.Input.GetKey(UnityEngine.KeyCode.F))
			{
				yield return new WaitForEndOfFrame();
			}
			// The manager is created once and reused, so later F presses load from the same path
			// into the same manager.
			if (this.loadFromFileManager == null)
			{
				this.loadFromFileManager = new AEFileSetManager("GAME/JUJU");
			}
			this.loadFromFileManager.LoadFrom(Application.persistentDataPath + "/AE");
			UnityEngine.Debug.Log("LoadFrom requested.");
			while (!this.loadFromFileManager.IsLoaded && this.loadFromFileManager.IsLoading)
			{
				yield return new WaitForEndOfFrame();
			}
			if (this.loadFromAuthPlayer == null && this.loadFromFileManager.IsLoaded)
			{
				this.loadFromAuthPlayer = AEItemCreator.CreateAEItem<AEPlayer>("piyo", AEFunctions.GetAEManager(AEScreens.User));
				this.loadFromAuthPlayer.composition = this.loadFromFileManager.FileSet.NewComposition("BG");
				this.loadFromAuthPlayer.wrapMode = AEU.WrapMode.Loop;
				this.loadFromAuthPlayer.Play();
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
	
	private IEnumerator unloadFromTask()
	{
		while (true)
		{
			UnityEngine.Debug.Log("start unloadFrom Task");
			while (!UnityEngine.Input.GetKey(UnityEngine.KeyCode.G))
			{
				yield return new WaitForEndOfFrame();
			}
			if (this.loadFromAuthPlayer != null)
			{
				this.loadFromAuthPlayer.Dispose();
				this.loadFromAuthPlayer = null;
			}
			// Guards against G being pressed before any F press has created the manager.
			if (this.loadFromFileManager != null)
			{
				this.loadFromFileManager.Unload();
				UnityEngine.Debug.Log("Unload (loadFrom) requested.");
				while (this.loadFromFileManager.IsLoaded)
				{
					yield return new WaitForEndOfFrame();
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
	}
}
