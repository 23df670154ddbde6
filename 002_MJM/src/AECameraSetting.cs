/*
 * Each frame, reads the pixel size of the camera's render target, or of the game view when there
 * is none, and converts the camera's normalized viewport rect to pixels. When a screen manager is
 * assigned, flagged steps push that size into the manager and set clip planes, orthographic size
 * or field of view from the manager's values and world scale.
 */
#pragma warning disable 0067

using UnityEngine;
using AEU = DraveBex;

[AddComponentMenu( "AEAuth/AEAuth CameraSetting" )]
////////////////////////////////////////////////////////////////////////////////
//! AECameraSetting
////////////////////////////////////////////////////////////////////////////////
public class AECameraSetting : MonoBehaviour {
  //==============================================================================
  //! Construnctor/Destructor			初期化
  //==============================================================================
  public AECameraSetting() {
    __reset_internal();

    // The manager is cleared only here, so Reset restores the flags and pixel sizes but keeps the
    // assigned manager.
    manager						= null;
  }

  //==============================================================================
  // INSPECTOR PARAMETER
  //==============================================================================
  public AEAuthScreenManager	manager;

  /// <summary>
  /// Overwritten every Update while a Camera is present, so inspector edits to these do not last.
  /// </summary>
  public Vector2				screenPixels;
  public Vector2				viewportPixels;

  public bool					syncViewSize;
  public bool					syncClipPlane;
  public bool					syncOrthoSize;
  public bool					syncFieldOfView;

  //==============================================================================
  //! INTERNAL			初期化共通処理
  //==============================================================================
  private void __reset_internal() {
    screenPixels				= Vector2.zero;
    viewportPixels				= Vector2.zero;

    syncViewSize				= false;
    syncClipPlane				= true;
    syncOrthoSize				= false;
    syncFieldOfView				= true;
  }

  public void Reset() {
    __reset_internal();
  }

  //==============================================================================
  // UPDATE
  //==============================================================================
  public void Update() {
    Camera		camera		= GetComponent<Camera>();
    if( camera ) {
      RenderTexture	targetTexture = camera.targetTexture;
      Rect 				viewportRect	= camera.rect;

      if( targetTexture ) {
        screenPixels.x	= targetTexture.width;
        screenPixels.y	= targetTexture.height;
      } else {
        screenPixels	= AEU.Util.GetGameViewSize();
      }

      //	・グローバルビューポートを求める
      float xMin = Mathf.Max( 0, Mathf.Min( viewportRect.xMin, 1 ) );
      // Clamps the rect to [0,1] and keeps max at or above min, so the width is never negative.
      // Example: xMin -0.2 and xMax 0.6 on a 1000-pixel screen give 600 pixels.
      float xMax = Mathf.Max( xMin, Mathf.Min( viewportRect.xMax, 1 ) );
      viewportPixels.x = screenPixels.x * ( xMax - xMin );
      float yMin = Mathf.Max( 0, Mathf.Min( viewportRect.yMin, 1 ) );
      float yMax = Mathf.Max( yMin, Mathf.Min( viewportRect.yMax, 1 ) );
      viewportPixels.y = screenPixels.y * ( yMax - yMin );

      if( manager ) {
        Vector3 scale = manager.transform.lossyScale;

        // Runs before the ortho sync so the orthographic size below uses this frame's viewport
        // height.
        if( syncViewSize ) {
          manager.screenSize	= viewportPixels;
        }
        if( syncClipPlane ) {
          // Both clip distances scale with the manager's world z scale, and the far plane is three
          // times cameraZoom.
          camera.nearClipPlane	= 1.0f * scale.z;
          camera.farClipPlane		= manager.cameraZoom * 3.0f * scale.z;
        }
        if( syncOrthoSize && camera.orthographic ) {
          // orthographicSize is half the visible height: a 720-pixel height at y scale 0.01 gives
          // 3.6.
          camera.orthographicSize	= manager.screenSize.y * scale.y * 0.5f;
        }
        if( syncFieldOfView && !camera.orthographic ) {
          camera.fieldOfView		= manager.verticalFieldOfView;
        }
      }
    }
  }
};
