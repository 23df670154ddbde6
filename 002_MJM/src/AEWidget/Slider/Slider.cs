/*
 * Provides vertical and horizontal sliders, each built from a base rect with a nob rect parented
 * to it; the nob's offset along the base maps to a value from 0 to 1. Base touch events drive two
 * flags. OnDown goes to OnTouched, which decides whether the press grabbed the nob or should move
 * it. Down goes to OnMoved, which drags only while the nob is held. Released goes to OnReleased,
 * which clears both flags. Every movement passes through OnMovedInner, which clamps, optionally
 * snaps, stores the position and ratio, and places the nob. onValueChange raises OnValueChange
 * only when the ratio differs from the last reported value.
 */
using System;
using UnityEngine;
using DraveBex;
using AEU = DraveBex;
using AEWidget;
using AEWidget.Generic;

namespace AEWidget.Slider
{
	/// <summary>
	/// Vertical offsets grow downward from the base's top: the nob's local Y is set to the negative
	/// of its offset.
	/// </summary>
	public  class Vertical: IDisposable
	{

		private TouchRectExtend baseWidget;
		private TouchRectExtend nobWidget;
		private float slideRatio;
		/// <summary>
		/// Offset of the nob along the base in AE units, kept within 0 to movableArea by
		/// OnMovedInner.
		/// </summary>
		private float nobLocationY;
		/// <summary>
		/// A value of 0 or 1 means continuous movement; SetSnapCounts never stores less than 1.
		/// </summary>
		private int numOfSnapPoint;

		/// <summary>
		/// Base length minus nob length. For example, a base 200 high with a nob 40 high gives 160,
		/// the span that maps onto ratio 0 to 1.
		/// </summary>
		private int movableArea;
		private bool isDisposed = false;
		public EventHandlerObject<float> OnValueChange = new EventHandlerObject<float>();

		/// <summary>
		/// Starts at 0, so a change that leaves the ratio at 0 is never reported.
		/// </summary>
		private float latestValue;
		public Vertical( AEScreens in_touch_screen, int baseHeight, int nobHeight, int basePriority, int nobPriority, string in_base_texture, string in_nob_texture ) 
		{
			// The width of both rects is fixed at 32; only the heights come from the arguments.
			baseWidget = new TouchRectExtend( in_base_texture, 32, baseHeight, basePriority, in_touch_screen );
			nobWidget = new TouchRectExtend( in_nob_texture, 32, nobHeight, nobPriority, in_touch_screen );
			if( baseWidget == null || nobWidget == null ) {
				Dispose();
				return;
			}
			baseWidget.aeItem.priority = basePriority;
			movableArea = baseHeight - nobHeight;
			
			// Parenting makes the nob's local position relative to the base, so OnMovedInner can
			// set it directly from the offset.
			nobWidget.transform.parent = baseWidget.transform;
			nobWidget.transform.localPosition = Vector3.zero;			
			nobWidget.aeItem.priority = nobPriority;
			nobWidget.IsPassThrough = true;
			
			// A press that lands on the nob itself also marks it as held, so a following drag
			// moves it.
			nobWidget.Down.AddEventListener( ( sender ) => {
				isHoldingNob = true;
			} );

			// The touch margins scale with resolution. With a density of 1.5 they become 23, 45,
			// 75 and 30 (left, right, top, bottom) after ceiling.
			float density = MJM.ScreenUtil.getResolutionScale();
			baseWidget.changeExpandTouchArea( new RectOffset(
				Mathf.CeilToInt( 15.0f * density ), 
				Mathf.CeilToInt( 30.0f * density ), 
				Mathf.CeilToInt( 50.0f * density ),
				Mathf.CeilToInt( 20.0f * density )
			) );

			slideRatio = 0;
			nobLocationY = 0;
			numOfSnapPoint = 0;

			// Senders that are not ITouch are ignored. onValueChange runs after OnReleased so that
			// a step made on release is reported.
			baseWidget.Released.AddEventListener( ( sender ) => {
				TouchWrapper.ITouch touch = sender as TouchWrapper.ITouch;
				if( touch != null ) {
					OnReleased( touch );
					onValueChange();
				}
			} );
			
			baseWidget.OnDown.AddEventListener( ( sender ) => {
				TouchWrapper.ITouch touch = sender as TouchWrapper.ITouch;
				if( touch != null ) {
					OnTouched( touch );					
				}
			} );
			

			baseWidget.Down.AddEventListener( ( sender ) => {
				TouchWrapper.ITouch touch = sender as TouchWrapper.ITouch;
				if( touch != null ) {
					OnMoved( touch );
					onValueChange();
				}				
			} );
			// When a texture fails to load, the skin set by the TouchRectExtend constructor is
			// left unchanged.
			Texture tempTexForLoad_ = Resources.Load( in_base_texture ) as Texture;
			if( tempTexForLoad_ == null ) {
			}else {
				BaseSkin = tempTexForLoad_;
			}
			Texture tempNobTexForLoad_ = Resources.Load( in_nob_texture ) as Texture;
			if( tempNobTexForLoad_ == null ) {
			}else {
				NobSkin = tempNobTexForLoad_;
			}
		}

		public Transform Transform {
			get {
				// Returns null after Dispose because the widgets are cleared.
				if( baseWidget == null ) {
					return null;
				}
				return baseWidget.transform;
			}
		}
		
		public AEU.SpriteBase aeItem {
			get {
				if( baseWidget == null ) {
					return null;
				}
				return baseWidget.aeItem;
			}
		}

		public Texture BaseSkin {
			set {
				if( baseWidget != null ) {
					baseWidget.Skin = value; 
				}
			}
		}

		public Texture NobSkin {
			set {
				if( nobWidget != null ) {
					nobWidget.Skin = value; 
				}
			}
		}

		/// <summary>
		/// Recomputes movableArea from the base height. The nob is not repositioned until the next
		/// move.
		/// </summary>
		public int NobHeight {
			set {
				if( nobWidget != null ) {
					nobWidget.Height = value;
				}
				if( baseWidget != null ) {
					movableArea = ( int )baseWidget.Height - value;
				}
			}			
		}
		
		public RectOffset NobTouchareaExpandOffset {
			set {
				nobWidget.changeExpandTouchArea( value );
			}
		}
		

		private bool isHoldingNob = false;
		private bool isDragged = false;

		/// <summary>
		/// インスタンスを破棄します。
		/// </summary>
		public void Dispose()
		{
			// Repeated calls do nothing after the first.
			if( !isDisposed ) { 
				if( baseWidget != null ) { 
					baseWidget.Dispose();
					baseWidget = null;
				}
				if( nobWidget != null ) { 
					nobWidget.Dispose();
					nobWidget = null;
				}
				isDisposed = true;
			}
		}


		/// <summary>
		/// スライダーの値を設定します。
		/// </summary>		
		public void SetValue( float value ) { 
			// Clamps to 0..1 and places the nob through OnMovedInner, so snapping can change the
			// stored value. With movableArea 160 and 5 snap points, 0.3 gives 48, which snaps to
			// 40, so GetValue returns 0.25.
			if( value > 1.0f) { 
				value = 1.0f;
			}else if( value < 0.0f ) { 
				value = 0.0f;
			}
			slideRatio = value;
			float localPosY = movableArea * slideRatio;
			OnMovedInner( localPosY );
			onValueChange();
		}

		/// <summary>
		/// スライダーの値を取得します。
		/// </summary>		
		public float GetValue() { 
			return slideRatio;
		}

		/// <summary>
		/// スナップポイント数を設定します。
		/// </summary>		
		public void SetSnapCounts( int count ) { 
			// Counts below 1 are raised to 1, which leaves snapping off.
			numOfSnapPoint = Mathf.Max( 1, count );
		}
		

		// スライダーの値が変更されていたら、OnValueChangeを呼び出します。
		private void onValueChange() { 
			// Exact float comparison: any difference in the ratio is reported.
			if( latestValue == slideRatio ) { 
				return;
			}
			latestValue = slideRatio;
			OnValueChange.Exec( slideRatio );
		}


		private bool isReady() {
			return ( baseWidget != null && nobWidget != null );
		}

		// ボタンを離されたとき
		private void OnReleased( TouchWrapper.ITouch touch ) {
			if( !isReady() ) return;
			// A tap that grabbed the nob without dragging moves it only when the touch lies within
			// half a nob of either end of the base; it then steps like a tap beside the nob.
			if( isHoldingNob && !isDragged ) {
					float localPosY = -ToAELocalPosition( touch.Position ).y;
					localPosY += nobWidget.Height * 0.5f; //nobの上端からの距離に変換					
					if( localPosY < nobWidget.Height * 0.5f || localPosY > baseWidget.Height - ( nobWidget.Height * 0.5f ) ) {
						MoveNobOnTouch( touch );						
					}
			}
			isHoldingNob = false;
			isDragged = false;
		}

		// ボタンを押されたとき
		private void OnTouched( TouchWrapper.ITouch touch ) {
			if( !isReady() ) return;
			// The button sound plays on every press, whether or not the nob is hit.
			SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );
			// A touch within half a nob height of nobLocationY counts as grabbing the nob.
			// Otherwise the nob is stepped or jumped toward the touch and is not held.
			if( Mathf.Abs( -ToAELocalPosition( touch.Position ).y - nobLocationY ) <= nobWidget.Height * 0.5f ) { 
				isHoldingNob = true;			
			}else {				
				MoveNobOnTouch( touch );				
				isHoldingNob = false;
			}
			isDragged = false;
		}

		// ボタンをドラッグしているとき
		private void OnMoved( TouchWrapper.ITouch touch ) {
			if( !isReady() ) return;
			// Drags that start away from the nob move nothing.
			if( !isHoldingNob ) {
				return;
			}			
			float localPosY = -ToAELocalPosition( touch.Position ).y;
			OnMovedInner( localPosY );
			isDragged = true;
		}

		// ボタンを押したとき、nobを移動させる
		private void MoveNobOnTouch( TouchWrapper.ITouch touch ) {
			if( !isReady() ) return;
			float localPosY  = -ToAELocalPosition( touch.Position ).y;
			// With snapping, a tap moves the nob one snap interval toward the touch instead of
			// jumping to it. With movableArea 160 and 5 points, a nob at 40 tapped at 130 goes to
			// 80. Without snapping, the nob jumps to the touch.
			if( numOfSnapPoint > 1 ) {		
				float offset = ( float )movableArea / ( float )( numOfSnapPoint - 1 ); 
				if( localPosY < nobLocationY ) {
					localPosY = nobLocationY - offset;					
				}else {
					localPosY = nobLocationY + offset;					
				}				
			}			
			
			OnMovedInner( localPosY );
		}

		/// <summary>
		/// スクリーン空間ではなく local空間で座標を指定して、nobを移動させます。
		///    nob自分を上、baseの左下を原点( 0,0 )とした座標系 
		/// </summary>	
		private void OnMovedInner( float localPosY ) {
			// Every nob placement passes through here, so movableArea bounds both dragging and
			// SetValue.
			if( !isReady() ) return;
			// localPosYを 0から nobを収められる長さの範囲にクランプ
			if( localPosY > movableArea ) {
				localPosY = movableArea;
			}
			else if( localPosY < 0.0f ) {
				localPosY = 0.0f;
			}

			// Localで座標が取得できたら、スナップポイント数から反映させる位置を決定する			
			if( numOfSnapPoint > 1 ) {
				// スナップポイントを、上から何番目にあるかを算出
				float nobArea = ( float )movableArea / ( float )( numOfSnapPoint - 1 );
				
				float offsetValue = nobArea * 0.5f;
				// Rounds to the nearest snap point, with exact halves rounding down. With an
				// interval of 40, offset 60 gives 40 and offset 61 gives 80.
				while( offsetValue < localPosY ) {
					offsetValue += nobArea;

				}
				// 少数第三位が切り捨てられ、最後にズレてしまうのを防ぐ。
				localPosY = offsetValue - ( nobArea * 0.5f );				
			}
	
			nobLocationY = localPosY;
			
			// スライダーの比率を更新する
			slideRatio = localPosY / movableArea;
			
			// nobのlocationをタッチ位置に移動させる
			// nobは、スライダーの左上が原点であるため、スクリーン空間よりLocalPositionを算出し、Positionの計算では加算ではなく減算を行う
			Vector3 pos = new Vector3( 0, -localPosY, 0 );
			// The offset is negated because the nob's local Y runs downward from the base's top.
			nobWidget.transform.localPosition = pos;
		}
		
		/// <summary>
		/// nobの位置を設定します。内部使用以外は使用しない。
		/// </summary>	
		private void setNobPosition( float in_ratio ) {
			if( !isReady() ) return;
			nobLocationY = movableArea * slideRatio;
			OnMovedInner( nobLocationY );
		}
		
		private UnityEngine.Vector3 ToAELocalPosition( UnityEngine.Vector3 touchPos ) {
			if( !isReady() ) return Vector3.zero;
			// Turns a screen touch into base-relative AE units. Y is inverted with the main
			// camera, the base's local position and half the nob height (scaled by resolution) are
			// applied, Y is inverted back, and the result is divided by the resolution scale.
			Vector3 pos = DraveBex.Math.Invert.ScreenSpace.Y( Camera.main, touchPos );
			pos += baseWidget.transform.localPosition;
			pos.y -= nobWidget.Height * 0.5f * MJM.ScreenUtil.getResolutionScale();
			Vector3 ret = DraveBex.Math.Invert.Vec3.Y( pos );
			ret /= MJM.ScreenUtil.getResolutionScale();
			return( ret );
		}

	}

	//baseとnobに同じサイズの RectTouchAreaを適用するのではなく、
	//nobだけ touch時に縁に隙間を作った状態を作って、掴みやすさを確保するための実装
	public class Horizontal: IDisposable
	{
		private TouchRectExtend baseWidget;
		private TouchRectExtend nobWidget;
		private float slideRatio;
		private float nobLocationX;
		private int numOfSnapPoint;

		private int movableArea;
		private bool isDisposed = false;
		public EventHandlerObject<float> OnValueChange = new EventHandlerObject<float>();

		private float latestValue;
		/// <summary>
		/// Built like Vertical with width and height swapped. The height is fixed at 32, and the
		/// nob's local X equals its offset with no sign flip.
		/// </summary>
		public Horizontal( AEScreens in_touch_screen, int baseWidth, int nobWidth, int basePriority, int nobPriority, string in_base_texture, string in_nob_texture ) 
		{
			baseWidget = new TouchRectExtend( in_base_texture, baseWidth, 32, basePriority, in_touch_screen );
			nobWidget = new TouchRectExtend( in_nob_texture, nobWidth, 32, nobPriority, in_touch_screen );
			
			if( !isReady() ) {
				Dispose();
				return;
			}

			baseWidget.aeItem.priority = basePriority;
			// For example, a base 300 wide with a nob 60 wide gives a range of 240.
			movableArea = baseWidth - nobWidth;
			
			nobWidget.transform.parent = baseWidget.transform;
			nobWidget.transform.localPosition = Vector3.zero;			
			nobWidget.aeItem.priority = nobPriority;
			nobWidget.IsPassThrough = true;
			
			nobWidget.Down.AddEventListener( ( sender ) => {
				isHoldingNob = true;
			} );

			
			float density = MJM.ScreenUtil.getResolutionScale();
			baseWidget.changeExpandTouchArea( new RectOffset(
				Mathf.CeilToInt( 15.0f * density ), 
				Mathf.CeilToInt( 30.0f * density ), 
				Mathf.CeilToInt( 50.0f * density ),
				Mathf.CeilToInt( 20.0f * density )
			) );
			slideRatio = 0;
			nobLocationX = 0;
			numOfSnapPoint = 0;

			baseWidget.Released.AddEventListener( ( sender ) => {
				TouchWrapper.ITouch touch = sender as TouchWrapper.ITouch;
				if( touch != null ) {
					OnReleased( touch );
					onValueChange();
				}
			} );
			
			baseWidget.OnDown.AddEventListener( ( sender ) => {
				TouchWrapper.ITouch touch = sender as TouchWrapper.ITouch;
				if( touch != null ) {
					OnTouched( touch );					
				}
			} );
			

			baseWidget.Down.AddEventListener( ( sender ) => {
				TouchWrapper.ITouch touch = sender as TouchWrapper.ITouch;
				if( touch != null ) {
					OnMoved( touch );
					onValueChange();
				}				
			} );
			Texture tempTexForLoad_ = Resources.Load( in_base_texture ) as Texture;
			if( tempTexForLoad_ == null ) {
			}else {
				BaseSkin = tempTexForLoad_;
			}
			Texture tempNobTexForLoad_ = Resources.Load( in_nob_texture ) as Texture;
			if( tempNobTexForLoad_ == null ) {
			}else {
				NobSkin = tempNobTexForLoad_;
			}
		}

		public Transform Transform {
			get {
				if( baseWidget == null ) {
					return null;
				}
				return baseWidget.transform;
			}
		}
		
		public AEU.SpriteBase aeItem {
			get {
				if( baseWidget == null ) {
					return null;
				}
				return baseWidget.aeItem;
			}
		}

		public Texture BaseSkin {
			set {
				if( baseWidget != null ) {
					baseWidget.Skin = value;
				}	
			}
		}

		public Texture NobSkin {
			set {
				if( nobWidget != null ) { 
					nobWidget.Skin = value;
				}
			}
		}

		public int NobWidth {
			set {
				if( nobWidget != null ) {
					nobWidget.Width = value;
				}
				if( baseWidget != null ) {
					movableArea = ( int )baseWidget.Width - value;
				}
			}			
		}
		
		public RectOffset NobTouchareaExpandOffset {
			set {
				nobWidget.changeExpandTouchArea( value );
			}
		}
		

		private bool isHoldingNob = false;
		private bool isDragged = false;


		private bool isReady() {
			return ( baseWidget != null && nobWidget != null );
		}

		/// <summary>
		/// インスタンスを破棄します。
		/// </summary>
		public void Dispose()
		{
			if( !isDisposed ) { 
				if( baseWidget != null ) { 
					baseWidget.Dispose();
					baseWidget = null;
				}
				if( nobWidget != null ) { 
					nobWidget.Dispose();
					nobWidget = null;
				}
				isDisposed = true;
			}
		}


		/// <summary>
		/// スライダーの値を設定します。
		/// </summary>		
		public void SetValue( float value ) { 
			if( value > 1.0f) { 
				value = 1.0f;
			}else if( value < 0.0f ) { 
				value = 0.0f;
			}
			slideRatio = value;
			float localPosX = movableArea * slideRatio;
			OnMovedInner( localPosX );
			onValueChange();
		}

		/// <summary>
		/// スライダーの値を取得します。
		/// </summary>		
		public float GetValue() { 
			return slideRatio;
		}

		/// <summary>
		/// スナップポイント数を設定します。
		/// </summary>		
		public void SetSnapCounts( int count ) { 
			numOfSnapPoint = Mathf.Max( 1, count );
		}
		

		// スライダーの値が変更されていたら、OnValueChangeを呼び出します。
		private void onValueChange() { 
			if( latestValue == slideRatio ) { 
				return;
			}
			latestValue = slideRatio;
			OnValueChange.Exec( slideRatio );
		}

		// ボタンを離されたとき
		private void OnReleased( TouchWrapper.ITouch touch ) {
			if( !isReady() ) return;
			if( isHoldingNob && !isDragged ) {
					// Same end-zone rule as Vertical: a tap on the nob without a drag moves it
					// only within half a nob of either end.
					float localPosX = ToAELocalPosition( touch.Position ).x;
					localPosX += nobWidget.Width * 0.5f; //nobの端からの距離に変換					
					if( localPosX < nobWidget.Width * 0.5f || localPosX > baseWidget.Width - ( nobWidget.Width * 0.5f ) ) {
						MoveNobOnTouch( touch );						
					}
			} 
			isHoldingNob = false;
			isDragged = false;
		}
		
		// ボタンを押されたとき
		private void OnTouched( TouchWrapper.ITouch touch ) {
			if( !isReady() ) return;
			SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );
			// Grab test along X: within half a nob width of nobLocationX holds the nob.
			if( Mathf.Abs( ToAELocalPosition( touch.Position ).x - nobLocationX ) <= nobWidget.Width * 0.5f ) { 
				isHoldingNob = true;
			}else {				
				MoveNobOnTouch( touch );
				isHoldingNob = false;
			}
			isDragged = false;
		}
		
		// ボタンをドラッグしているとき
		private void OnMoved( TouchWrapper.ITouch touch ) {
			if( !isReady() ) return;
			if( !isHoldingNob ) {
				return;
			}			
			float localPosX = ToAELocalPosition( touch.Position ).x;
			OnMovedInner( localPosX );
			isDragged = true;
		}
		
		// ボタンを押したとき、nobを移動させる
		private void MoveNobOnTouch( TouchWrapper.ITouch touch ) {
			if( !isReady() ) return;
			float localPosX  = ToAELocalPosition( touch.Position ).x;
			// Snapping makes a tap step one interval left or right of the current nob position.
			if( numOfSnapPoint > 1 ) {		
				float offset = ( float )movableArea / ( float )( numOfSnapPoint - 1 ); 
				if( localPosX < nobLocationX ) {
					localPosX = nobLocationX - offset;					
				}else {
					localPosX = nobLocationX + offset;					
				}				
			}			
			
			OnMovedInner( localPosX );
		}

		// スクリーン空間ではなく、ae local空間で座標を指定して、
		// nobを移動させる
		private void OnMovedInner( float localPosX ) {
			if( !isReady() ) return;
			// localPosXを 0, nobの長さの範囲にクランプ
			if( localPosX > movableArea ) {
				localPosX = movableArea;
			}
			else if( localPosX < 0.0f ) {
				localPosX = 0.0f;
			}
			
			// Localで座標が取得できたら、スナップポイント数から反映させる位置を決定する			
			if( numOfSnapPoint > 1 ) {
				// スナップポイントを、左から何番目にあるかを算出
				float nobArea = ( float )movableArea / ( float )( numOfSnapPoint - 1 );
				
				float offsetValue = nobArea * 0.5f;
				// Same nearest-point rounding as Vertical, counted from the left edge.
				while( offsetValue < localPosX ) {
					offsetValue += nobArea;

				}
				// 少数第三位が切り捨てられ、最後にズレてしまうのを防ぐ。
				localPosX = offsetValue - ( nobArea * 0.5f );				
			}
	
			nobLocationX = localPosX;
			
			// スライダーの比率を更新する
			slideRatio = localPosX / movableArea;
			
			// nobのlocationをタッチ位置に移動させる
			Vector3 pos = new Vector3( localPosX, 0, 0 );
			nobWidget.transform.localPosition = pos;
		}
		
		// nobの位置を設定します。内部使用以外は使用しない。
		private void setNobPosition( float in_ratio ) {
			if( !isReady() ) return;
			nobLocationX = movableArea * slideRatio;
			OnMovedInner( nobLocationX );
		}
		
		private Vector3 ToAELocalPosition( Vector3 touchPos ) {
			if( !isReady() ) return Vector3.zero;
			// Unlike Vertical, the base's local position is subtracted, and half the nob width is
			// taken off X before scaling.
			Vector3 pos = DraveBex.Math.Invert.ScreenSpace.Y( Camera.main, touchPos );
			pos -= baseWidget.transform.localPosition;
			pos.x -= nobWidget.Width * 0.5f  * MJM.ScreenUtil.getResolutionScale();
			Vector3 ret = DraveBex.Math.Invert.Vec3.Y( pos );
			ret /= MJM.ScreenUtil.getResolutionScale();
			return( ret );
		}

	}
}
