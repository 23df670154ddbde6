/*
 * Draws one text glyph as a single sprite: the constructors pass character info, an optional color
 * or plain bounds to the base class, and generateInternal adds one quad built from the base's dim
 * and uv.
 */
using UnityEngine;
using AE;

namespace AEWidget.Footage
{
    internal class FontSprite : FontSpriteBase
    {
        public FontSprite(CharacterInfo inCharacterInfo) : base(inCharacterInfo)
        {
        }

        public FontSprite(CharacterInfo inCharacterInfo, Color inColor) : base(inCharacterInfo, inColor)
        {
        }

        public FontSprite(Vector2 inBounds) : base(inBounds)
        {
        }

        protected override void generateInternal(ref Matrix4x4 inMatrix, Color inColor, MeshGenerator inGen, Material inMat)
        {
            inGen.AddSprite(ref inMatrix, dim.x, dim.y, dim.z, dim.w, inColor, uv, inMat);
        }
    }
}
