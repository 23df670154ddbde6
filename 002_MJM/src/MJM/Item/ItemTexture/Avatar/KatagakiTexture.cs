using UnityEngine;
using AE;
using AEWidget.Footage;
using AEWidget.TextureRenderer;
using FS = DraveBex.FileSets;

namespace MJM.Item.ItemTexture.Avatar
{
    /// <summary>
    /// The title (方括) shown on avatar and name plates: draws the KATAGAKI composition, its base
    /// texture under one line or two lines of text, into a render texture and copies it into a
    /// readable Texture2D exposed through Texture. Each change shows after TextureUpdate.
    /// </summary>
    internal class KatagakiTexture : ClipRenderTexture
    {
        Texture2D texture = null;

        IComposition comp = null;

        TextureFootage baseFootage = null;
        FontFootage singleFootage = null;
        FontFootage line1Footage = null;
        FontFootage line2Footage = null;

        public KatagakiTexture() : base()
        {
            comp = DraveBex.FileManager.LoadComposition(FS.CMN.AVATAR.FileSet, "KATAGAKI");
            // Without the layout only a placeholder render texture is made.
            if (comp == null)
            {
                createTexture(8, 8);
                return;
            }

            AEWidget.Footage.FontFootage.CompositionOverride(comp);

            createTexture((int)comp.width, (int)comp.height);
            texture = new Texture2D(8, 8, TextureFormat.ARGB32, false);
            texture.filterMode = FilterMode.Point;

            singleFootage = FontFootage.LayerOverride(comp.FindLayerByName("KATAGAKI__TEXT"));
            line1Footage = FontFootage.LayerOverride(comp.FindLayerByName("KATAGAKI1__TEXT"));
            line2Footage = FontFootage.LayerOverride(comp.FindLayerByName("KATAGAKI2__TEXT"));
            SetKatagaki(string.Empty);

            TextureUpdate();
        }

        public override Texture Texture
        {
            get
            {
                return texture != null ? texture : base.Texture;
            }
        }

        /// <summary>
        /// The texture drawn under the title text.
        /// </summary>
        public Texture KatagakiBase
        {
            set
            {
                if (comp == null || value == null) return;
                if (baseFootage == null)
                {
                    baseFootage = TextureFootage.Override(comp.FindLayerByName("BASE__POS"));
                    if (baseFootage == null) return;
                }
                baseFootage.UpdateTexture(value);
                baseFootage.Layer.videoActive = true;
            }
        }

        /// <summary>
        /// One line of title text.
        /// </summary>
        public void SetKatagaki(string text)
        {
            setText(singleFootage, text);
            setText(line1Footage, null);
            setText(line2Footage, null);
        }

        /// <summary>
        /// Two lines of title text.
        /// </summary>
        public void SetKatagaki(string line1, string line2)
        {
            setText(singleFootage, null);
            setText(line1Footage, line1);
            setText(line2Footage, line2);
        }

        /// <summary>
        /// Text wider than 96% of the title is squeezed horizontally to fit, as on the name plate.
        /// </summary>
        void setText(FontFootage footage, string text)
        {
            if (footage == null) return;
            if (string.IsNullOrEmpty(text))
            {
                footage.Layer.videoActive = false;
                return;
            }
            footage.Text = text;
            if (footage.Width > Width * 0.96f)
            {
                footage.Layer.scaleX = Width * 0.96f / footage.Width;
            }
            else
            {
                footage.Layer.scaleX = 1f;
            }
            footage.Layer.videoActive = true;
        }

        public void TextureUpdate()
        {
            if (comp == null) return;

            AETextureRenderer.Begin();

            AETextureRenderer.AddAEPlayer(comp);

            AETextureRenderer.End(_renderTexture);

            AETextureRenderer.RenderTexToTex2dFit(ref _renderTexture, ref texture);
        }

        public override void Dispose()
        {
            base.Dispose();
            if (baseFootage != null)
            {
                baseFootage.Dispose();
                baseFootage = null;
            }
            if (singleFootage != null)
            {
                singleFootage.Dispose();
                singleFootage = null;
            }
            if (line1Footage != null)
            {
                line1Footage.Dispose();
                line1Footage = null;
            }
            if (line2Footage != null)
            {
                line2Footage.Dispose();
                line2Footage = null;
            }
            if (comp != null)
            {
                comp.Dispose();
                comp = null;
            }
        }
    }
}
