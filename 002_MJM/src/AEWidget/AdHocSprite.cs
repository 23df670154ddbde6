/*
 * Wraps an AdHocSpriteRenderer built from a composition in a widget sprite. Create makes the scene
 * item through the item creator and then calls InitSprite. After that, contentSize, AddSprite and
 * Generate all forward to that renderer. Generate premultiplies the color by alpha and, for
 * additive blending, zeroes alpha before passing the color and inner matrix on.
 */
using UnityEngine;
using AE;
using AE.Impl;
using AEWidget.Impl;

namespace AEWidget
{
    internal class AdHocSprite : AEWidget.Impl.SpriteBase
    {
        /// <summary>
        /// Null until InitSprite runs, and every member below dereferences it, so InitSprite must
        /// come first.
        /// </summary>
        AEWidget.Impl.AdHocSpriteRenderer spriteRender = null;
        bool isDisposed = false;
        public AdHocSprite() : base() { }

        public override Vector2 contentSize { get { return spriteRender.contentSize; } }
        public void InitSprite(IComposition comp)
        {
            spriteRender = new AdHocSpriteRenderer(comp);
        }
        public void Dispose()
        {
            // A second Dispose returns here without touching the renderer again.
            if (isDisposed)
                return;
            spriteRender.Dispose();
            isDisposed = true;
        }

        public void AddSprite(string name)
        {
            spriteRender.AddSprite(name);
        }

        public override void Generate(MeshGenerator gen)
        {
            base.Generate(gen);

            var c = color;
            c.r *= c.a;
            c.g *= c.a;
            c.b *= c.a;

            //Generation
            if (blendAdd)
            {
                c.a = 0.0f;
            }
            spriteRender.GenerateSprite(gen, ref m_innerMatrix, ref c);
        }

        public static AdHocSprite Create(IComposition comp, AEAuthScreenManager aeManager)
        {
            AdHocSprite s = DraveBex.AEItemCreator.CreateAEItem<AdHocSprite>(comp.name, aeManager);
            s.InitSprite(comp);

            return s;
        }
    }
}
