/*
 * Declares the item and hierarchy interfaces: IItem carries the identity shared by folders,
 * compositions and footage, and IHierarchyObj exposes time plus accumulated global color,
 * blending, flags, matrix, camera and volume for anything in the composition tree. IComposition
 * and IFootage both combine the two, share size, rate and duration members, and hang off the tree
 * through parentLayer. A composition keeps an indexed layer list with add, insert and remove
 * calls, while footage holds FileSource entries added through AddFile. IPlayUpdateCallback
 * receives the layer enter and leave, marker and one-shot audio events raised during PlayUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AE
{
	/// <summary>
	/// CUSTOM STRUCTURES
	/// </summary>

	using IHO = IHierarchyObj;

	/// <summary>
	/// Root interface for all items
	/// </summary>
	public interface IItem : IDisposable
	{
		/// <summary>
		/// Getter only, so an item's kind cannot be reassigned through this interface.
		/// </summary>
		ItemType			itemType								{ get; }
		byte				label									{ get; set; }
		string				name									{ get; set; }
		string				comment									{ get; set; }
	}

	/// <summary>
	/// Interface for objects placed in the composition hierarchy
	/// </summary>
	public interface IHierarchyObj
	{
		IItem				sourceItem								{ get; set; }
		float				innerPrevTime							{ get; }
		float				innerTime								{ get; }

		Color				globalColor								{ get; }
		Blending			globalBlending							{ get; }
		LayerFlags			globalLayerFlags						{ get; }
		Matrix4x4			globalMatrix							{ get; }
		Vector3				globalCamera							{ get; }
		Vector2				globalVolume							{ get; }
	}

	/// <summary>
	/// Receiver of events raised during playback updates
	/// </summary>
	public interface IPlayUpdateCallback
	{
		void				OnLayerEnter(ILayer sender);
		void				OnLayerLeave(ILayer sender);
		void				OnLayerMarker(ILayer sender, Marker marker);
		void				OnCompositionMarker(IComposition sender, Marker marker);
		void				OnAudioOneShot(ILayer sender, AudioClip clip);
	}

	/// <summary>
	/// Root interface for CompItem
	/// </summary>
	public interface IComposition : IItem, IHO
	{
		ItemFlags			itemFlags								{ get; set; }
		float				duration								{ get; set; }
		float				frameRate								{ get; set; }
		uint				color									{ get; set; }
		uint				width									{ get; set; }
		uint				height									{ get; set; }
		float				pixelAspect								{ get; set; }

		/// <summary>
		/// Typed as IHO rather than ILayer, so the parent can be any hierarchy object.
		/// </summary>
		IHO					parentLayer								{ get; set; }

		CompFlags			compFlags								{ get; set; }
		float				workAreaStart							{ get; set; }
		float				workAreaDuration						{ get; set; }

		List<Marker>		markers									{ get; set; }

		int					layerCount								{ get; }
		ILayer				GetLayer(int index);
		ILayer				FindLayerByName(string name);
		Marker				FindMarkerByComment(string comment);
		int					GetLayerIndex(ILayer layer);
		bool				ContainsLayer(ILayer layer);
		/// <summary>
		/// Removal works either by position or by layer reference.
		/// </summary>
		void				RemoveAtLayer(int index);
		void				RemoveLayer(ILayer layer);
		void				AddLayer(ILayer layer);
		void				InsertLayer(int index, ILayer layer);

		void				Update();
		void				PlayUpdate(IPlayUpdateCallback callback);
		void				GenerateSprite(MeshGenerator gen);
		bool				GetBounds(ref Matrix4x4 matrix, ref Bounds bbox, bool grow = false);
	}

	/// <summary>
	/// Root interface for FootageItem
	/// </summary>
	public interface IFootage : IItem, IHO
	{
		ItemFlags			itemFlags								{ get; set; }
		float				duration								{ get; set; }
		float				frameRate								{ get; set; }
		uint				color									{ get; set; }
		uint				width									{ get; set; }
		uint				height									{ get; set; }
		float				pixelAspect								{ get; set; }

		IHO					parentLayer								{ get; set; }
		List<FileSource>	files									{ get; }

		/// <summary>
		/// files has only a getter, so new entries arrive through AddFile, which takes an untyped
		/// object with a name, an id and the u0, v0, u1, v1 values.
		/// </summary>
		void				AddFile(object obj, string name, uint id, float u0, float v0, float u1, float v1);
		
		void				Update();
		/// <summary>
		/// Unlike the composition version, footage PlayUpdate also receives a layer and two flags
		/// for that layer entering or leaving.
		/// </summary>
		void				PlayUpdate(IPlayUpdateCallback callback, ILayer layer, bool isLayerEnter, bool isLayerLeave);
		void				GenerateSprite(MeshGenerator gen);
		bool				GetBounds(ref Matrix4x4 local, ref Bounds bbox, bool grow = false);
	}
}
