/*
 * Loads an image from a URL into a texture without blocking. The constructor starts a download and
 * a global coroutine that polls it. When the download finishes or fails, the coroutine sets the
 * error, marks the object ready and raises OnLoad once. Callers check IsReady before trusting
 * Texture or Error, and Texture stays null unless loading succeeded. Dispose releases the download
 * and destroys whichever texture is currently held.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MJM.Network;

namespace AsyncTexture
{
	/// <summary>
	/// Wwwを用いたテクスチャの非同期読み込み。
	/// </summary>
	public class WWWTexture : IDisposable, IAsyncTexture
	{
		private bool isReady;
		private bool isLoaded;
		
		private WWWWrapper www;
		private Texture2D texture;
		private AsyncError errorType;
		
		public WWWTexture(string url, TimeSpan timeout)
		{
			www = new WWWWrapper(url, timeout);
			// Placeholder that the coroutine loads the downloaded image into on success.
			texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			GlobalSceneManager.StartGlobalCoroutine(Watch());
		}
		
		public bool IsReady
		{
			get { return isReady; }
		}
		
		public AsyncError Error
		{
			get { return errorType; }
		}
		
		public Texture Texture
		{
			get
			{
				// Returns null while loading and after a failure, so callers never get the
				// placeholder.
				if (isLoaded) {
					return texture;
				}
				return null;
			}
		}
		
		public void Dispose()
		{
			if (www != null) {
				this.www.Dispose();
				this.www = null;
			}
			
			if (texture != null) {
				UnityEngine.Object.Destroy(texture);
				texture = null;
			}
		}
		
		public event AsyncTextureAction OnLoad;
		
		private IEnumerator Watch()
		{
			while (true) {
				// Checks once a second and finishes on the first check that finds the download ended
				// or failed (a time-out included).
				yield return new WaitForSeconds(1.0f);
				
				// Still in progress with no error reported yet, so wait for the next check.
				if (!this.www.isDone && string.IsNullOrEmpty(this.www.error)) {
					continue;
				}
				if (string.IsNullOrEmpty(this.www.error)) {
					www.LoadImageIntoTexture(this.texture);
					
					if (texture == null) {
						errorType = AsyncError.InvalidImage;
					}
					else {
						// The held reference switches to the wrapper's texture, which Dispose
						// destroys from then on.
						texture = www.texture;
						isLoaded = true;
					}
					// IsReady is set before OnLoad fires so handlers already see the final state.
					isReady = true;
					if(OnLoad != null)
					{
						OnLoad(this);
					}
					yield break;
				}
				else {
					errorType = AsyncError.InvalidImage;
					isReady = true;
					if(OnLoad != null)
					{
						OnLoad(this);
					}
					yield break;
				}
			}
		}
	}
}
