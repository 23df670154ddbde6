/*
 * Connects a widget to the touch system. The collider rectangle follows the widget's TouchRect,
 * widened by an explicit offset, or otherwise by 15 on each side. Activating registers the area
 * with TouchManager under its group and refreshes the rectangle; deactivating, Dispose and the
 * finalizer unregister it. The widget's transform-change event triggers AreaUpdate, so the area
 * moves with the widget, and touch-begin events are split into first contact and hold.
 */
namespace AEWidget
{
	using System;
	using UnityEngine;
	using TouchWrapper;
	using DraveBex;

	public class TouchArea : TouchWrapper.TouchArea, IDisposable
	{
		private IAEWidgetable touchableItem;
		static readonly UnityEngine.RectOffset autoExpandOffest = new UnityEngine.RectOffset(15,15,15,15);
		
		private bool _isActive;
		
		private UnityEngine.RectOffset _expandOffset;
		private bool hasExpandOffset = false;

		/// <summary>
		/// Maps each listed screen to the group of the same name; any other value throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static TouchAreaGroupName AEScreensToTouchAreaGroupName(AEScreens screen)
		{
			switch(screen)
			{
			case AEScreens.System:			return TouchAreaGroupName.System;
			case AEScreens.ItemMenu:		return TouchAreaGroupName.ItemMenu;
			case AEScreens.Bar:				return TouchAreaGroupName.Bar;
			case AEScreens.User:			return TouchAreaGroupName.User;
			case AEScreens.GameConsole:		return TouchAreaGroupName.GameConsole;
			case AEScreens.GameConsoleAvatar:	return TouchAreaGroupName.GameConsoleAvatar;
			}
			
			throw new ArgumentOutOfRangeException(string.Format("AEWidget.TouchArea.AEScreensToTouchAreaGroupName : 対応するTouchAreaGroupNameが無い (screen : {0}",screen));
		}
		
		/// <summary>
		/// _isActive starts false, so setting IsActive to true here does register the area, and
		/// AreaUpdate runs again after registering.
		/// </summary>
		public TouchArea(IAEWidgetable touchableItem, int priority, TouchAreaGroupName group = TouchAreaGroupName.User, bool isAutoExpandArea = true) : base(touchableItem.name, new MJM.Collider2D.RectCollider(new Rect()), priority)
		{
			this.group = group;
			this.touchableItem = touchableItem;
			this.IsAutoExpandArea = isAutoExpandArea;
			
			// TouchAreaの初期化.
			this.AreaUpdate();
			this.UpdateEnable = false;

			// Widget側にフック.
			this.IsActive = true;
			this.touchableItem.OnTransformChanged += OnTransformChanged;
	
			this.FingerTouchBeginEventHandler += _begin;
			this.FingerTouchEndEventHandler += _end;
		}
		
		private TouchAreaGroupName group { get; set; }

		public bool UpdateEnable { get; set; }
		
		/// <summary>
		/// TouchManager is called only when the state flips; setting the same value again changes
		/// nothing there.
		/// </summary>
		public bool IsActive 
		{
			get
			{
				return this._isActive;
			}
			set
			{
				if(value)
				{
					if(_isActive == false)
					{
						TouchManager.AddTouchArea(this, this.group);
						this.AreaUpdate();
					}
				}
				else
				{
					if(_isActive == true)
					{
						TouchManager.RemoveTouchArea(this);
					}
				}
				
				_reset();
				
				this._isActive = value;
			}
		}
		
		public bool IsAutoExpandArea { get; set; }
		
		/// <summary>
		/// Once set, this offset takes precedence over automatic expansion.
		/// </summary>
		public UnityEngine.RectOffset ExpandOffset
		{
			get
			{
				return _expandOffset;
			}
			set
			{
				hasExpandOffset = true;
				_expandOffset = value;
			}
		}
		
		public event TouchAreaEventHandler FingerTouchOnBeginEventHandler;
		public event TouchAreaEventHandler FingerTouchHoldEventHandler;
		
		/// <summary>
		/// The Began phase goes to FingerTouchOnBeginEventHandler; any other phase delivered on the
		/// begin event goes to FingerTouchHoldEventHandler.
		/// </summary>
		private void _begin(object sender, ITouch touch)
		{
			if(touch.Phase == TouchPhase.Began)
			{
				if(FingerTouchOnBeginEventHandler != null)
				FingerTouchOnBeginEventHandler(sender,touch);
			}
			else
			{
				if(FingerTouchHoldEventHandler != null)
				FingerTouchHoldEventHandler(sender,touch);
			}
		}
	
		private void _end(object sender, ITouch touch)
		{
			_reset();
		}

		private void _reset()
		{
		
		}
		
		/// <summary>
		/// The rectangle is reassigned from the widget before it is expanded, so the expansion is
		/// applied to a fresh rectangle each time.
		/// </summary>
		public void AreaUpdate()
		{
			this.Collider.ColliderRect = this.touchableItem.TouchRect;
			
			if(hasExpandOffset)
			{
				this.Collider.Expand(this._expandOffset);
			}
			else if(this.IsAutoExpandArea)
			{
				this.Collider.Expand(autoExpandOffest);
			}
		}
		
		private void OnTransformChanged(UnityEngine.Transform transform)
		{
			this.AreaUpdate();
		}

		public void Update()
		{
		}
		
		/// <summary>
		/// Unregisters the area by deactivating it; the finalizer also calls this.
		/// </summary>
		public void Dispose()
		{
			this.IsActive = false;
		}

		~TouchArea()
		{
			this.Dispose();
		}
	}
}
