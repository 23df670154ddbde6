using System;
using UnityEngine;
using AEU = DraveBex;

namespace AEWidget
{
	/// <summary>
	/// Event Source on AEWidgetEventArgs
	/// </summary>
	public enum Command
	{
		/// <summary>
		/// Values count up from 0 in declaration order. Add new commands at the end so existing
		/// ones keep their numbers.
		/// </summary>
		Begin = 0,		// Cue point begins
		End,			// Cue point ends

		PlayStart,		// Playbacks begin
		PlayEnd,		// Playbacks end
		PlayLooped,		// Playbacks loop

		// Default Marker event
		Marker,			// Subscriber / ConnectSwitcher
		
		// Touch event commands
		MouseOnDown,
		MouseDown,
		MouseDrag,
		MouseUp,
		MouseExited,

		// Subscriber to ConnectSwitcher
		AppRequest,		// From subscribers to Connect Switchers
		
		KeyboadDetach,

		// DataVar Delegates
		OnDataChange,

		Enable,			// Change uitype, Enable x
		Disable			// Change uitype, Disable x
	}
	
	/// <summary>
	/// Has the same name and signature as AEU.EventHandler. Code that imports both namespaces must
	/// qualify the name.
	/// </summary>
	public delegate void EventHandler(object sender);
	
	/// <summary>
	/// Modularized UIs
	/// inherits IDisposable for GC
	/// </summary>
	public interface IAEWidget : IDisposable
	{
		string name						{ get; set;}
		/// <summary>
		/// Check this before using a widget whose Dispose may already have run.
		/// </summary>
		bool IsDisposed					{ get; }
		bool Visible					{ get; set; }
		int Priority					{ get; set; }

		GameObject gameObject			{ get; }
		Transform transform				{ get; }

		// Reference of composition item(internally created footages)
		AEU.SpriteBase		aeItem 		{ get; }
	}

	public delegate void TransformCallBack(Transform transform);
	public interface IAEWidgetable
	{
		string name { get; }
		GameObject gameObject { get; }
		Transform transform { get; }

		Rect TouchRect { get; }

		event TransformCallBack OnTransformChanged;
	}

	
}
