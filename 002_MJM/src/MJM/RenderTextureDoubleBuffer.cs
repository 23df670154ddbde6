/*
 * Holds two render textures and swaps which one is Front (the one written to) and which is Back
 * (the one read), so a pass can read the previous result while writing the next. The textures come
 * in ready-made. FlipBuffer moves the index, ClearTextures wipes both to transparent, and Dispose
 * releases and destroys them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace MJM{
	/// <summary>
	/// レンダーテクスチャのダブルバッファ
	/// </summary>
	class RenderTextureDoubleBuffer : IDisposable
	{
		/// <summary>
		/// 破棄
		/// </summary>
		public void Dispose()
		{
			// メモリ解放
			foreach (RenderTexture tex in m_textures)
			{
				if (tex != null)
				{
					// Release frees the texture's GPU memory, and Destroy then removes the Unity
					// object itself.
					tex.Release();
					UnityEngine.Object.Destroy(tex);
				}
			}
			// Front and Back index into this list, so they cannot be used after Dispose.
			m_textures.Clear();
		}
		
		/// <summary>
		/// コンストラクタ（既に作ったテクスチャを渡してもいいように）
		/// </summary>
		public RenderTextureDoubleBuffer(RenderTexture texture1, RenderTexture texture2)
		{
			m_textures.Add(texture1);
			m_textures.Add(texture2);
		}

		/// <summary>
		/// テクスチャ（全部）をクリア
		/// </summary>
		public void ClearTextures()
		{
			// The active target is restored afterwards, so later drawing does not go into the last
			// texture cleared here.
			RenderTexture current_active = RenderTexture.active;	// アクティブなRenderTextureをバックアップ
			foreach(RenderTexture tex in m_textures)
			{
				RenderTexture.active = tex;		// テクスチャをアクティブに設定
				GL.Clear(true, true, Color.clear);
			}
			RenderTexture.active = current_active;	// バックアップしていたRenderTextureをアクティブに戻す
		}
		
		/// <summary>
		/// バッファの入れ替え．RenderTexture.Frontが出力，RenderTexture.Backが参照になる
		/// </summary>
		public void FlipBuffer(){m_current_index = (m_current_index + 1) % m_textures.Count;}
		
		// プロパティ
		public RenderTexture Front{get{return m_textures[m_current_index];}}
		/// <summary>
		/// With two textures, index 0 gives Front 0 and Back 1; after FlipBuffer the index is 1,
		/// giving Front 1 and Back (1+1)%2 = 0.
		/// </summary>
		public RenderTexture Back{get{return m_textures[(m_current_index + 1) % m_textures.Count];}}

		// クラス内で使うメンバ
		private int m_current_index = 0;
		private List<RenderTexture> m_textures = new List<RenderTexture>();
	}
}
