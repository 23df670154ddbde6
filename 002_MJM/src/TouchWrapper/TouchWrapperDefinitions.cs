/*
 * Defines the touch input abstractions: a touch with a finger ID, position, movement, timing and
 * phase; a tree of touch areas ordered by priority that can test and be told of touches; the
 * handler signature for area events; and the names of touch area groups.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TouchWrapper {
	/// <summary>
	/// ITouchインターフェイス
	/// </summary>
	public interface ITouch {
		int FingerID {
			get;
			set;
		}
		Vector2 Position { get; }
		Vector2 DeltaPosition { get; }
		float DeltaTime { get; }
		int TapCount { get; }
		TouchPhase Phase { get; }
		void Update();
	}


	/// <summary>
	/// ITouchAreaCompositeインターフェイス
	/// </summary>
	public interface ITouchAreaComposite {
		List<ITouchAreaComposite> Children { get; }
		void Add( ITouchAreaComposite child );
		void Remove( ITouchAreaComposite child );
		bool Contains( ITouch touch );
		/// <summary>
		/// The second argument says whether the touch event has already been handled.
		/// </summary>
		bool NoticeEvent( ITouch touch, bool isTouchEventHandled );
		string Name { get; }
		int Priority { get; }
		void SortByPriority();
	}

	/// <summary>
	/// TouchAreaで呼ぶイベントハンドラ
	/// </summary>
	public delegate void TouchAreaEventHandler( object sender, ITouch touch );


	/// <summary>
	/// TouchAreaGroupの全握りで使用するタッチグループ名
	/// </summary>
	public enum TouchAreaGroupName {
		GameConsoleAvatar,
		GameConsole,
		User,
		Bar,
		ItemMenu,
		System,
	}

}
