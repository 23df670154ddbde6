/*
 * Lays out a string as a row of sprites, one for each character, found by that character in a
 * SpriteDB built from a composition. SetText clears the row and adds each character again;
 * AddSprite advances a pen position by each glyph's width minus Kerning and updates contentSize
 * and Anchor. GenerateSprite then sends every placed sprite to a MeshGenerator with the caller's
 * matrix and colour.
 */
namespace AEWidget
{
	using AE;
	using DraveBex.SpriteDB;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	
	public class SpriteFont : IDisposable
	{
	    /// <summary>
	    /// One placed glyph: its size and UV rectangle are copied from a ClipTexture, plus the pen
	    /// position where it sits.
	    /// </summary>
	    private class Sprite
	    {
	        private float width = 1f;
	        private float height = 1f;
	        private Vector2 uv0	= Vector2.zero;
	        private Vector2 uv1	= Vector2.one;
	        private Vector2 position	= Vector2.zero;
	
	        public Sprite(ClipTexture clipTexture)
	        {
	            this.width	= clipTexture.Width;
	            this.height	= clipTexture.Height;
				this.uv0	= clipTexture.UV0;
				this.uv1	= clipTexture.UV1;
	        }
	        public Sprite(ClipTexture clipTexture, Vector2 position)
	        : this(clipTexture)
	        {
	            this.position	= position;
	        }
	
	        /// <summary>
	        /// Emits a quad at the stored position; every glyph of the string uses the same matrix
	        /// and colour.
	        /// </summary>
	        public void Generate(ref Matrix4x4 matrix, ref Color color, MeshGenerator gen, Material mat = null)
	        {
	        	Vector2 p = this.position;
	        	
	            gen.AddSprite(ref matrix,
	                p.x,p.y, this.width, this.height,
	                color,
	                this.uv0.x, this.uv0.y,
	                this.uv1.x, this.uv1.y,
					mat);
	        }
	    }
		
		public TextAlignment Alignment { get; set; }
		public Vector2 Anchor { get; private set; }
		/// <summary>
		/// Taken from the composition height, and used as the y of the anchor.
		/// </summary>
		public int FontSize { get; private set; }
		public string Text { get; private set; }

	   	/// <summary>
	   	/// Subtracted from the advance after each glyph, so positive values pull glyphs closer
	   	/// together.
	   	/// </summary>
	   	public int			Kerning = 0;

		private List<Sprite> sprites = new List<Sprite>();
	    private Vector2 currentPos = Vector2.zero;
	    private SpriteDB spriteDB;
		/// <summary>
		/// Width is the pen's x after the last glyph; height is the height of the last glyph.
		/// </summary>
		public Vector2	contentSize;
		private bool isDiposed = false;
		
		public SpriteFont(IComposition comp)
		{
	        this.FontSize = (int)comp.height;
			this.spriteDB = new SpriteDB(comp);
		}
		
		public void Dispose()
		{
			if(this.isDiposed == true)
				return;
			
			this.isDiposed = true;
		}
		
		/// <summary>
		/// Text must not be null, because ToCharArray would throw.
		/// </summary>
		public void SetText(string text)
		{
			Clear();
			this.Text	= text;
			char[] charas	= text.ToCharArray();
			foreach(char chara in charas) 
			{
				AddChar(chara);
			}
		}

		public void AddChar(char chara)
		{
			AddSprite(chara.ToString());
		}

		public void Clear()
		{
			this.sprites.Clear();
			this.currentPos = Vector2.zero;
		}

		/// <summary>
		/// Characters missing from the SpriteDB are skipped and leave the pen where it was. Example
		/// with Kerning 2 and glyphs 20 then 18 wide: the first sits at x 0 and the pen moves to
		/// 18; the second sits at x 18 and the pen moves to 34. That makes contentSize.x 34, and a
		/// centred anchor sits at x 17.
		/// </summary>
		public void AddSprite(string name)
		{
	        ClipTexture clipTexture	= this.spriteDB.GetClipTexture(name);
	        if (clipTexture != null)
			{
	            this.sprites.Add(new Sprite(clipTexture, this.currentPos));
				float x = this.currentPos.x +clipTexture.Width - this.Kerning;
				this.currentPos = new Vector2(x, this.currentPos.y);
	            this.contentSize = new Vector2(this.currentPos.x, clipTexture.Height);
				// Anchor is recomputed after each glyph using the Alignment already set, so
				// changing Alignment later has no effect until text is added again. Only Left,
				// Center and Right are handled; any other value keeps the previous anchor.
				switch(Alignment)
				{
				case TextAlignment.Left:
					this.Anchor = new Vector2(0f,this.FontSize);
					break;
				case TextAlignment.Center:
		            this.Anchor = new Vector2(this.contentSize.x*0.5f, this.FontSize);
					break;
				case TextAlignment.Right:
		            this.Anchor = new Vector2(this.contentSize.x, this.FontSize);
					break;
				}
	        }
		}
		
		/// <summary>
		/// Does nothing when no glyphs are laid out.
		/// </summary>
		public void GenerateSprite(MeshGenerator gen, ref Matrix4x4 matrix, ref Color color)
		{
			if(spriteDB == null)
				return;
				
			if(this.sprites.Count <= 0)
				return;
			
			for( int i=0; i<this.sprites.Count; ++i)
			{
				this.sprites[i].Generate(ref matrix, ref color, gen, this.spriteDB.Material);
			}
		}
	}
}
