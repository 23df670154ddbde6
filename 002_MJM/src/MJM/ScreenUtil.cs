/*
 * Works out, once per run, how the physical screen maps onto the game's 960x640 design space and
 * gives layout helpers built on that mapping. The static constructor makes the screen landscape,
 * clamps the drawable main view to between 5:4 and 16:9, centres it as the safe area and then
 * derives resolution levels and sizes in original units. The later methods read only these
 * readonly values to scale positions, rects and hand-tile layouts. The nested classes build black
 * bars outside the main view and touch blockers outside the safe area, and format legacy GUI
 * styles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using TouchWrapper;
using FontRender;
using AEU = DraveBex;

namespace MJM
{
	// 画面解像度に応じた表示領域やスケールの計算を提供する
	public class ScreenUtil
	{
		// オリジナル解像度 (ゲーム内の物理サイズの基準となる解像度)
		public static readonly int ORIGINAL_WIDTH = 960;
		public static readonly int ORIGINAL_HEIGHT = 640;

		// 卓の人数 (ネームプレートの数)
		public const int PLAYER_MAX = 4;

		// オリジナルアスペクト比
		public static readonly float ORIGINAL_ASPECT = (float)ScreenUtil.ORIGINAL_WIDTH / (float)ScreenUtil.ORIGINAL_HEIGHT;

		// オリジナル解像度の解像度レベル
		public static readonly int ORIGINAL_RESOLUTION_LEVEL;

		// 画面サイズ (横長基準)
		public static readonly int TARGET_WIDTH;
		/// <summary>
		/// Landscape size in pixels: the larger screen side is always the width, so a portrait
		/// device gives the same values as a landscape one.
		/// </summary>
		public static readonly int TARGET_HEIGHT;

		// セーフティエリアの解像度レベル
		public static readonly int SAFE_AREA_RESOLUTION_LEVEL;

		// 画面全体をオリジナル解像度単位で表したサイズ
		public static readonly int ORIGINAL_FULLSCREEN_WIDTH;
		/// <summary>
		/// Screen size expressed in 960x640 units after scaling by getResolutionScale; each is at
		/// least its original value because the scale factor is floored at 1.
		/// </summary>
		public static readonly int ORIGINAL_FULLSCREEN_HEIGHT;

		// 描画最大領域の画面サイズ
		public static readonly int MAINVIEW_WIDTH;
		public static readonly int MAINVIEW_HEIGHT;
		public static readonly int ORIGINAL_MAINVIEW_WIDTH;
		/// <summary>
		/// Main view size in 960x640 units, computed the same way as the fullscreen size; with a
		/// 1920x1080 main view and scale 1.5 the height is 640*(1080/960) = 720 and the width is
		/// about 1280.
		/// </summary>
		public static readonly int ORIGINAL_MAINVIEW_HEIGHT;

		// セーフティーエリアの外枠
		public static readonly Rect SAFE_AREA_OUTLINE;
		
		// 画面のセーフティーエリア
		public static readonly Rect SAFE_AREA;

		// 画面のセーフティーエリアの画面サイズ
		public static readonly int ORIGINAL_SAFE_AREA_WIDTH;

		// 画面のセーフティーエリアの画面サイズ(16:9より横長の場合は16:9に制限する)
		public static readonly int RESTRICTED_SAFE_AREA_WIDTH;
		/// <summary>
		/// RESTRICTED_SAFE_AREA_WIDTH is in pixels and this one is in original units; each is
		/// capped at the 16:9 width of the safe area and never exceeds the unrestricted width.
		/// </summary>
		public static readonly int ORIGINAL_RESTRICTED_SAFE_AREA_WIDTH;

		/// <summary>
		/// The order of assignments matters: both resolution levels must be set before
		/// getResolutionScale is called, or its zero check returns 1, and MAINVIEW_WIDTH and
		/// MAINVIEW_HEIGHT must be final before the margin properties build the safe area.
		/// </summary>
		static ScreenUtil()
		{
			Boot.BootSequenceManager.BootCheck();

			// 幅が大きい方を横とする
			if( Screen.width < Screen.height ){
				TARGET_WIDTH  = Screen.height;
				TARGET_HEIGHT = Screen.width;
			}
			else{
				TARGET_WIDTH  = Screen.width;
				TARGET_HEIGHT = Screen.height;
			}
	
			ORIGINAL_RESOLUTION_LEVEL = getResolutionLevel( ORIGINAL_WIDTH, ORIGINAL_HEIGHT );

			// セーフエリア付きでの可変解像度サイズを求める
			float safe_aspect = ( 16.0f / 9.0f );

			// Only one side can be shrunk: wider than 16:9 loses width, narrower than 5:4 loses
			// height. For example, 2400x1080 becomes 1920x1080, which leaves a 240-pixel margin on
			// each side.
			MAINVIEW_WIDTH  = ( TARGET_WIDTH  );
			MAINVIEW_HEIGHT = ( TARGET_HEIGHT );

			// 描画範囲外を、黒スクリーンで隠しているので、描画最大領域は5:4~16:9までとする
			if( (float)MAINVIEW_WIDTH / (float)MAINVIEW_HEIGHT > safe_aspect )
			{
				// 縦に合わせて横幅を縮める
				MAINVIEW_WIDTH  = Mathf.CeilToInt( MAINVIEW_HEIGHT * safe_aspect );
			}
			else if( (float)MAINVIEW_WIDTH / (float)MAINVIEW_HEIGHT < ( 5.0f / 4.0f ) )
			{
				// 横に合わせて縦幅を縮める
				MAINVIEW_HEIGHT  = Mathf.CeilToInt( MAINVIEW_WIDTH * ( 4.0f / 5.0f ) );
			}

			// 左上原点のセーフティエリア幅
			Rect safeArea =  new Rect( MAINVIEW_BASE_MARGINE_X, MAINVIEW_BASE_MARGINE_Y, MAINVIEW_WIDTH, MAINVIEW_HEIGHT );
			SAFE_AREA_OUTLINE = safeArea;
			SAFE_AREA = safeArea;
			// For a 1920x1080 safe area this is min(1920/240, 1080/160) = min(8, 6) = 6, against
			// an original level of 4, so the resolution scale is 1.5.
			SAFE_AREA_RESOLUTION_LEVEL = getResolutionLevel( Mathf.CeilToInt( SAFE_AREA.width ), Mathf.CeilToInt( SAFE_AREA.height ) );

			float scale = 0;

			// 横基準の描画範囲サイズ
			scale = ( ScreenUtil.ORIGINAL_WIDTH * getResolutionScale() );
			// The ratio is floored at 1, so a screen smaller than the scaled original never yields
			// a size below 960 or 640.
			scale = Mathf.Max( 1.0f, MAINVIEW_WIDTH / scale );
			ORIGINAL_MAINVIEW_WIDTH  = Mathf.CeilToInt( ScreenUtil.ORIGINAL_WIDTH  * scale );

			// 縦基準の描画範囲サイズ
			scale = ( ScreenUtil.ORIGINAL_HEIGHT * getResolutionScale() );
			scale = Mathf.Max( 1.0f, MAINVIEW_HEIGHT / scale );
			ORIGINAL_MAINVIEW_HEIGHT  = Mathf.CeilToInt( ScreenUtil.ORIGINAL_HEIGHT  * scale );

			// 横基準の画面サイズ
			scale = ( ScreenUtil.ORIGINAL_WIDTH * getResolutionScale() );
			scale = Mathf.Max( 1.0f, TARGET_WIDTH / scale );
			ORIGINAL_FULLSCREEN_WIDTH  = Mathf.CeilToInt( ScreenUtil.ORIGINAL_WIDTH  * scale );

			// 縦基準の画面サイズ
			scale = ( ScreenUtil.ORIGINAL_HEIGHT * getResolutionScale() );
			scale = Mathf.Max( 1.0f, TARGET_HEIGHT / scale );
			ORIGINAL_FULLSCREEN_HEIGHT  = Mathf.CeilToInt( ScreenUtil.ORIGINAL_HEIGHT  * scale );
			
			// 横基準のセーフティエリアサイズ
			scale = ( ScreenUtil.ORIGINAL_WIDTH * getResolutionScale() );
			scale = Mathf.Max( 1.0f, SAFE_AREA.width / scale );
			ORIGINAL_SAFE_AREA_WIDTH  = Mathf.CeilToInt( ScreenUtil.ORIGINAL_WIDTH  * scale );

			// 16:9より横長の場合は16:9の幅に制限したセーフティエリア
			float mag = ( SAFE_AREA.height * safe_aspect / SAFE_AREA.width );
			// mag is below 1 only when the safe area is wider than 16:9; the following Min caps it
			// at 1 for narrower areas.
			ORIGINAL_RESTRICTED_SAFE_AREA_WIDTH = Mathf.CeilToInt( ORIGINAL_SAFE_AREA_WIDTH * mag );
			ORIGINAL_RESTRICTED_SAFE_AREA_WIDTH = Mathf.Min( ORIGINAL_RESTRICTED_SAFE_AREA_WIDTH, ORIGINAL_SAFE_AREA_WIDTH );
			
			RESTRICTED_SAFE_AREA_WIDTH = Mathf.CeilToInt( Mathf.Min( SAFE_AREA.width, SAFE_AREA.height * safe_aspect ) );
		}

		/// <summary>
		/// Counts how many quarter-size blocks of the original resolution (240x160) fit on each
		/// axis and takes the smaller count; integer division floors it, so 960x640 gives 4 and
		/// anything under 240 wide or 160 high gives 0.
		/// </summary>
		public static int getResolutionLevel( int in_width, int in_height )
		{
			int a = ORIGINAL_WIDTH  / 4;
			int b = ORIGINAL_HEIGHT / 4;

			int p = in_width  / a;
			int q = in_height / b;

			return Mathf.Min( p, q );
		}

		/// <summary>
		/// Returns the safe-area level divided by the original level, or 1 if either level is 0.
		/// Scaling therefore moves in steps of 0.25 rather than following the exact pixel ratio.
		/// </summary>
		public static float getResolutionScale()
		{
			if( SAFE_AREA_RESOLUTION_LEVEL == 0 || ORIGINAL_RESOLUTION_LEVEL == 0 ){
				return 1.0f;
			}
			if( SAFE_AREA_RESOLUTION_LEVEL == ORIGINAL_RESOLUTION_LEVEL ){
				return 1.0f;
			}
			return (float)SAFE_AREA_RESOLUTION_LEVEL / (float)ORIGINAL_RESOLUTION_LEVEL;
		}

		/// <summary>
		/// Half of the pixels cut from the target width, rounded up; 0 when the main view fills the
		/// width.
		/// </summary>
		public static int MAINVIEW_BASE_MARGINE_X
		{
			get{ return Mathf.CeilToInt( ( TARGET_WIDTH  - MAINVIEW_WIDTH  ) * 0.5f ); }
		}

		public static int MAINVIEW_BASE_MARGINE_Y
		{
			get{ return Mathf.CeilToInt( ( TARGET_HEIGHT - MAINVIEW_HEIGHT ) * 0.5f ); }
		}

		public static void adjustForFullScreen_posX( GameObject in_gobj )
		{
			if( in_gobj == null ){
				return;
			}
			// Positions are left untouched only when the main view is exactly 960x640; otherwise x
			// is stretched by ORIGINAL_MAINVIEW_WIDTH/960.
			if( ORIGINAL_WIDTH  == MAINVIEW_WIDTH  &&
			    ORIGINAL_HEIGHT == MAINVIEW_HEIGHT ){
				return;
			}

			Vector3 pos = in_gobj.transform.localPosition;
			pos.x *= (float)ScreenUtil.ORIGINAL_MAINVIEW_WIDTH  / (float)ORIGINAL_WIDTH;
			in_gobj.transform.localPosition = pos;
		}

		public static void adjustForSafeArea_posX( GameObject in_gobj )
		{
			if( in_gobj == null ){
				return;
			}
			if( ORIGINAL_WIDTH  == SAFE_AREA.width &&
			    ORIGINAL_HEIGHT == SAFE_AREA.height ){
				return;
			}

			Vector3 pos = in_gobj.transform.localPosition;
			pos.x *= (float)ORIGINAL_SAFE_AREA_WIDTH  / (float)ORIGINAL_WIDTH;
			in_gobj.transform.localPosition = pos;
		}

		/// <summary>
		/// Turns the input into a distance from the vertical centre of the 960x640 space, scales it
		/// by the hand-tile scale ratio and the resolution scale, and re-anchors it on the main
		/// view centre in pixels. It rounds up there and divides the scale back out, so the result
		/// is in original units.
		/// </summary>
		public static float recalcPosY_ConsoleOnTehai( float in_yofs_from_mc )
		{
			float newoffset = in_yofs_from_mc;

			newoffset = ( ORIGINAL_HEIGHT * 0.5f ) - newoffset;
			// The shared tile size cancels in this ratio, provided getDefaultPaiSize returns the
			// same value on both calls, leaving ORIGINAL_RESTRICTED_SAFE_AREA_WIDTH / 960.
			newoffset *= getTehaiBaseScale() / getTehaiOriginalBaseScale();
			newoffset *= ScreenUtil.getResolutionScale();
			newoffset = Mathf.CeilToInt( MAINVIEW_HEIGHT * 0.5f - newoffset );
			newoffset /= ScreenUtil.getResolutionScale();

			return newoffset;
		}

		// 制限付きセーフティエリア幅を、手牌の基準幅で割る
		public static float getTehaiBaseScale()
		{
			float tehaiSize = Game.Console.PaiSpawner2D.getDefaultPaiSize().x;
			tehaiSize *= 14.5f;
			// The divisor is 14.5 default tile widths. getTehaiOriginalBaseScale uses the same
			// divisor, so the two results stay comparable.
			return ORIGINAL_RESTRICTED_SAFE_AREA_WIDTH / tehaiSize;
		}

		// 解像度が960x640のものとして求めた基準スケール
		public static float getTehaiOriginalBaseScale()
		{
			float tehaiSize = Game.Console.PaiSpawner2D.getDefaultPaiSize().x;
			tehaiSize *= 14.5f;

			float baseScale = ORIGINAL_WIDTH / tehaiSize;

			return baseScale;
		}

		// 手牌のセンタリング用オフセット
		public static float getTehaiCenteringOffset()
		{
			// The hand width is scaled by the console's X scale and the resolution scale, so it is
			// in the same pixels as SAFE_AREA.width.
			float tehaiW = Game.Console.PaiSpawner2D.getDefaultPaiSize().x * 14.5f;
			float scaleX = GameConsole.getTehaiScaleX();
			tehaiW *= scaleX * getResolutionScale();
			// A hand as wide as the safe area or wider is not shifted, so a negative offset never
			// comes back.
			if( tehaiW >= SAFE_AREA.width ){
				return 0.0f;
			}
			float ofs = ( SAFE_AREA.width - tehaiW ) * 0.5f;
			return ofs;
		}

		// セーフエリアを使用するゲーム内表示2Dオブジェクトの、Safe領域調整用
		public static Rect adjustRectByResolutionScale( Rect in_org_rect )
		{
			float scale = getResolutionScale();

			float min_y = ( in_org_rect.yMin - ORIGINAL_HEIGHT * 0.5f ) * scale;
			float max_y = ( in_org_rect.yMax - ORIGINAL_HEIGHT * 0.5f ) * scale;
			float min_x = ( in_org_rect.xMin - ORIGINAL_WIDTH  * 0.5f ) * scale;
			float max_x = ( in_org_rect.xMax - ORIGINAL_WIDTH  * 0.5f ) * scale;
			Rect result = new Rect( Mathf.Ceil( min_x + MAINVIEW_WIDTH  * 0.5f ),
			                        Mathf.Ceil( min_y + MAINVIEW_HEIGHT * 0.5f ),
			                        Mathf.Ceil( max_x - min_x                  ),
			                        Mathf.Ceil( max_y - min_y                  ) );
			return result;
		}

		// セーフエリアを使用するゲーム内のSnap用座標補正 (Y軸上方向が反転していることに注意！！)
		public static Vector3 ScreenPointToPositionOnPivot( Vector3 in_pos, DraveBex.LayoutBase in_pivot )
		{
			Vector2 aeoffset;
			switch( in_pivot )
			{
			// Any pivot not listed falls through default to the safe area centre.
			case DraveBex.LayoutBase.TOP_LEFT:       aeoffset = new Vector2( SAFE_AREA.xMin,     SAFE_AREA.yMin     ); break;
			case DraveBex.LayoutBase.TOP_CENTER:     aeoffset = new Vector2( SAFE_AREA.center.x, SAFE_AREA.yMin     ); break;
			case DraveBex.LayoutBase.TOP_RIGHT:      aeoffset = new Vector2( SAFE_AREA.xMax,     SAFE_AREA.yMin     ); break;
			case DraveBex.LayoutBase.MIDDLE_LEFT:    aeoffset = new Vector2( SAFE_AREA.xMin,     SAFE_AREA.center.y ); break;
			default:
			case DraveBex.LayoutBase.MIDDLE_CENTER:  aeoffset = new Vector2( SAFE_AREA.center.x, SAFE_AREA.center.y ); break;
			case DraveBex.LayoutBase.MIDDLE_RIGHT:   aeoffset = new Vector2( SAFE_AREA.xMax,     SAFE_AREA.center.y ); break;
			case DraveBex.LayoutBase.BOTTOM_LEFT:    aeoffset = new Vector2( SAFE_AREA.xMin,     SAFE_AREA.yMax     ); break;
			case DraveBex.LayoutBase.BOTTOM_CENTER:  aeoffset = new Vector2( SAFE_AREA.center.x, SAFE_AREA.yMax     ); break;
			case DraveBex.LayoutBase.BOTTOM_RIGHT:   aeoffset = new Vector2( SAFE_AREA.xMax,     SAFE_AREA.yMax     ); break;
			}

			// 左上原点に対応
			aeoffset.y = TARGET_HEIGHT - aeoffset.y;

			in_pos.x = in_pos.x - aeoffset.x;
			in_pos.y = in_pos.y - aeoffset.y;

			// Dividing by the resolution scale converts the pixel offset from the pivot into
			// original units; z passes through unchanged.
			in_pos.x /= getResolutionScale();
			in_pos.y /= getResolutionScale();

			return in_pos;
		}

		// カメラが引かれたとき、卓上コンソールの位置を、画面の中央位置に補正する。
		public static Vector3 adjustCenteringConsolesOnStepBack( Vector3 in_pos )
		{
			// With a 1080-pixel safe height and scale 1.5, w = (1080/640)/1.5 = 1.125. It is then
			// divided by the camera step-back ratio, so both axes scale uniformly about the
			// origin.
			float w = (float)SAFE_AREA.height / ORIGINAL_HEIGHT;
			w /= getResolutionScale();
			in_pos.x *= w / DispManager.CameraStepBackRatio;
			in_pos.y *= w / DispManager.CameraStepBackRatio;

			return in_pos;
		}
		
		// 卓上コンソール用にPadding補正を行わない。Padding補正すると原点位置がおかしくなったり、カメラ引きによる中央配置がずれる。
		public static void SnapToAELayer_SeatConsoles( AEU.PlayerBase sourcePlayer, AE.ILayer sourceLayer, AEU.SpriteBase snapItem )
		{
			// The snap must run first, because the centring correction rescales the localPosition
			// that it writes; the sprite overload also copies the layer's anchor point.
			DraveBex.AEFunctions.SnapToAELayer( sourcePlayer, sourceLayer, snapItem.transform );
			snapItem.anchorPoint = sourceLayer.anchorPoint;

			snapItem.transform.localPosition = adjustCenteringConsolesOnStepBack( snapItem.transform.localPosition );
		}

		public static void SnapToAELayer_SeatConsoles( AEU.PlayerBase sourcePlayer, AE.ILayer sourceLayer, GameObject gobj )
		{
			DraveBex.AEFunctions.SnapToAELayer( sourcePlayer, sourceLayer, gobj.transform );

			gobj.transform.localPosition = adjustCenteringConsolesOnStepBack( gobj.transform.localPosition );
		}

		// メインビューマスクを作る
		public static void CreateMainViewMask()
		{
			// Created lazily; later calls keep the first instance.
			if( mainViewMask == null ){
				mainViewMask = new MainViewMask();
			}
		}

		// メインビューとセーフエリアの外枠のサイズが異なるかどうか
		public static bool IsSafeAreaExist()
		{
			// True when the outline's width or height differs from the main view's size.
			if( MAINVIEW_WIDTH  == ScreenUtil.SAFE_AREA_OUTLINE.width &&
			    MAINVIEW_HEIGHT == ScreenUtil.SAFE_AREA_OUTLINE.height ){
				return false;
			}
			return true;
		}

		// セーフエリアの外側のタッチをブロックするマスクを作る
		public static void CreateUnsafeAreaTouchMask()
		{
			if( unsafeAreaTouchMask == null ){
				unsafeAreaTouchMask = new UnsafeAreaTouchMask();
			}
		}

		// 旧GUI描画用のスタイルと矩形サイズを作る
		public static LegacyGUIParam CreateLegacyGUIParam( ArgsForCreateLegacyGUIParam in_args )
		{
			GUIStyle style = new GUIStyle( in_args.OriginalStyle ){ font = in_args.Font, fontSize = in_args.FontSize };
			Vector2 size = style.CalcSize( in_args.Content );
			// The minimum is applied before the maximum, so when they conflict the maximum wins on
			// that axis.
			if( in_args.MinRectSize.HasValue ){
				size = new Vector2( Mathf.Max( size.x, in_args.MinRectSize.Value.x ), Mathf.Max( size.y, in_args.MinRectSize.Value.y ) );
			}
			if( in_args.MaxRectSize.HasValue ){
				size = new Vector2( Mathf.Min( size.x, in_args.MaxRectSize.Value.x ), Mathf.Min( size.y, in_args.MaxRectSize.Value.y ) );
			}
			return new LegacyGUIParam( style, size );
		}

		// メインビューの外側を黒く塗りつぶすマスク
		private static MainViewMask mainViewMask;

		// セーフエリアの外側のタッチをブロックするマスク
		private static UnsafeAreaTouchMask unsafeAreaTouchMask;

		#region 実装詳細
		/// <summary>
		/// Builds at most one pair of black bars at priority 99 on the Bar screen manager. The main
		/// view is shrunk on only one axis, so the bars go left and right or top and bottom. When
		/// the view fills the screen both bars stay null and Dispose does nothing.
		/// </summary>
		private class MainViewMask : IDisposable
		{
			private SimpleMaskSprite mask1;
			private SimpleMaskSprite mask2;

			public MainViewMask()
			{
				var color = Color.black;
				var priority = 99;
				var overlayMask = DraveBex.AEFunctions.GetAEManager( DraveBex.AEScreens.Bar );

				// 横広
				if( ScreenUtil.MAINVIEW_WIDTH  < ScreenUtil.TARGET_WIDTH ){
					int margin_x = ScreenUtil.MAINVIEW_BASE_MARGINE_X;
					mask1 = new SimpleMaskSprite( "MainViewMask:Left",  new Rect( 0, 0,                           margin_x,              ScreenUtil.TARGET_HEIGHT ), color, priority, overlayMask );
					mask2 = new SimpleMaskSprite( "MainViewMask:Right", new Rect( ScreenUtil.TARGET_WIDTH-margin_x, 0, margin_x, ScreenUtil.TARGET_HEIGHT ), color, priority, overlayMask );
				}
				// 縦広
				else if( ScreenUtil.MAINVIEW_HEIGHT < ScreenUtil.TARGET_HEIGHT ){
					int margin_y = ScreenUtil.MAINVIEW_BASE_MARGINE_Y;
					mask1 = new SimpleMaskSprite( "MainViewMask:Top",    new Rect( 0, 0,                           ScreenUtil.TARGET_WIDTH, margin_y ), color, priority, overlayMask );
					mask2 = new SimpleMaskSprite( "MainViewMask:Bottom", new Rect( 0, ScreenUtil.TARGET_HEIGHT-margin_y, ScreenUtil.TARGET_WIDTH, margin_y ), color, priority, overlayMask );
				}
			}

			public void Dispose()
			{
				if( mask1 != null ){
					mask1.Dispose();
					mask1 = null;
				}
				if( mask2 != null ){
					mask2.Dispose();
					mask2 = null;
				}
			}
		}

		/// <summary>
		/// Sizes and tints the base sprite from a top-left-origin rect; y is negated so that a
		/// larger rect.y places the sprite lower.
		/// </summary>
		public class SimpleMaskSprite : AEWidget.AEWidgetSpriteBase
		{
			public SimpleMaskSprite( string name, Rect rect, Color color, int priority, AEAuthScreenManager aeManager )
				: base( name, aeManager )
			{
				this.aeSprite.width = (int)rect.width;
				this.aeSprite.height = (int)rect.height;
				this.transform.localPosition = new Vector3( rect.x, -rect.y );
				this.aeSprite.color = color;
				this.Priority = priority;
			}
		}

		private class UnsafeAreaTouchMask : IDisposable
		{
			/// <summary>
			/// Keeps every registered area so Dispose can remove each one; after Clear, a second
			/// Dispose does nothing.
			/// </summary>
			private List<TouchWrapper.TouchArea> mask_list = new List<TouchWrapper.TouchArea>();
			public UnsafeAreaTouchMask()
			{
				// Y軸方向逆トランスフォームを矩形生成で反映
				Rect safe_area = new Rect( ScreenUtil.SAFE_AREA.xMin, ScreenUtil.TARGET_HEIGHT - ScreenUtil.SAFE_AREA.yMax, ScreenUtil.SAFE_AREA.width, ScreenUtil.SAFE_AREA.height );
				// Only strips with room outside the safe area are made, up to four. The top strip
				// spans the full width, the left and right strips run from the safe area's top to
				// the screen bottom, and the bottom strip covers only the safe area's width.
				if( safe_area.yMin > 0 ){ // TOP
					createTouchArea( "SafeAreaOutline_top",    new Rect( 0,              0,            ScreenUtil.TARGET_WIDTH, safe_area.yMin ) );
				}
				if( safe_area.xMin > 0 ){ // LEFT
					createTouchArea( "SafeAreaOutline_left",   new Rect( 0,              safe_area.yMin, safe_area.xMin,         ScreenUtil.TARGET_HEIGHT - safe_area.yMin ) );
				}
				if( safe_area.xMax < ScreenUtil.TARGET_WIDTH ){ // RIGHT
					createTouchArea( "SafeAreaOutline_right",  new Rect( safe_area.xMax, safe_area.yMin, ScreenUtil.TARGET_WIDTH - safe_area.xMax, ScreenUtil.TARGET_HEIGHT - safe_area.yMin ) );
				}
				if( safe_area.yMax < ScreenUtil.TARGET_HEIGHT ){ // BOTTOM
					createTouchArea( "SafeAreaOutline_bottom", new Rect( safe_area.xMin, safe_area.yMax, safe_area.width, ScreenUtil.TARGET_HEIGHT - safe_area.yMax ) );
				}
			}

			// ItemMenuのタッチグループに登録する
			private void createTouchArea( string name, Rect rect )
			{
				var rectCollider = new MJM.Collider2D.RectCollider( rect );
				// Registered with priority 9999 in the ItemMenu group so that touches outside the
				// safe area hit these blockers.
				var touchArea = new TouchWrapper.TouchArea( name, rectCollider, 9999 );
				TouchWrapper.TouchManager.AddTouchArea( touchArea, TouchWrapper.TouchAreaGroupName.ItemMenu );
				mask_list.Add( touchArea );
			}
			public void Dispose()
			{
				foreach( var mask in mask_list ){
					TouchWrapper.TouchManager.RemoveTouchArea( mask );
				}
				mask_list.Clear();
			}
		}

		public class ArgsForCreateLegacyGUIParam
		{
			public readonly GUIStyle OriginalStyle;
			public readonly GUIContent Content;
			public readonly int FontSize;
			public readonly Vector2? MinRectSize;
			public readonly Vector2? MaxRectSize;
			public readonly UnityEngine.Font Font;

			public ArgsForCreateLegacyGUIParam( GUIStyle originalStyle, GUIContent content, int fontSize, Vector2? minRectSize, Vector2? maxRectSize, UnityEngine.Font font = null )
			{
				OriginalStyle = originalStyle;
				Content = content;
				FontSize = fontSize;
				MinRectSize = minRectSize;
				MaxRectSize = maxRectSize;
				// A null font is replaced by FontRenderStyle's default font, so
				// CreateLegacyGUIParam always receives a font.
				if( font == null ){
					this.Font = FontRender.FontRenderStyle.GetDefaultFont();
				}
				else{
					this.Font = font;
				}
			}
		}

		/// <summary>
		/// Holds the copied style and the clamped size that CreateLegacyGUIParam returns.
		/// </summary>
		public class LegacyGUIParam
		{
			public readonly GUIStyle Style;
			public readonly Vector2 RectSize;

			public LegacyGUIParam( GUIStyle style, Vector2 rectSize )
			{
				Style = style;
				RectSize = rectSize;
			}
		}
		#endregion
	}
}
