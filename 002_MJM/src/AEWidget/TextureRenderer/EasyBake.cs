/*
 * Bakes time 0 of a composition into a render texture the size of that composition, using a single
 * Begin, AddAEPlayer, End sequence of AETextureRenderer.
 */
namespace AEWidget.TextureRenderer
{
	using UnityEngine;
	using AE;
	using AEWidget;
	
	internal class EasyBake : ClipRenderTexture
	{
		public EasyBake(AE.IComposition in_composition)
		:	base((int)in_composition.width, (int)in_composition.height)
		{
			this.Bake(in_composition);
		}
			
		public void Bake(IComposition in_composition)
		{
			AETextureRenderer.Begin();
			AETextureRenderer.AddAEPlayer(in_composition,0f);
			AETextureRenderer.End(this._renderTexture);
		}
	}
}
