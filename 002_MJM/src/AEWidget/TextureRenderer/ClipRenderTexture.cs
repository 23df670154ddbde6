/*
 * An IClipTexture backed by a RenderTexture padded to a power-of-two size of at least 32, made
 * square when the GPU lacks full non-power-of-two support. UV1 marks the part that holds the
 * requested width and height, so users sample only that region. Width and Height report the
 * requested size, not the texture size.
 */
namespace AEWidget.TextureRenderer
{
	using System;
	using UnityEngine;
	
	
	internal class ClipRenderTexture : IClipTexture, IDisposable
	{
		private const int MIN_TEX_SIZE = 32;
		
		private int width;
		private int height;
		private UnityEngine.Vector2 uv0;
		private UnityEngine.Vector2 uv1;
		
		protected RenderTexture _renderTexture = null;
		
		public ClipRenderTexture(int width, int height)
		{
			createTexture(width,height);
		}
		
		/// <summary>
		/// Leaves no texture, so Texture returns null until createTexture runs.
		/// </summary>
		public ClipRenderTexture()
		{
			width = 0;
			height = 0;
			_renderTexture = null;
		}
	
		public int Width { get { return width; } }	
		public int Height { get { return height; } }	
		
		public virtual Texture Texture 
		{ 
			get { return _renderTexture; } 
		}
		
		public Vector2 UV0 { get { return uv0; } }
		public Vector2 UV1 { get { return uv1; } }
		

		public virtual void Dispose()
		{
			this.clearTexture();
		}
		
		/// <summary>
		/// Example: 100 by 40 gives 128 by 64, or 128 by 128 without full NPOT support; 10 by 10
		/// gives 32 by 32.
		/// </summary>
		public Vector2 CalcTextureSize(int w, int h)
		{
			w = Mathf.NextPowerOfTwo(w < MIN_TEX_SIZE ? MIN_TEX_SIZE : w );
			h = Mathf.NextPowerOfTwo(h < MIN_TEX_SIZE ? MIN_TEX_SIZE : h );
			
			if(SystemInfo.npotSupport != NPOTSupport.Full)
			{
				if(w > h)
				{
					h = w;
				}
				else
				{
					w = h;
				}
			}
 
			return new Vector2( w, h );
		}
		
		protected void createTexture(int width, int height)
		{
			// Any previous texture is released first, so creating a texture again does not keep
			// the old one allocated.
			clearTexture();
			
			this.width	= width;
			this.height	= height;
			
			Vector2 textureSize = CalcTextureSize(width,height);

			int newWitdh = Mathf.CeilToInt(textureSize.x);
			int newHeight = Mathf.CeilToInt(textureSize.y);
			_renderTexture = new RenderTexture(newWitdh,newHeight,0,RenderTextureFormat.ARGB32);
			// UVs are the requested size over the padded size: 100 by 40 inside 128 by 64 gives
			// 0.78125 by 0.625.
			float u = (float)width / (float)newWitdh;
			float v = (float)height / (float)newHeight;
			uv0 = new Vector2(0f,0f);
			uv1 = new Vector2(u,v);
		}
		
		private void clearTexture()
		{
			if(_renderTexture != null)
			{
				_renderTexture.Release();
				_renderTexture = null;	
			}
		}
	}
}
