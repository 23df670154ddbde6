/*
 * Defines the contract for a layer placed in a composition, adding to IHierarchyObj its name,
 * switches, timing, parent links, animatable transform, opacity, time-remap and audio-level
 * values, and the update, playback, sprite-generation and bounds calls. Each transform vector
 * appears both as per-axis floats and as one Vector3, matching the per-axis IDs in CID.
 * SetAnimation addresses values by CID, while GetPropertyValue looks them up by string name and
 * returns a caller-supplied fallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AE
{
	/// <summary>
	/// CUSTOM STRUCTURES
	/// </summary>

	/// <summary>
	/// Interface for Layers
	/// </summary>
	public interface ILayer : IHierarchyObj, IDisposable
	{
		string				name									{ get; set; }
		string				comment									{ get; set; }

		LayerType			layerType								{ get; set; }
		LayerFlags			layerFlags								{ get; set; }

		/// <summary>
		/// LayerFlags also defines VideoActive and AudioActive bits alongside these two bools.
		/// </summary>
		bool				videoActive								{ get; set; }
		bool				audioActive								{ get; set; }
		Quality				quality									{ get; set; }
		Blending			blending								{ get; set; }
		TrackMatte			trackmatte								{ get; set; }

		float				inPoint									{ get; set; }
		float				duration								{ get; set; }
		float				stretchTime								{ get; set; }
		float				offsetTime								{ get; set; }

		/// <summary>
		/// A layer links up to its composition and, separately, to a parent layer of its own type.
		/// </summary>
		IComposition		parentComp								{ get; set; }
		ILayer				parentLayer								{ get; set; }

		float				anchorPointX							{ get; set; }
		float				anchorPointY							{ get; set; }
		float				anchorPointZ							{ get; set; }
		Vector3				anchorPoint								{ get; set; }

		float				positionX								{ get; set; }
		float				positionY								{ get; set; }
		float				positionZ								{ get; set; }
		Vector3				position								{ get; set; }

		float				orientationX							{ get; set; }
		float				orientationY							{ get; set; }
		float				orientationZ							{ get; set; }
		Vector3				orientation								{ get; set; }
		
		float				rotateX									{ get; set; }
		float				rotateY									{ get; set; }
		float				rotateZ									{ get; set; }
		Vector3				rotate									{ get; set; }
		
		float				scaleX									{ get; set; }
		float				scaleY									{ get; set; }
		float				scaleZ									{ get; set; }
		Vector3				scale									{ get; set; }

		float				opacity									{ get; set; }

		float				timeRemap								{ get; set; }

		float				audioLevelR								{ get; set; }
		float				audioLevelL								{ get; set; }
		Vector2				audioLevel								{ get; set; }

		List<Marker>		markers									{ get; set; }
		List<TextDoc>		textdocs								{ get; set; }

		Dictionary<string, Property>
							properties								{ get; set; }

		void				SetAnimation(CID cid, AnimKey[] keys);
		float				GetPropertyValue(string name, float defaultValue);

		ILayer				FindLayerByName(string name);
		Marker				FindMarkerByComment(string comment);

		void				Update();
		void				PlayUpdate(IPlayUpdateCallback callback);
		void				GenerateSprite(MeshGenerator gen);
		/// <summary>
		/// The matrix and box are passed by ref, so an implementation can read and write the
		/// caller's values in place; grow defaults to false.
		/// </summary>
		bool				GetBounds(ref Matrix4x4 matrix, ref Bounds bbox, bool grow = false);
	}
}
