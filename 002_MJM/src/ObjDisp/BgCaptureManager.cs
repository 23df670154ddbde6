/*
 * Renders chosen parts of the scene into a screen-sized render texture, then shows that texture on
 * a full-screen plane so the captured objects can be hidden while the plane stands in for them.
 * setup must run first: it builds the texture and two planes that sample it, an opaque one and a
 * transparent one. request points the chosen cameras at the texture, shows the matching plane,
 * sets display flags and moves m_step to CAPTURE. The next update detaches the cameras, hides what
 * was captured and moves to CAPTURE_END, where it captures again if the texture is lost. cancel
 * undoes the camera, plane and flag changes and returns to SLEEP.
 */
namespace ObjDisp {
	/*!
	@brief	BGキャプチャ管理
	*/
	public class BgCaptureManager {
		/// <summary>
		/// Selects which set of cameras renders into the texture; NONE selects no branch in
		/// request, update or cancel.
		/// </summary>
		public enum CaptureRange {
			NONE,
			BG_TO_NAME_PLATE,
			BG_TO_PAI,
			NAME_PLATE_ONLY,
		};
		/// <summary>
		/// SLEEP until a request succeeds, CAPTURE until the next update call, then CAPTURE_END
		/// while the captured image is on show; cancel returns to SLEEP.
		/// </summary>
		private enum Step {
			SLEEP,
			CAPTURE,
			CAPTURE_END,
		};
		/// <summary>
		/// One texture serves every capture range, and both materials sample it, so a new capture
		/// replaces what either plane shows.
		/// </summary>
		private UnityEngine.RenderTexture	m_capture_texture = null;
		private UnityEngine.Material		m_capture_material = null;
		private UnityEngine.GameObject		m_capture_screen = null;
		/// <summary>
		/// The transparent material and plane are used only by NAME_PLATE_ONLY, whose camera setup
		/// clears the texture to transparent black.
		/// </summary>
		private UnityEngine.Material		m_capture_material2 = null;
		private UnityEngine.GameObject		m_capture_screen2 = null;
		private CaptureRange				m_range = CaptureRange.NONE;
		private Step						m_step = Step.SLEEP;

		public BgCaptureManager() {
			m_range = CaptureRange.NONE;
			m_step = Step.SLEEP;
		}
		/// <summary>
		/// Release frees the texture's GPU memory before Destroy removes the object; the other four
		/// fields are only set to null here.
		/// </summary>
		public void OnDestroy() {
			if(m_capture_texture != null) {
				m_capture_texture.Release();
				UnityEngine.GameObject.Destroy(m_capture_texture);
				m_capture_texture = null;
			}
			m_capture_material = null;
			m_capture_screen = null;
			m_capture_material2 = null;
			m_capture_screen2 = null;
		}

		public void setup() {
			setup_inner();
		}
		/// <summary>
		/// A request is dropped while one is in CAPTURE but accepted in CAPTURE_END, so a new
		/// capture can replace the one on show. It also needs setup to have made the opaque plane
		/// and the texture.
		/// </summary>
		public void request(CaptureRange in_range) {
			if(m_step == Step.CAPTURE) {	//	リクエスト中の場合は無視
				return;
			}
			if(m_capture_screen == null) {
				return;
			}
			if(m_capture_texture == null) {
				return;
			}

			// m_range is set even when the request_ method's camera setup fails; m_step then keeps
			// its old value, and update acts on that old step under the new range.
			switch(in_range) {
			case CaptureRange.BG_TO_NAME_PLATE:	//	BGから名札までをキャプチャ
				request_BgToNamePlate();
				m_range = in_range;
			break;
			case CaptureRange.BG_TO_PAI:		//	BGから牌までをキャプチャ
				request_BgToPai();
				m_range = in_range;
			break;
			case CaptureRange.NAME_PLATE_ONLY:	//	アフター用の名札のみをキャプチャ
				request_NamePlate();
				m_range = in_range;
			break;
			default:	//	キャプチャ不要時
			break;
			}
		}
		/// <summary>
		/// Call once per frame after request; the CAPTURE step detaches the cameras, so they must
		/// have rendered into the texture between request and this call.
		/// </summary>
		public void update() {
			switch(m_range) {
			case CaptureRange.BG_TO_NAME_PLATE:	//	BGから名札までをキャプチャ
				update_BgToNamePlate();
			break;
			case CaptureRange.BG_TO_PAI:		//	BGから牌までをキャプチャ
				update_BgToPai();
			break;
			case CaptureRange.NAME_PLATE_ONLY:	//	アフター用の名札のみをキャプチャ
				update_NamePlate();
			break;
			default:	//	キャプチャ不要時
			break;
			}
		}
		/// <summary>
		/// In any state but SLEEP, undoes what the current range's request changed. m_range is left
		/// as it is, so while m_step is SLEEP later update calls find nothing to do.
		/// </summary>
		public void cancel() {
			if(m_step == Step.SLEEP) {
				return;
			}
			switch(m_range) {
			case CaptureRange.BG_TO_NAME_PLATE:	//	BGから名札までをキャプチャ
				cancel_BgToNamePlate();
			break;
			case CaptureRange.BG_TO_PAI:		//	BGから牌までをキャプチャ
				cancel_BgToPai();
			break;
			case CaptureRange.NAME_PLATE_ONLY:	//	アフター用の名札のみをキャプチャ
				cancel_NamePlate();
			break;
			case CaptureRange.NONE:	//	キャプチャ不要時
			break;
			}
		}

		//	初期化
		private void setup_inner() {
			// A missing camera or a failed creation returns early with fields left null, which
			// makes request return early too.
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam == null) {
				return;
			}
			if(cam.getRootGameObject() == null) {
				return;
			}
			UnityEngine.Camera bg_camera = cam.getChildCamera(GameCamera.CameraLayerID.BG);
			if(bg_camera == null) {
				return;
			}
			// The texture and size_rect both use the screen size in pixels, so one texel covers
			// one pixel, and Point filtering stops it being blurred.
			m_capture_texture = ObjDispUtil.createRenderTexture("BgTexture", UnityEngine.Screen.width, UnityEngine.Screen.height);
			if(m_capture_texture == null) {
				return;
			}
			m_capture_texture.filterMode = UnityEngine.FilterMode.Point;
			m_capture_material = ObjDispUtil.createTextureMaterial(m_capture_texture,
																	"Custom/Opaque2D");
			m_capture_material2 =  ObjDispUtil.createTextureMaterial(m_capture_texture,
																	"Custom/Transparent2D");
			// Without both materials the texture reference is dropped, so request refuses to run.
			if(m_capture_material == null || m_capture_material2 == null) {
				m_capture_texture = null;
				return;
			}
			UnityEngine.Rect size_rect = new UnityEngine.Rect(0.0f, 0.0f, UnityEngine.Screen.width, UnityEngine.Screen.height);
			UnityEngine.Rect uv_rect = new UnityEngine.Rect(0.0f, 0.0f, 1.0f, 1.0f);
			m_capture_screen = ObjDispUtil.createScreenPlane(bg_camera.gameObject, m_capture_material, size_rect, uv_rect, "capturedBgPlane_Opaque");
			// Each plane goes under the camera root on the CAPTURE_PLANE layer and starts
			// inactive, so nothing shows until activateCapturePlate.
			if(m_capture_screen != null) {
				m_capture_screen.transform.parent = cam.getRootGameObject().transform;
				m_capture_screen.layer = (int)GameOptions.Layer.CAPTURE_PLANE;
				m_capture_screen.SetActive(false);
			}
			m_capture_screen2 = ObjDispUtil.createScreenPlane(bg_camera.gameObject, m_capture_material2, size_rect, uv_rect, "capturedBgPlane_Transparent");
			if(m_capture_screen2 != null) {
				m_capture_screen2.transform.parent = cam.getRootGameObject().transform;
				m_capture_screen2.layer = (int)GameOptions.Layer.CAPTURE_PLANE;
				m_capture_screen2.SetActive(false);
			}
		}

		//	キャプチャ用のスクリーン有効化
		private void activateCapturePlate(DispConfig.CameraDepth in_camera_depth, bool in_is_transparent) {
			// Exactly one plane is shown: the transparent one when in_is_transparent is true,
			// otherwise the opaque one. The capture-plane camera is then enabled, and its depth
			// sets where the captured image falls in Unity's camera draw order, since lower depths
			// draw first.
			if(in_is_transparent) {
				if(m_capture_screen2 != null) {
					m_capture_screen2.gameObject.SetActive(true);
				}
				if(m_capture_screen != null) {
					m_capture_screen.gameObject.SetActive(false);
				}
			}else {
				if(m_capture_screen != null) {
					m_capture_screen.gameObject.SetActive(true);
				}
				if(m_capture_screen2 != null) {
					m_capture_screen2.gameObject.SetActive(false);
				}
			}
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam == null) {
				return;
			}
			UnityEngine.Camera cap_camera = cam.getChildCamera(GameCamera.CameraLayerID.CAPTURE_PLANE);
			if(cap_camera != null) {
				cap_camera.gameObject.SetActive(true);
				cap_camera.depth = (int)in_camera_depth;
			}
		}

		//	キャプチャ用のスクリーン無効化
		private void deactivateCapturePlate() {
			// Reverses activateCapturePlate by hiding both planes and turning off the
			// capture-plane camera; only the cancel paths call it.
			if(m_capture_screen != null) {
				m_capture_screen.gameObject.SetActive(false);
			}
			if(m_capture_screen2 != null) {
				m_capture_screen2.gameObject.SetActive(false);
			}
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam == null) {
				return;
			}
			UnityEngine.Camera cap_camera = cam.getChildCamera(GameCamera.CameraLayerID.CAPTURE_PLANE);
			if(cap_camera != null) {
				cap_camera.gameObject.SetActive(false);
			}
		}

		//	キャプチャのリクエスト
		//	BGから名札までをキャプチャ
		private void request_BgToNamePlate() {
			// Camera setup runs first, so on failure neither the plane nor the display flags
			// change. The flags then show the name plates and hide their cursor, the wait plates
			// and pao for the captured frame.
			if(setupCamera_BgToNamePlate() == false) {
				return;
			}
			activateCapturePlate(DispConfig.CameraDepth.DEPTH_BG_CAPTURE_PLANE, false);
			//
			DispManager.activateDefaultRaxa();
			GameConsole.toggleNamePlateDispFlag(true);
			GameConsole.toggleNamePlateCursorDispFlag(false);
			GameConsole.toggleWaitPlateDispFlag(false);
			GameConsole.paoDispAllClear();

			m_step = Step.CAPTURE;
		}

		/// <summary>
		/// In CAPTURE the cameras are detached and the name plates hidden because the plane now
		/// shows them, while the cursor and wait plates come back. In CAPTURE_END, if IsCreated
		/// reports the texture lost, request_BgToNamePlate captures again and sets m_step back to
		/// CAPTURE.
		/// </summary>
		private void update_BgToNamePlate() {
			switch(m_step) {
			case Step.CAPTURE:
				resetCamera_BgToNamePlate();
				//
				DispManager.deactivateDefaultRaxa();
				GameConsole.toggleNamePlateDispFlag(false);
				GameConsole.toggleNamePlateCursorDispFlag(true);
				GameConsole.toggleWaitPlateDispFlag(true);
				//
				m_step = Step.CAPTURE_END;
			break;
			case Step.CAPTURE_END:
				if(!m_capture_texture.IsCreated()) {	//	デバイス落ちを考慮して作り直し
					request_BgToNamePlate();
				}
			break;
			default:
			break;
			}
		}

		/// <summary>
		/// Sets the main camera's clear flags to Nothing, which update's CAPTURE step leaves
		/// untouched, and turns every flag back on, including the name plates the capture had
		/// hidden.
		/// </summary>
		private void cancel_BgToNamePlate() {
			if(m_step == Step.SLEEP) {
				return;
			}
			resetCamera_BgToNamePlate();
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam != null) {
				UnityEngine.Camera main_camera = cam.getChildCamera(GameCamera.CameraLayerID.MAIN);
				if(main_camera != null) {
					main_camera.clearFlags = UnityEngine.CameraClearFlags.Nothing;
				}
			}
			deactivateCapturePlate();
			DispManager.activateDefaultRaxa();
			GameConsole.toggleNamePlateDispFlag(true);
			GameConsole.toggleNamePlateCursorDispFlag(true);
			GameConsole.toggleWaitPlateDispFlag(true);
			m_step = Step.SLEEP;
		}
		private bool setupCamera_BgToNamePlate() {
			// All four cameras are found before any is changed, so a false return leaves them as
			// they were. The name-plate camera is the Camera component two transforms above the
			// avatar screen manager.
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam == null) {
				return false;
			}
			UnityEngine.Camera bg_camera = cam.getChildCamera(GameCamera.CameraLayerID.BG);
			if(bg_camera == null) {
				return false;
			}
			UnityEngine.Camera main_camera = cam.getChildCamera(GameCamera.CameraLayerID.MAIN);
			if(main_camera == null) {
				return false;
			}
			AEAuthScreenManager acam = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsoleAvatar);
			if(acam == null) {
				return false;
			}
			UnityEngine.Camera name_plate_camera = acam.transform.parent.parent.GetComponent<UnityEngine.Camera>();
			if(name_plate_camera == null) {
				return false;
			}
			//	TargetとなるTextureを設定
			bg_camera.targetTexture = m_capture_texture;
			name_plate_camera.targetTexture = m_capture_texture;

			//	コレを消さないと背景がデカールの破線を拾います
			main_camera.clearFlags = UnityEngine.CameraClearFlags.Depth;
			return true;
		}
		private void resetCamera_BgToNamePlate() {
			// A null targetTexture sends a camera back to the screen. Each camera is looked up
			// again and skipped if it is missing.
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam != null) {
				UnityEngine.Camera bg_camera = cam.getChildCamera(GameCamera.CameraLayerID.BG);
				if(bg_camera != null) {
					bg_camera.targetTexture = null;
				}
			}
			AEAuthScreenManager acam = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsoleAvatar);
			if(acam != null) {
				UnityEngine.Camera name_plate_camera = acam.transform.parent.parent.GetComponent<UnityEngine.Camera>();
				if(name_plate_camera != null) {
					name_plate_camera.targetTexture = null;
				}
			}
		}

		//	キャプチャのリクエスト
		//	BGから牌までをキャプチャ
		private void request_BgToPai() {
			// Puts the opaque plane at the whole-capture depth. It turns on pai, the default
			// elements and the info base and hides the name plates, console cursors and wait
			// plates, so the capture holds none of those overlays.
			if(setupCamera_BgToPai() == false) {
				return;
			}
			activateCapturePlate(DispConfig.CameraDepth.DEPTH_WHOLE_CAPTURE_PLANE, false);
			//
			DispManager.changePaiDispFlag(true);
			DispManager.activateDefaultRaxa();
			DispManager.changeInfBaseDispFlag(true);
			GameConsole.toggleNamePlateDispFlag(false);
			GameConsole.toggleNamePlateCursorDispFlag(false);
			GameConsole.changeCenterConsoleCursorDispFlag(false);
			GameConsole.toggleWaitPlateDispFlag(false);
			GameConsole.paoDispAllClear();

			m_step = Step.CAPTURE;
		}
		/// <summary>
		/// After detaching the cameras, the pai, default elements and info base are hidden because
		/// the plane now shows them. With no main game camera the method returns before
		/// CAPTURE_END, so the next update runs this step again.
		/// </summary>
		private void update_BgToPai() {
			switch(m_step) {
			case Step.CAPTURE:
				resetCamera_BgToPai();
				//
				DispManager.changePaiDispFlag(false);
				DispManager.deactivateDefaultRaxa();
				DispManager.changeInfBaseDispFlag(false);
				GameConsole.toggleWaitPlateDispFlag(true);
				{//	影厚み無効のためキャプチャプレーンもろとも牌下へ
					GameCamera cam = DispManager.getMainGameCamera();
					if(cam == null) {
						return;
					}
					UnityEngine.Camera cap_camera = cam.getChildCamera(GameCamera.CameraLayerID.CAPTURE_PLANE);
					if(cap_camera != null) {
						cap_camera.depth = (int)DispConfig.CameraDepth.DEPTH_SHADOW_PLANE;
					}
				}
				//
				m_step = Step.CAPTURE_END;
			break;
			case Step.CAPTURE_END:
				if(!m_capture_texture.IsCreated()) {	//	デバイス落ちを考慮して作り直し
					request_BgToPai();
				}
			break;
			default:
			break;
			}
		}
		/// <summary>
		/// Puts back everything request_BgToPai and setupCamera_BgToPai changed, including the
		/// decal layer bits through resetCamera_BgToPai, then returns to SLEEP.
		/// </summary>
		private void cancel_BgToPai() {
			if(m_step == Step.SLEEP) {
				return;
			}
			resetCamera_BgToPai();
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam != null) {
				UnityEngine.Camera main_camera = cam.getChildCamera(GameCamera.CameraLayerID.MAIN);
				if(main_camera != null) {
					main_camera.clearFlags = UnityEngine.CameraClearFlags.Nothing;
				}
			}
			deactivateCapturePlate();
			DispManager.changePaiDispFlag(true);
			DispManager.activateDefaultRaxa();
			DispManager.changeInfBaseDispFlag(true);
			GameConsole.toggleNamePlateDispFlag(true);
			GameConsole.toggleNamePlateCursorDispFlag(true);
			GameConsole.changeCenterConsoleCursorDispFlag(true);
			GameConsole.toggleWaitPlateDispFlag(true);
			m_step = Step.SLEEP;
		}
		private bool setupCamera_BgToPai() {
			// The main, BG and name-plate cameras, and the shadow-plane camera if present, all
			// draw into the one texture. The BOARD_DECAL bit moves from the main camera's culling
			// mask to the capture-plane camera's: &= ~(1<<layer) clears only that layer's bit and
			// |= sets it, so other layers stay as they were.
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam == null) {
				return false;
			}
			UnityEngine.Camera bg_camera = cam.getChildCamera(GameCamera.CameraLayerID.BG);
			if(bg_camera == null) {
				return false;
			}
			UnityEngine.Camera main_camera = cam.getChildCamera(GameCamera.CameraLayerID.MAIN);
			if(main_camera == null) {
				return false;
			}
			AEAuthScreenManager acam = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsoleAvatar);
			if(acam == null) {
				return false;
			}
			UnityEngine.Camera name_plate_camera = acam.transform.parent.parent.GetComponent<UnityEngine.Camera>();
			if(name_plate_camera == null) {
				return false;
			}

			//	Targetとなるtextureを設定
			main_camera.targetTexture = m_capture_texture;
			main_camera.cullingMask &= ~(1<<(int)GameOptions.Layer.BOARD_DECAL);	//	構造物のデカールを非表示【PK_A-407】

			bg_camera.targetTexture = m_capture_texture;
			name_plate_camera.targetTexture = m_capture_texture;

			//
			UnityEngine.Camera shadow_camera = cam.getChildCamera(GameCamera.CameraLayerID.SHADOW_PLANE);
			if(shadow_camera != null) {
				shadow_camera.targetTexture = m_capture_texture;
			}

			//	コレを消さないと背景がデカールの破線を拾います
			main_camera.clearFlags = UnityEngine.CameraClearFlags.Depth;
			UnityEngine.Camera capture_camera = cam.getChildCamera(GameCamera.CameraLayerID.CAPTURE_PLANE);
			if(capture_camera != null) {
				capture_camera.cullingMask |= (1<<(int)GameOptions.Layer.BOARD_DECAL);
			}

			return true;
		}
		private void resetCamera_BgToPai() {
			// Mirrors setupCamera_BgToPai: targets go back to null and the BOARD_DECAL bit moves
			// back to the main camera's mask. Setting or clearing a bit twice gives the same mask,
			// so a repeat call changes nothing more.
			GameCamera cam = DispManager.getMainGameCamera();
			if(cam != null) {
				UnityEngine.Camera bg_camera = cam.getChildCamera(GameCamera.CameraLayerID.BG);
				if(bg_camera != null) {
					bg_camera.targetTexture = null;
				}
				UnityEngine.Camera main_camera = cam.getChildCamera(GameCamera.CameraLayerID.MAIN);
				if(main_camera != null) {
					main_camera.targetTexture = null;
					main_camera.cullingMask |= (1<<(int)GameOptions.Layer.BOARD_DECAL);	//	構造物のデカールを再表示【PK_A-407】
				}
				UnityEngine.Camera shadow_camera = cam.getChildCamera(GameCamera.CameraLayerID.SHADOW_PLANE);
				if(shadow_camera != null) {
					shadow_camera.targetTexture = null;
				}
				UnityEngine.Camera capture_camera = cam.getChildCamera(GameCamera.CameraLayerID.CAPTURE_PLANE);
				if(capture_camera != null) {
					capture_camera.cullingMask &= ~(1<<(int)GameOptions.Layer.BOARD_DECAL);
				}
			}
			AEAuthScreenManager acam = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsoleAvatar);
			if(acam != null) {
				UnityEngine.Camera name_plate_camera = acam.transform.parent.parent.GetComponent<UnityEngine.Camera>();
				if(name_plate_camera != null) {
					name_plate_camera.targetTexture = null;
				}
			}
		}

		//	キャプチャのリクエスト
		//	アフター用の名札のみをキャプチャ
		private void request_NamePlate() {
			// Uses the transparent plane at the 2D name-plate depth. Only GameConsole flags
			// change, because the DispManager objects the other ranges toggle are not part of this
			// capture.
			if(setupCamera_NamePlate() == false) {
				return;
			}
			activateCapturePlate(DispConfig.CameraDepth.DEPTH_NAMEPLATE_2D, true);
			//
			GameConsole.toggleNamePlateDispFlag(true);
			GameConsole.toggleNamePlateCursorDispFlag(false);
			GameConsole.toggleWaitPlateDispFlag(false);
			GameConsole.paoDispAllClear();

			m_step = Step.CAPTURE;
		}
		/// <summary>
		/// Follows the same two-step pattern as update_BgToNamePlate, but resetCamera_NamePlate
		/// also sets the name-plate camera's clear flags to Nothing.
		/// </summary>
		private void update_NamePlate() {
			switch(m_step) {
			case Step.CAPTURE:
				resetCamera_NamePlate();
				//
				GameConsole.toggleNamePlateDispFlag(false);
				GameConsole.toggleNamePlateCursorDispFlag(true);
				GameConsole.toggleWaitPlateDispFlag(true);
				//
				m_step = Step.CAPTURE_END;
			break;
			case Step.CAPTURE_END:
				if(!m_capture_texture.IsCreated()) {	//	デバイス落ちを考慮して作り直し
					request_NamePlate();
				}
			break;
			default:
			break;
			}
		}
		/// <summary>
		/// Unlike the other cancels it leaves the main camera's clear flags alone, because this
		/// range never changes them.
		/// </summary>
		private void cancel_NamePlate() {
			if(m_step == Step.SLEEP) {
				return;
			}
			resetCamera_NamePlate();
			deactivateCapturePlate();
			GameConsole.toggleNamePlateDispFlag(true);
			GameConsole.toggleNamePlateCursorDispFlag(true);
			GameConsole.toggleWaitPlateDispFlag(true);
			m_step = Step.SLEEP;
		}
		private bool setupCamera_NamePlate() {
			// Only the name-plate camera is redirected. A SolidColor clear with an all-zero colour
			// wipes the texture to transparent black on each render, so nothing from an earlier BG
			// capture stays under the name plates.
			AEAuthScreenManager acam = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsoleAvatar);
			if(acam == null) {
				return false;
			}
			UnityEngine.Camera name_plate_camera = acam.transform.parent.parent.GetComponent<UnityEngine.Camera>();
			if(name_plate_camera == null) {
				return false;
			}
			//	TargetとなるTextureを設定
			name_plate_camera.targetTexture = m_capture_texture;
			name_plate_camera.backgroundColor = new UnityEngine.Color(0.0f, 0.0f, 0.0f, 0.0f);	//	透過指定
			name_plate_camera.clearFlags = UnityEngine.CameraClearFlags.SolidColor;				//	一旦全クリア
			return true;
		}
		private void resetCamera_NamePlate() {
			// Clear flags are set to Nothing, not to the value they had before
			// setupCamera_NamePlate, because that value is never stored.
			AEAuthScreenManager acam = DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.GameConsoleAvatar);
			if(acam != null) {
				UnityEngine.Camera name_plate_camera = acam.transform.parent.parent.GetComponent<UnityEngine.Camera>();
				if(name_plate_camera != null) {
					name_plate_camera.targetTexture = null;
					name_plate_camera.clearFlags    = UnityEngine.CameraClearFlags.Nothing;
				}
			}
		}
	}
}
