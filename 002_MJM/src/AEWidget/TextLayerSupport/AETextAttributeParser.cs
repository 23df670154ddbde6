using UnityEngine;
using AE;

namespace AEWidget.TextLayerSupport
{
    /// <summary>
    /// Turns the first text document of an AE text layer into a font style: size, colour,
    /// justification and (when a font of that name is among the resources) the font.
    /// </summary>
    public static class AETextAttributeParser
    {
        public static FontRender.FontRenderStyle Parse(ILayer layer)
        {
            var style = new FontRender.FontRenderStyle();
            if (layer == null || layer.textdocs == null || layer.textdocs.Count == 0)
                return style;

            TextDoc doc = layer.textdocs[0];
            if (!string.IsNullOrEmpty(doc.fontName))
            {
                Font font = UnityEngine.Resources.Load(doc.fontName, typeof(Font)) as Font;
                if (font != null)
                    style.Font = font;
            }
            style.FontSize = doc.fontSize;
            style.FontColor = DraveBex.Util.ToColorF(doc.color);
            switch (doc.justification)
            {
            case ParagraphJustification.Right:
                style.Alignment = TextAlignment.Right;
                break;
            case ParagraphJustification.Center:
                style.Alignment = TextAlignment.Center;
                break;
            default:
                style.Alignment = TextAlignment.Left;
                break;
            }
            return style;
        }
    }
}
