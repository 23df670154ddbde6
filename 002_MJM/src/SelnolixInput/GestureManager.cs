/*
 * Tracks each active pointer and splits its motion into straight segments, starting a new segment
 * when the direction turns by more than mAngleTolerance. Each frame, checkGesture checks every
 * pointer's newest segment and, if it was quick and long enough, sends a flick direction to the
 * ButtonBase on the pointer's current object. ButtonBase drives the state: UpdatePointer on press
 * and drag, UpdateObject on press, enter and exit, and ReleasePointer on release. Pointer records
 * and segments come from static pools.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

namespace SelnolixInput
{
	/// <summary>
	/// One segment: displacement from its start and the time taken.
	/// </summary>
	[System.Serializable]
	public class GestureInfo
	{
		public Vector2 delta;
		public float    deltaTime;
	}

	/// <summary>
	/// The base fields mark where and when the current segment began; the now fields hold the
	/// latest sample.
	/// </summary>
	[System.Serializable]
	public class PointerInfo
	{
		public int pointerId;
		public Vector2 nowPosition;
		public float nowTime;
		public GameObject nowObject;
		public Vector2 basePostion;
		public float baseTime;
		public List<GestureInfo> gestures;
	}

	public class GestureManager : SingletonMonoBehaviour<GestureManager> {

		/// <summary>
		/// Degrees, as returned by Vector2.Angle.
		/// </summary>
		public float mAngleTolerance = 8.0f;
		/// <summary>
		/// Compared to segment times taken from Time.realtimeSinceStartup, so in seconds.
		/// </summary>
		public float mFlickLimitTime = 2.0f;
		/// <summary>
		/// Same units as PointerEventData.position.
		/// </summary>
		public float mFlickMinLength = 10.0f;

		public List<PointerInfo> mPointers = new List<PointerInfo>();

		static ObjectStack<GestureInfo> mPoolGestureInfo = new ObjectStack<GestureInfo>(100);
		/// <summary>
		/// Both get and release clear the gestures list, so a reused record starts with no
		/// segments.
		/// </summary>
		static ObjectPoolStack<PointerInfo> mPoolPointerInfo = new ObjectPoolStack<PointerInfo>(10,
			new ObjectPoolStack<PointerInfo>.UnityFunc<PointerInfo>(() => { return new PointerInfo() { gestures = new List<GestureInfo>() }; }),
			new UnityAction<PointerInfo>((PointerInfo p) => { p.gestures.Clear(); }),
			new UnityAction<PointerInfo>((PointerInfo p) => { p.gestures.Clear(); })
		);

		#region MonoBehavior系
		void Awake()
		{
			Debug.Log("GestureManager.Awake");

			this.InstanceObjectOnAwake(this.gameObject);
		}
	
		void Start ()
		{
		
		}

		void Update () 
		{
			// Runs every frame, so a flick is re-sent each frame while it qualifies; ButtonBase
			// drops repeats.
			checkGesture();
		}

		void OnDestory()
		{
			Debug.Log("GestureManager.OnDestory");
		}
		#endregion

		#region GestureManagerとして
		/// <summary>
		/// For example, base (0,0), segment (10,0), last position (10,0), new position (10,10):
		/// delta (10,10) is 45 degrees off, above 8, so the segment is fixed at (10,0), base moves
		/// to (10,0), and a new segment (0,10) starts.
		/// </summary>
		public void UpdatePointer( PointerEventData eventData, float nowTime )
		{
			PointerInfo info;

			for( int i = 0; i < mPointers.Count; ++i )
			{
				info = mPointers[i];
				if( info.pointerId == eventData.pointerId )
				{
					Vector2 delta = eventData.position - info.basePostion;
					GestureInfo g;
					if( info.gestures.Count == 0 )
					{
						g = mPoolGestureInfo.Get();
						info.gestures.Add( g );		// 増やして
						g.delta = delta;			// 更新して
						g.deltaTime = ( nowTime - info.baseTime);
					}
					else
					{
						g = info.gestures[info.gestures.Count-1];
						// Vector2.Angle is unsigned, 0 to 180 degrees, so turns either way count.
						float angle = Vector2.Angle( g.delta, delta );
						if( angle > mAngleTolerance )
						{
							g.delta = info.nowPosition - info.basePostion;
							g.deltaTime = ( info.nowTime - info.baseTime);

							info.basePostion = info.nowPosition;
							info.baseTime = info.nowTime;

							g = mPoolGestureInfo.Get();
							info.gestures.Add( g );		// 増やして
							g.delta = eventData.position - info.basePostion;
							g.deltaTime = ( nowTime - info.baseTime);
						}
						else
						{
							g.delta = delta;
							g.deltaTime = ( nowTime - info.baseTime);
						}
					}

					info.nowPosition = eventData.position;
					info.nowTime = nowTime;

					return;
				}
			}

			// An unknown id gets a fresh record with no segment; checkGesture ignores it until the
			// next update adds one.
			info = mPoolPointerInfo.Get();
			info.pointerId = eventData.pointerId;
			info.nowPosition = eventData.position;
			info.nowTime = nowTime;
			info.nowObject = eventData.pointerPress;

			info.basePostion = info.nowPosition;
			info.baseTime = info.nowTime;

			mPointers.Add(info);
		}
		public void ReleasePointer( PointerEventData eventData, float nowTime )
		{
			for( int i = 0; i < mPointers.Count; ++i )
			{
				PointerInfo info = mPointers[i];
				if( info.pointerId == eventData.pointerId )
				{
					// Return right after RemoveAt, so the shifted indices never matter.
					mPoolPointerInfo.Release(info);
					mPointers.RemoveAt(i);
					return;
				}
			}
		}

		public void UpdateObject( int pointerId, GameObject nowObject )
		{
			// An unknown id, such as on hover before any press, changes nothing.
			for( int i = 0; i < mPointers.Count; ++i )
			{
				PointerInfo info = mPointers[i];
				if( info.pointerId == pointerId )
				{
					info.nowObject = nowObject;
					return;
				}
			}
		}

		public void checkGesture()
		{
			for( int i = 0; i < mPointers.Count; ++i )
			{
				PointerInfo info = mPointers[i];
				if( info.gestures.Count > 0 )
				{
					GestureInfo g = info.gestures[info.gestures.Count-1];
					// For example, delta (30,-5) over 0.1 s has length about 30.4, above 10 and
					// within 2 s; |x| > |y| and x > 0 give Right.
					if( g.deltaTime < mFlickLimitTime )
					{
						Vector2 d = g.delta;
						if( d.magnitude > mFlickMinLength )
						{
							// フリック有効！
							 FlickDirection flick = FlickDirection.None;
							// Ties between |x| and |y| go to the vertical directions.
							if( Mathf.Abs( d.x ) > Mathf.Abs( d.y ) )
							{
								if( d.x > 0 )	flick = FlickDirection.Right;
								else			flick = FlickDirection.Left;
							}
							else
							{
								if( d.y > 0 )	flick = FlickDirection.Up;
								else			flick = FlickDirection.Down;
							}

							// 送りだす
							if( info.nowObject != null )
							{
								// Only objects with a ButtonBase get flicks; a new FlickEventData
								// is made on each call.
								ButtonBase button = info.nowObject.GetComponent<ButtonBase>();
								if( button != null )
								{
									FlickEventData data = new FlickEventData();
									data.flickDirection = flick;
									data.pointerId = info.pointerId;
									button.OnPointerFlick( data );
								}
							}
						}
					}
				}
			}
		}

		#endregion

	}

	// とりあえず下に書いとく・・・
	class ObjectStack<T> where T : new()
	{
		/// <summary>
		/// Idle instances; Get makes a new one when it is empty.
		/// </summary>
		private readonly Stack<T> mStack;

		public ObjectStack(int capacity)
		{
			mStack = new Stack<T>(capacity);
		}

		public int CountAll { get; private set; }
		/// <summary>
		/// Objects created minus objects idle in the stack.
		/// </summary>
		public int CountActive { get { return CountAll - CountInactive; } }
		public int CountInactive { get { return mStack.Count; } }

		/// <summary>
		/// CountAll is left unchanged.
		/// </summary>
		public void Clear()
		{
			mStack.Clear();
		}

		public void Reserve(int count)
		{
			for (var i = 0; i < count; i++)
			{
				var element = new T();
				CountAll++;
				mStack.Push(element);
			}
		}

		public T Get()
		{
			T element;
			if (mStack.Count == 0)
			{
				element = new T();
				CountAll++;
			}
			else
			{
				element = mStack.Pop();
			}
			return element;
		}

		public void Release(T element)
		{
			// Check for elements that were not taken from pool
			// Mostly due to obsolete call to Release(), which can be just removed
			if (mStack.Count > 0 && ReferenceEquals(mStack.Peek(), element))
			{
				Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
			}

			mStack.Push(element);
		}
	}
	/// <summary>
	/// Same as ObjectStack, but creation, get and release go through the given callbacks.
	/// </summary>
	class ObjectPoolStack<T> where T : new()
	{
		private readonly Stack<T> mStack;

		private readonly UnityAction<T> mActionOnGet;
		private readonly UnityAction<T> mActionOnRelease;

		/// <summary>
		/// Factory used in place of new T(), so created objects can be set up, as GestureManager
		/// does with the gestures list.
		/// </summary>
		public delegate T UnityFunc<T>();
		private readonly UnityFunc<T> mActionOnNew;

		public ObjectPoolStack(int capacity,UnityFunc<T> actionOnNew, UnityAction<T> actionOnGet, UnityAction<T> actionOnRelease)
		{
			mStack = new Stack<T>(capacity);
			mActionOnNew = actionOnNew;
			mActionOnGet = actionOnGet;
			mActionOnRelease = actionOnRelease;
		}

		public int CountAll { get; private set; }
		public int CountActive { get { return CountAll - CountInactive; } }
		public int CountInactive { get { return mStack.Count; } }

		public void Clear()
		{
			mStack.Clear();
		}

		public void Reserve(int count)
		{
			for (var i = 0; i < count; i++)
			{
				T element = mActionOnNew();
				CountAll++;
				mStack.Push(element);
			}
		}

		public T Get()
		{
			T element;
			if (mStack.Count == 0)
			{
				element = mActionOnNew();
				CountAll++;
			}
			else
			{
				element = mStack.Pop();
			}
			// Runs for both new and reused objects.
			mActionOnGet(element);
			return element;
		}

		public void Release(T element)
		{
			// Check for elements that were not taken from pool
			// Mostly due to obsolete call to Release(), which can be just removed
			if (mStack.Count > 0 && ReferenceEquals(mStack.Peek(), element))
			{
				Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
			}

			// Runs before the object goes back onto the stack.
			mActionOnRelease(element);

			mStack.Push(element);
		}
	}
}
