/*
 * Describes a disposable texture region: its texture, pixel size and two UV corners.
 */
using System;

using UnityEngine;

namespace AEWidget
{
	public interface IClipTexture : IDisposable {

		Texture Texture				{ get; }
		int Width					{ get; }
		int Height					{ get; }
		Vector2 UV0					{ get; }
		Vector2 UV1					{ get; }
	}
}
