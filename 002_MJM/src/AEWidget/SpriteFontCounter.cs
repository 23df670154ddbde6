/*
 * A sprite item that draws text through a SpriteFont built from a composition. Create makes the
 * item under a screen manager and then calls InitSprite, which must run before any other member,
 * because they all use the SpriteFont. SetText copies the font's anchor into anchorPoint, so the
 * item pivots according to the chosen alignment.
 */
using UnityEngine;
using AE;
using DraveBex;
using AEWidget.Impl;
using AEWidget;

namespace AEWidget
{
	internal class SpriteFontCounter : Impl.SpriteBase
	{
	    private SpriteFont spriteRender;
		private bool isDisposed = false;
		
		public SpriteFontCounter() : base()
        {
		}
		
		public override Vector2 contentSize
		{
			get { return spriteRender.contentSize;}
		}

		public TextAlignment Alignment
		{
			get { return this.spriteRender.Alignment; }
			set { this.spriteRender.Alignment = value; }
		}
		
	    public void InitSprite(IComposition comp)
	    {
			spriteRender = new SpriteFont(comp);
	    }
		
		public void Dispose()
		{
			if(isDisposed == true)
				return;
				
			spriteRender.Dispose();
			isDisposed = true;
		}

		public void SetText(string text)
		{
			spriteRender.SetText(text);
			anchorPoint = spriteRender.Anchor;
		}
		public void Clear()
		{
			spriteRender.Clear();
		}
	
	    /// <summary>
	    /// Colour channels are premultiplied by alpha, so a = 0.5 turns r = 1 into 0.5; with
	    /// blendAdd, alpha is then set to 0.
	    /// </summary>
	    public override void Generate(MeshGenerator gen)
	    {
	        base.Generate(gen);
	
	        Color c = this.color;
	        c.r *= c.a;
	        c.g *= c.a;
	        c.b *= c.a;
			if(this.blendAdd)
				c.a = 0f;
			
	        this.spriteRender.GenerateSprite(gen, ref this.m_innerMatrix, ref c);
	    }
		
		public static SpriteFontCounter Create(IComposition comp, AEAuthScreenManager aeManager)
		{
			SpriteFontCounter sprite = AEItemCreator.CreateAEItem<SpriteFontCounter>(comp.name, aeManager);
			sprite.InitSprite(comp);
			return sprite;
		}
	}	
}
