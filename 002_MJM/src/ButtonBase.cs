/*
 * Turns Unity EventSystem pointer callbacks into UnityEvents for press, release, enter, exit,
 * click, drag and flick, and reports each pointer to the GestureManager singleton, which later
 * calls OnPointerFlick on the button the pointer is over. Right and middle mouse buttons are
 * ignored throughout. When the pointer is released away from the pressed button, that button
 * passes the release on to the button the pointer entered, so that button can raise its exit and
 * click events. Subclasses decide whether enters, clicks and flicks count by overriding the three
 * virtual hooks.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

using SelnolixInput;

#region UnityEvent

/// <summary>
/// Serializable so handlers can be wired in the Inspector; carries the raw pointer event.
/// </summary>
[Serializable]
public class MyButtonEventData : UnityEvent<PointerEventData>
{

}

/// <summary>
/// Payload that GestureManager.checkGesture builds and passes to OnPointerFlick.
/// </summary>
[Serializable]
public class FlickEventData
{
	public FlickDirection flickDirection;
	public int pointerId;
}

[Serializable]
public class MyButtonFlickData : UnityEvent<FlickEventData>
{

}
#endregion


public class ButtonBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
{
	/// <summary>
	/// Set by a button the pointer enters while this one is held, and cleared when the pointer
	/// leaves that button; OnPointerUp passes the release on to it.
	/// </summary>
	public	GameObject		mPointerPress;		//これで現状押してるボタンを確認できます
	/// <summary>
	/// Last flick passed on; it blocks repeats of the same direction and stops the release counting
	/// as a click.
	/// </summary>
	public FlickDirection	mPointerFlick;
	
	/// <summary>
	/// True between OnPointerEnter and OnPointerExit; picks the branch in OnPointerUp.
	/// </summary>
	bool mPointerIn;
	bool mPointerDown;
	/// <summary>
	/// Makes each onExit pair with exactly one earlier onEnter.
	/// </summary>
	bool mPointerEnter;
	/// <summary>
	/// Set on exit and cleared on press; passed to IsPointClick as isOut.
	/// </summary>
	bool mPointerOut;

	public MyButtonEventData	onClick		= new MyButtonEventData();
	
	public MyButtonEventData	onEnter		= new MyButtonEventData();
	public MyButtonEventData	onExit		= new MyButtonEventData();
	
	public MyButtonEventData	onDown		= new MyButtonEventData();
	public MyButtonEventData	onUp		= new MyButtonEventData();
	public MyButtonFlickData	onFlick		= new MyButtonFlickData();
	public MyButtonEventData	onDrag		= new MyButtonEventData();

	void Awake()
	{
		mPointerIn = false;
		mPointerDown = false;

		mPointerEnter = false;
		mPointerOut = false;

		mPointerPress = null;
		mPointerFlick = FlickDirection.None;
	}

	void Start () {
	
	}
	
	void Update ()
	{
		
	}

	/// <summary>
	/// The base class accepts every pointer.
	/// </summary>
	public virtual bool IsPointEnter(int id )
	{
		return true;
	}

	/// <summary>
	/// The base class returns false, so onClick fires only in subclasses that override this.
	/// </summary>
	public virtual bool IsPointClick(int id, bool isOut )
	{
		return false;
	}

	/// <summary>
	/// The base class rejects every flick, so onFlick fires only in subclasses that override this.
	/// </summary>
	public virtual bool IsFlickDirection(FlickEventData direction )
	{
		return false;
	}

	// Unityのイベントシステムで動いている
	public void OnPointerDown (PointerEventData eventData)
	{
		// とりあえず諸々のチェック
		if( SingletonMonoBehaviour<GestureManager>.Instance == null )
			return;
		if ( eventData.button == PointerEventData.InputButton.Right){
			return;
		}
		if ( eventData.button == PointerEventData.InputButton.Middle){
			return;
		}


		// Starts or extends this pointer's track, then points it at this object so flicks are sent
		// here.
		SingletonMonoBehaviour<GestureManager>.Instance.UpdatePointer( eventData, Time.realtimeSinceStartup );
		SingletonMonoBehaviour<GestureManager>.Instance.UpdateObject( eventData.pointerId, gameObject );

		// Clearing the flick lets this new press end in a click.
		mPointerOut = false;
		mPointerFlick = FlickDirection.None;
		mPointerDown = true;
		onDown.Invoke( eventData );
		if( IsPointEnter(eventData.pointerId) )
		{
			// OnPointerEnter raises onEnter only while a press is active, so a press that began
			// without it raises onEnter here, once.
			if( mPointerEnter == false )
			{
				mPointerEnter = true;
				onEnter.Invoke( eventData );
			}
		}
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		// とりあえず諸々のチェック
		if( SingletonMonoBehaviour<GestureManager>.Instance == null )
			return;
		if (eventData.button == PointerEventData.InputButton.Right){
			return;
		}
		if (eventData.button == PointerEventData.InputButton.Middle){
			return;
		}

		// Drops the pointer's track, which ends flick detection for it.
		SingletonMonoBehaviour<GestureManager>.Instance.ReleasePointer(eventData, Time.realtimeSinceStartup );
		
		// 親から送られるケース
		if( mPointerDown )
		{
			// Only a button that saw the press raises onUp, so a button that gets a passed-on
			// release skips it.
			mPointerDown = false;
			onUp.Invoke( eventData );
		}

		if( mPointerIn )
		{
			if( mPointerEnter )
			{
				mPointerEnter = false;
				onExit.Invoke( eventData ); // Enter/Exitセットで使う人もいますよ
			}

			// A release after a flick is not a click; mPointerFlick resets when the pointer
			// is pressed or enters a button again.
			if( mPointerFlick == FlickDirection.None && IsPointClick(eventData.pointerId, mPointerOut ))
			{
				// メインのイベント通知も
				onClick.Invoke( eventData );
			}
		}
		else
		{
			// The comparison with this object stops the release being passed back into this same
			// method.
			if( mPointerPress != null && mPointerPress != this.gameObject )
			{
				ButtonBase parentObj = mPointerPress.GetComponent<ButtonBase>();
				if( parentObj != null )
				{
					parentObj.OnPointerUp( eventData );
				}
			}
		}
	}

	public void OnDrag (PointerEventData eventData)
	{
		// とりあえず諸々のチェック
		if( SingletonMonoBehaviour<GestureManager>.Instance == null )
			return;
		if (eventData.button == PointerEventData.InputButton.Right){
			return;
		}
		if (eventData.button == PointerEventData.InputButton.Middle){
			return;
		}

		onDrag.Invoke( eventData );
		SingletonMonoBehaviour<GestureManager>.Instance.UpdatePointer( eventData, Time.realtimeSinceStartup );
	}

	public void OnPointerEnter (PointerEventData eventData)
	{
		// とりあえず諸々のチェック
		if( SingletonMonoBehaviour<GestureManager>.Instance == null )
			return;
		if ( eventData.button == PointerEventData.InputButton.Right ){
			return;
		}

		if ( eventData.button == PointerEventData.InputButton.Middle ){
			return;
		}

		// Makes this object the flick target for the pointer.
		SingletonMonoBehaviour<GestureManager>.Instance.UpdateObject( eventData.pointerId, gameObject );
		mPointerFlick = FlickDirection.None;

		mPointerIn = true;
		// Tells whether the button that took the press is still held, so a button entered mid-drag
		// raises onEnter even though it was not pressed itself.
		bool parentDown = false;
		if( eventData.pointerPress != null )
		{
			ButtonBase parentObj = eventData.pointerPress.GetComponent<ButtonBase>();
			if( parentObj != null )
			{
				parentDown = parentObj.mPointerDown;
				parentObj.mPointerPress = this.gameObject;
			}
		}

		if( IsPointEnter(eventData.pointerId) )
		{
			if( mPointerDown || parentDown )
			{
				mPointerEnter = true;
				onEnter.Invoke( eventData );
			}
		}
	}

	public void OnPointerExit (PointerEventData eventData)
	{
		// とりあえず諸々のチェック
		if( SingletonMonoBehaviour<GestureManager>.Instance == null )
			return;
		if ( eventData.button == PointerEventData.InputButton.Right ){
			return;
		}

		if ( eventData.button == PointerEventData.InputButton.Middle ){
			return;
		}

		SingletonMonoBehaviour<GestureManager>.Instance.UpdateObject( eventData.pointerId, null );

		mPointerIn = false;
		mPointerOut = true;
		if( eventData.pointerPress != null )
		{
			ButtonBase parentObj = eventData.pointerPress.GetComponent<ButtonBase>();
			// Cleared only if it still names this object, so a record set by another button is
			// kept.
			if( parentObj != null && parentObj.mPointerPress == this.gameObject )
				parentObj.mPointerPress = null;
		}
		if( mPointerEnter )
		{
			mPointerEnter = false;
			onExit.Invoke( eventData );
		}
	}

	/// <summary>
	/// checkGesture calls this every frame while its conditions hold; comparing with the stored
	/// direction makes onFlick fire only when the direction changes.
	/// </summary>
	public void OnPointerFlick(FlickEventData eventData)
	{
		// デバッグログ
		if( mPointerFlick != eventData.flickDirection )
		{
			if( IsFlickDirection( eventData ) == true )
			{
				Debug.Log("OnPointerFlick: " + eventData.ToString());

				onFlick.Invoke( eventData );

				// Stored only when accepted, so a rejected direction is checked again next frame.
				mPointerFlick = eventData.flickDirection;
			}
		}
	}
}
