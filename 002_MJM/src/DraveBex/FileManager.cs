/*
 * Loads AEAuthFileSet assets through Impl.LoadFileAssets and makes compositions from them;
 * LoadComposition returns null for a null set or name or when NewComposition gives nothing.
 */
using UnityEngine;

using DraveBex.FileManage;
using DraveBex;

namespace DraveBex {
	public static class FileManager {
		
		public static AEAuthFileSet LoadFileAssets(string aeAuthName) {
			return Impl.LoadFileAssets(aeAuthName);
		}

		public static AE.IComposition LoadComposition(AEAuthFileSet fileAssets, string compName) {

			if (fileAssets == null) {
				return null;
			}

			if (compName == null) {
				return null;
			}
			
			AE.IComposition composition = fileAssets.NewComposition(compName);
			
			if (composition == null) {
				return null;
			}

			return composition;
		}
		
		public static AE.IComposition LoadComposition(string aeSetName,string compName) {

			// The set is loaded again on every call.
			AEAuthFileSet fileAssets = Impl.LoadFileAssets(aeSetName);
			return LoadComposition(fileAssets,compName);
		}
		
	}
}
