/*
 * Provides build helpers. GetScenePaths maps each SceneName value to a scene asset path.
 * AddonStash moves the main and Selnolix add-on folders out of StreamingAssets into stash folders,
 * and moves them back when disposed or finalized. Wrap a build in a using block of AddonStash so
 * the folders return afterwards; the flag constructor may skip stashing, depending on the build
 * type and defines.
 */
using UnityEngine;

using System.Collections.Generic;
using System.IO;

namespace MJM.Build
{
	public static class Util 
	{
		public static string[] GetScenePaths(bool sceneLoader=false)
		{
			SceneName[] sceneNames=(SceneName[])System.Enum.GetValues(typeof(SceneName));
			
			List<string> scenePaths=new List<string>();
			
			for (int i = 0; i < sceneNames.Length; i++) {
				// The loop index is compared with enum values, which matches only while SceneName
				// runs 0, 1, 2 and so on in declaration order. Without sceneLoader, Boot takes the
				// ordinary branch below.
				if(i==(int)SceneName.Boot && sceneLoader){
					scenePaths.Add("Assets/MJM/Scenes/"+sceneNames[i]+"/BootSceneLoader.unity");
				}else if(i==(int)SceneName.SelnolixGameImpl){
					scenePaths.Add("Assets/Selnolix/SelnolixGameImpl.unity");
				}else{
					bool mjmCasino_Scene=i==(int)SceneName.TimeToSpinDouble
						                                    	|| i==(int)SceneName.TimeToSpinWild
						                                    	|| i==(int)SceneName.TimeToSpinRush
						                                    	|| i==(int)SceneName.TimeToSpinExtreme
						                                    	|| i==(int)SceneName.JokersDouble
						                                    	|| i==(int)SceneName.JokersWild
						                                    	|| i==(int)SceneName.SelnolixGame;
					
					string path="Assets/MJM/Scenes/";
					if(mjmCasino_Scene){
						path+="Casino/";
					}
					// For example, JokersWild gives
					// Assets/MJM/Scenes/Casino/JokersWild/JokersWild.unity, while a non-casino
					// scene skips the Casino/ segment.
					scenePaths.Add(path+sceneNames[i]+"/"+sceneNames[i]+".unity");
				}
			}
			
			return scenePaths.ToArray();
		}
	
		public class AddonStash:System.IDisposable
		{
			private static readonly string AddonDir="Assets/StreamingAssets/Addon";
			/// <summary>
			/// Stash paths are relative, so they resolve against the process working directory
			/// rather than under Assets.
			/// </summary>
			private static readonly string StashDir="AddonStash";
			private static readonly string SelnolixAddonDir="Assets/StreamingAssets/"+Selnolix.SelnolixAssetUtil.SELNOLIX_ASSET_DIR_IN_STREAMING_ASSETS;
			private static readonly string SelnolixStashDir="SelnolixAddonStash";
			private bool disposed=false;

			public AddonStash()
			{
				moveToStash();
			}

			public AddonStash(bool isRelease,string[] activeScriptCompilationDefines=null)
			{
				// Stashing is skipped only for a non-release build whose define check finds
				// USE_STREAMING_ASSETS_ADDON_FILE.
				if(!isRelease && !IsDeleteAddoon(activeScriptCompilationDefines)){
					return;
				}

				moveToStash();
			}

			private void moveToStash()
			{
				if(!Directory.Exists(AddonDir)){
					Debug.LogError(AddonDir+" not found!");
				}
				else{
					// Directory.Move fails when the destination exists, so any existing stash
					// folder is deleted first.
					if(Directory.Exists(StashDir)){
						Directory.Delete(StashDir,true);
					}
					
					Debug.Log("Move addon dir to stash dir");
					Directory.Move(AddonDir,StashDir);
				}


				if(!Directory.Exists(SelnolixAddonDir)){
					Debug.LogError(SelnolixAddonDir+" not found!");
				}
				else{
					if(Directory.Exists(SelnolixStashDir)){
						Directory.Delete(SelnolixStashDir,true);
					}
					Debug.Log("Move selnolix addon dir to stash dir");
					Directory.Move(SelnolixAddonDir,SelnolixStashDir);
				}
			}

			public void Dispose()
			{
				// The flag makes the restore run once, and SuppressFinalize stops the finalizer
				// from moving the folders a second time.
				if(!disposed){
					disposed=true;
					dispose();
					System.GC.SuppressFinalize(this);
				}
			}

			/// <summary>
			/// Moves both the main add-on stash and the Selnolix stash back to StreamingAssets.
			/// </summary>
			private void dispose()
			{
				if(!Directory.Exists(StashDir)){
					Debug.LogError(StashDir+" not found!");
				}
				else{
					Debug.Log("Move stash dir to addon dir");
					Directory.Move(StashDir,AddonDir);
				}

				if(!Directory.Exists(SelnolixStashDir)){
					Debug.LogError(SelnolixStashDir+" not found!");
				}
				else{
					Debug.Log("Move selnolix stash dir to addon dir");
					Directory.Move(SelnolixStashDir,SelnolixAddonDir);
				}
			}
			
			~AddonStash()
			{
				dispose();
			}

			private bool IsDeleteAddoon(string[] activeScriptCompilationDefines)
			{
				// Returns false when the define is found. When smcs.rsp exists it is the only
				// source checked, matching anywhere in its text. The passed define list is read
				// only when that file is absent and needs an exact entry.
				bool isRelease=true;
				if(System.IO.File.Exists(Application.dataPath+"/smcs.rsp")){
					StreamReader sr = new StreamReader(Application.dataPath+"/smcs.rsp");
					string text= sr.ReadToEnd();
					sr.Close();
					Debug.Log("text : "+text);
					if(!string.IsNullOrEmpty(text)){
						if(text.Contains("USE_STREAMING_ASSETS_ADDON_FILE")){
							isRelease=false;
							Debug.Log("USE_STREAMING_ASSETS_ADDON_FILE!");
						}
					}
				}
				else{
					Debug.Log("!File.Exists : "+Application.dataPath+"/smcs.rsp");
					if(activeScriptCompilationDefines!=null)
					{
						foreach(var symbols in activeScriptCompilationDefines)
						{
							Debug.Log("symbols: "+ symbols);
							if( symbols.Equals("USE_STREAMING_ASSETS_ADDON_FILE") ){
								isRelease=false;
								Debug.Log("USE_STREAMING_ASSETS_ADDON_FILE!");
								break;
							}
						}
					}
				}

				return isRelease;
			}
		}
	}
}
