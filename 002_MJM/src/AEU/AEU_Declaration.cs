using System;
using DraveBex;
using UnityEngine;

namespace DraveBex
{
	/// <summary>
	// Custom Delegates
	/// </summary>
	public delegate void EventHandler(object sender);
	public delegate void LayerEventHandler(object sender, AE.ILayer layer);
	public delegate void LayerMarkerEventHandler(object sender, AE.ILayer layer, AE.Marker marker);
	public delegate void CompositionMarkerEventHandler(object sender, AE.IComposition comp, AE.Marker marker);
	/// <summary>
	/// processed is passed by ref so a handler can mark the clip as handled and the raiser can read
	/// it back.
	/// </summary>
	public delegate void AudioOneShotEventHandler(object sender, AE.ILayer layer, AudioClip clip, ref bool processed);
	
	/// <summary>
	/// Playing status
	/// </summary>
	public enum PlayState : byte 
	{
		/// <summary>
		/// Stopped is 0, so a default PlayState is Stopped.
		/// </summary>
		Stopped = 0,
		Paused,
		Playing
	}

	/// <summary>
	/// Pivot enumerations for text-based items
	/// </summary>
	public enum LayoutPivot : byte 
	{
		TopLeft = 0,
		TopCenter,
		TopRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}

	/// <summary>
	/// Stretch type enumerations for content-based items
	/// </summary>
	public enum StretchType : byte 
	{
		None = 0,
		Both,
		Horiz,
		Vert,
		HorizAspect,
		VertAspect
	}

	/// <summary>
	/// Play end behaviour enumerations
	/// </summary>
	public enum WrapMode : byte 
	{
		Once = 0,       // Stops on end
		Loop,
		ClampForever    // Keeps end frame
	}
}
