/*
 * A disposable texture with a readiness flag, an error code and the resulting Texture, plus a
 * callback delegate that receives the texture as its sender.
 */
using System;
using UnityEngine;
namespace AsyncTexture
{
	public enum AsyncError
	{
		None,
		NotFound,
		TimeOut,
		InvalidImage,
		DrawingError,
		InvalidTar,
		InvalidItemHeader
	}

	public delegate void AsyncTextureAction(IAsyncTexture sender);

	public interface IAsyncTexture : IDisposable
	{
		bool IsReady
		{
			get;
		}

		AsyncError Error
		{
			get;
		}

		Texture Texture
		{
			get;
		}
	}
}
