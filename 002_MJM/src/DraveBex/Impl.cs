/*
 * Creates and looks up AE screens and their layout pivots. Each AEScreens value gets its own
 * camera, moved 10000 units down per enum step and culling only that screen's layer, with an "AE"
 * root below it and a manager object named "AEScreen_" plus the value. GetAEManager finds that
 * manager by name and builds the whole screen when it is missing. ConnectToLayoutPivot reparents a
 * GameObject under a named pivot below the manager, creating the pivot if needed, and
 * SetupToMoveScreen copies the manager's layer and reference down that hierarchy.
 */
using System;
using System.Linq;
using UnityEngine;
using DraveBex.FileManage;
using DraveBex;
using AE;
using AEWidget;

namespace DraveBex {
	internal static class Impl {
		
		/// <summary>
		/// Items whose content height equals this exactly go to the CONTENT_CENTER pivot instead of
		/// MIDDLE_CENTER.
		/// </summary>
		const int CONTENT_HEIGHT 		= 536;
		
		public static GameObject CreateUniqGameObject(Transform parent, string name) {

			string hierarchyName			= "/";
			if (parent != null) {
				for (Transform t = parent; t != null; t = t.parent) {
					hierarchyName			= "/" + t.gameObject.name + hierarchyName;
				}
			}

			// GameObject.Find searches every active object in the scene, so the name must be free
			// scene-wide, not just under parent. Example: if "AE" exists, "AE1", "AE2" and so on
			// are tried until one is unused.
			GameObject obj				= GameObject.Find(name);
			
			if (obj == null) {
				obj						= new GameObject(name);
			}
			else {
				uint num				= 1;
				
				while(true) {
					obj					= GameObject.Find(name + num);
					
					if (obj == null) {
						obj				= new GameObject(name + num);
						break;
					}
					
					num++;
				}
			}
			
			// The new object takes the parent's layer and an identity local transform, so it sits
			// at the parent's origin.
			if (parent != null) {
				obj.layer				= parent.gameObject.layer;
				obj.transform.parent			= parent;
				obj.transform.localPosition		= Vector3.zero;
				obj.transform.localRotation		= Quaternion.identity;
				obj.transform.localScale			= Vector3.one;
			}

			return obj;
		}
		
		private static AEAuthScreenManager CreateAEScreen(AEScreens aeScreens) {
			
			string aeScreenName						= "AEScreen_" + aeScreens.ToString();
			
			GameObject newAECamera					= new GameObject(aeScreenName + "_camera");
			
			if (isNull(newAECamera, "create AEScreen is failed.")) {
				return null;
			}

			Camera camera				= newAECamera.AddComponent<Camera>();
			
			if (isNull(camera, "create AEScreen is failed.(add camera)")) {
				return null;
			}

			// Screen value n puts the camera at y = -10000 * n so screens stay apart, and depth -n
			// makes lower values draw later, on top.
			camera.transform.Translate(0, -10000 * (int)aeScreens, 0);
			camera.clearFlags			= CameraClearFlags.SolidColor;
			camera.depth				= -(int)aeScreens;
			camera.allowHDR				= false;
			camera.allowMSAA			= false;

			if (aeScreens == AEScreens.GameConsoleAvatar) {
				// avatar用のカメラはコンソールとタイトルの間に配置する
				camera.depth			= -85;
			}
            
			// The camera renders only the screen's own layer; the root and manager objects are put
			// on that layer below.
			camera.cullingMask			= 1 << (AEFunctions.GetLayerIdForAEScreens(aeScreens));
			
			GameObject aeScreen				= CreateUniqGameObject(newAECamera.transform, "AE");
			
			if (isNull(aeScreen, "create AEScreen is failed.(root_gobj)")) {
				return null;
			}
            
			aeScreen.transform.localScale			= Vector3.one;
			aeScreen.layer			= AEFunctions.GetLayerIdForAEScreens(aeScreens);


			GameObject newMesh				= CreateUniqGameObject(aeScreen.transform, aeScreenName);
			
			if (isNull(newMesh, "create AEScreen is failed.(mesh_gobj)")) {
				return null;
			}
            
			newMesh.layer			= AEFunctions.GetLayerIdForAEScreens(aeScreens);

			AEWidgetScreenManager newAEManager			= newMesh.AddComponent<AEWidgetScreenManager>();
			
			newAEManager.aeScreen					= aeScreens;

			
			if (isNull(newAEManager, "create AEScreen is failed.(add manager)")) {
				return null;
			}

			// The sync flags are set and Update is called directly, so the settings apply without
			// waiting for the frame loop.
			AECameraSetting cameraSetting		= newAECamera.GetComponent<AECameraSetting>();
			if (!cameraSetting) {
				cameraSetting = newAECamera.gameObject.AddComponent<AECameraSetting>();
				if (cameraSetting) {
					cameraSetting.manager				= newAEManager;
					cameraSetting.syncClipPlane			= true;
					cameraSetting.syncViewSize			= true;
					cameraSetting.syncOrthoSize			= true;
					cameraSetting.syncFieldOfView		= true;
					cameraSetting.Update();
				}
			}
			
			// The values 0 to 9 are cast to LayoutBase; only the six listed cases get a pivot
			// here, CONTENT_CENTER with the bar offsets. Any other pivot is made on first use by
			// ConnectToLayoutPivotInner.
			for (int i = 0; i < 10; i++) {
				switch((LayoutBase)i) {
				case LayoutBase.CONTENT_CENTER:// set offset for contents area
					CreateLayoutPivot(newAEManager, (LayoutBase)i, true);
					break;
						
				case LayoutBase.TOP_LEFT:
				case LayoutBase.TOP_RIGHT:
				case LayoutBase.MIDDLE_CENTER:
				case LayoutBase.BOTTOM_LEFT:
				case LayoutBase.BOTTOM_RIGHT:
					CreateLayoutPivot(newAEManager, (LayoutBase)i);
					break;
				}
			}
			return newAEManager;
		}
		
		public static AEAuthFileSet LoadFileAssets(string aeAuthName) {

			// Resources.Load returns null when no asset of that type exists at the path.
			UnityEngine.Object obj		= UnityEngine.Resources.Load(aeAuthName, typeof(AEAuthFileSet));

			// An unnamed asset is named after the path, e.g. "ae/title" gives "title".
			if (obj != null && string.IsNullOrEmpty(obj.name)) {
				obj.name				= System.IO.Path.GetFileNameWithoutExtension(aeAuthName);
			}
			
			return obj as AEAuthFileSet;
		}
		
		public static AEAuthScreenManager GetAEManager(AEScreens aeScreens) {

			AEAuthScreenManager mainManager;
			// FindObjectsOfType returns only active managers.
			AEAuthScreenManager[] aeManagers		= GameObject.FindObjectsOfType(typeof(AEAuthScreenManager)) as AEAuthScreenManager[];
			if (aeManagers.Length == 0) {
				return CreateAEScreen(aeScreens);
			}
			
			// Matching is by GameObject name, the same "AEScreen_" plus value that CreateAEScreen
			// gives the manager object; if no active manager has it, a new screen is built.
			mainManager			= aeManagers.ToList().Find(obj => obj.name == "AEScreen_" + aeScreens.ToString());
			if (mainManager == null) {
				return CreateAEScreen(aeScreens);
			}
			
			return mainManager;
		}
		
		public static bool ConnectToLayoutPivot(GameObject in_gobj, AEAuthScreenManager manager, LayoutBase in_layout, LayoutMode in_layout_mode = LayoutMode.SAFE_AREA) {
			
			if (in_gobj == null) {
				// 接続しようとしているゲームオブジェクトがない
				return false;
			}

			// Only AELayoutPivot components are searched for the named pivot.
			return ConnectToLayoutPivotInner<AELayoutPivot>(in_gobj, manager, in_layout, in_layout_mode);
		}
		
		public static bool ConnectToLayoutPivot(GameObject in_gobj, AEScreens in_screen, LayoutBase in_layout, LayoutMode in_layout_mode = LayoutMode.SAFE_AREA) {
			
			if (in_gobj == null) {
				// 接続しようとしているゲームオブジェクトがない
				return false;
			}
			
			// screen manager を取得
			AEAuthScreenManager manager	= GetAEManager(in_screen);
			
			return ConnectToLayoutPivot(in_gobj, manager, in_layout, in_layout_mode);
		}
		
		public static bool SetupToCenterDisp<T>(T auth, AEAuthScreenManager manager) where T : SpriteBase {
			
			if (auth == null) {
				// 接続しようとしているゲームオブジェクトがない
				return false;
			}
			
			if (auth.gameObject == null) {
				// 接続しようとしているゲームオブジェクトがない
				return false;
			}
			
			if (manager == null) {
				// 接続しなければならない screen manager がない
				return false;
			}
			
			// The anchor is centered first, so the item lines up by its middle at the pivot's
			// origin.
			AEFunctions.SetAnchorPoint(auth.gameObject, LayoutPivot.MiddleCenter);
			
			// 横が中央base指定サイズと同じならconten_centerにつけて、違うなら中央に配置
			if (auth.contentSize.y == CONTENT_HEIGHT) {
				// Example: content height 536 goes to CONTENT_CENTER, 540 to MIDDLE_CENTER; both
				// use the safe-area pivot.
				return ConnectToLayoutPivot(auth.gameObject, manager, LayoutBase.CONTENT_CENTER, LayoutMode.SAFE_AREA);
			}
			
			return ConnectToLayoutPivot(auth.gameObject, manager, LayoutBase.MIDDLE_CENTER, LayoutMode.SAFE_AREA);
		}
		
		public static bool SetupToCenterDisp<T>(T auth, AEScreens in_screen) where T: SpriteBase  {
			
			if (auth == null) {
				// 接続しようとしているゲームオブジェクトがない
				return false;
			}
			
			if (auth.gameObject == null) {
				// 接続しようとしているゲームオブジェクトがない
				return false;
			}

			// screen manager を取得
			AEAuthScreenManager manager	= GetAEManager(in_screen);
			
			return SetupToCenterDisp<T>(auth, manager);
		}
		
		/// <summary>
		/// The message is never used. The == null test on an unconstrained generic is a reference
		/// comparison, so Unity's overloaded == does not apply and a destroyed object is not
		/// reported as null.
		/// </summary>
		private static bool isNull<TYPE>(TYPE in_val, string in_str) {
			
			if (in_val == null) {
				return true;
			}
			
			return false;
		}
		
		public static LayoutPivot LayoutBaseToLayoutPivot(LayoutBase layout) {
			
			// Nine positions map one to one; CONTENT_CENTER and any unlisted value fall back to
			// MiddleCenter.
			switch (layout) {
			case LayoutBase.TOP_LEFT:
				return LayoutPivot.TopLeft;
				
			case LayoutBase.TOP_CENTER:
				return LayoutPivot.TopCenter;
				
			case LayoutBase.TOP_RIGHT:
				return LayoutPivot.TopRight;
				
			case LayoutBase.MIDDLE_LEFT:
				return LayoutPivot.MiddleLeft;
				
			case LayoutBase.MIDDLE_CENTER:
				return LayoutPivot.MiddleCenter;
				
			case LayoutBase.MIDDLE_RIGHT:
				return LayoutPivot.MiddleRight;
				
			case LayoutBase.BOTTOM_LEFT:
				return LayoutPivot.BottomLeft;

			case LayoutBase.BOTTOM_CENTER:
				return LayoutPivot.BottomCenter;
				
			case LayoutBase.BOTTOM_RIGHT:
				return LayoutPivot.BottomRight;

			case LayoutBase.CONTENT_CENTER:
				return LayoutPivot.MiddleCenter;
			}
			
			return LayoutPivot.MiddleCenter;
		}
		
		private static AELayoutPivot CreateLayoutPivot(AEAuthScreenManager manager, LayoutBase layout, bool needOffset = false, LayoutMode layoutMode = LayoutMode.SAFE_AREA) {
			
			// The pivot is named from layout and mode, the same name ConnectToLayoutPivotInner
			// looks for.
			string layoutPivotObjectName		= AEFunctions.GetLayoutPivotObjectName(layout, layoutMode);
			
			GameObject newLayout				= new GameObject(layoutPivotObjectName);
			
			if (isNull(newLayout, "create AELayout is failed.")) {
				return null;
			}
			
			newLayout.transform.parent			= manager.transform;
			newLayout.transform.localPosition		= Vector3.zero;
			newLayout.transform.localRotation		= Quaternion.identity;
			newLayout.transform.localScale			= Vector3.one;
			
			AELayoutPivot aeLayout				= newLayout.AddComponent<AELayoutPivot>();
			
			if (aeLayout != null) {
				aeLayout.pivot					= LayoutBaseToLayoutPivot(layout);
				// contentsSizeは今のところ自動で合わせないようにする。
				aeLayout.stretchType			= StretchType.None;

				/// なんの為にかは分からないが、AELayoutPivot.Update() で既に値がセットされる前に、
				/// この値を使って上書きされている。
				/// これを防止する為に、初回 Update() の前に値がセットされる様にする。

				// おまじない
				aeLayout.transform.localScale 				*= MJM.ScreenUtil.getResolutionScale();

				// Every mode sets margin, as default shares the SAFE_AREA arm. SAFE_AREA margins
				// are the gaps between the safe area and the target size, e.g. target width 1136
				// with safe-area xMin 44 and width 1048 gives 44 left and 44 right; RectOffset
				// takes left, right, top, bottom.
				RectOffset margin 					= null;

				switch (layoutMode) {
					case LayoutMode.SAFE_AREA:
					default:
					{
						margin					= new RectOffset(Mathf.CeilToInt(MJM.ScreenUtil.SAFE_AREA.xMin),
							Mathf.CeilToInt(MJM.ScreenUtil.TARGET_WIDTH - (MJM.ScreenUtil.SAFE_AREA.xMin + MJM.ScreenUtil.SAFE_AREA.width)),
							Mathf.CeilToInt(MJM.ScreenUtil.SAFE_AREA.yMin),
							Mathf.CeilToInt(MJM.ScreenUtil.TARGET_HEIGHT - (MJM.ScreenUtil.SAFE_AREA.yMin + MJM.ScreenUtil.SAFE_AREA.height))
						);
					}
					break;

					case LayoutMode.MAIN_VIEW:
					{
						margin					= new RectOffset(MJM.ScreenUtil.MAINVIEW_BASE_MARGINE_X,
							MJM.ScreenUtil.MAINVIEW_BASE_MARGINE_X,
							MJM.ScreenUtil.MAINVIEW_BASE_MARGINE_Y,
							MJM.ScreenUtil.MAINVIEW_BASE_MARGINE_Y
						);
					}
					break;
				}
					
				// The content pivot also keeps clear of the status bar at the top and the bottom
				// bar.
				if (needOffset) {
					margin.top				+= Global.StatusBar.BarHeight;
					margin.bottom			+= Global.BottomBar.BarHeight;
				}

				// Margin and content size are written only when some margin is nonzero. Example:
				// safe-area height 600 with a vertical margin of 60 gives contentHeight 540.
				if (margin.horizontal != 0 || margin.vertical != 0) {
						
					aeLayout.margin					= margin;

					switch (layoutMode) {
						case LayoutMode.SAFE_AREA:
						default:
						{
							aeLayout.contentHeight	= Mathf.CeilToInt(MJM.ScreenUtil.SAFE_AREA.height - margin.vertical);
							aeLayout.contentWidth	= Mathf.CeilToInt(MJM.ScreenUtil.SAFE_AREA.width - margin.horizontal);
						}
						break;

						case LayoutMode.MAIN_VIEW:
						{
							aeLayout.contentHeight	= MJM.ScreenUtil.TARGET_HEIGHT  - margin.vertical;
							aeLayout.contentWidth	= MJM.ScreenUtil.TARGET_WIDTH  - margin.horizontal;
						}
						break;
					}
				}

				aeLayout.Update();
			}
			
			
			return aeLayout;
		}
		
		public static bool ConnectToLayoutPivotInner<T>(GameObject in_gobj, AEAuthScreenManager manager, LayoutBase in_layout, LayoutMode in_layout_mode) where T : Container {
			
			// あるか探す
			var aeLayoutPivotObjects			= manager.gameObject.GetComponentsInChildren<T>();
			
			// Searches every T under the manager, inactive ones excluded, and takes the first
			// whose GameObject name matches.
			Transform relativeNode				= null;
			for (int i = 0; i < aeLayoutPivotObjects.Length; i++) {
				string layoutPivotObjectName	= AEFunctions.GetLayoutPivotObjectName(in_layout, in_layout_mode);
				if (aeLayoutPivotObjects[i].gameObject.name == layoutPivotObjectName) {
					relativeNode				= aeLayoutPivotObjects[i].transform;
					break;
				}
			}

			// A missing pivot is created, with bar offsets only for CONTENT_CENTER.
			if (relativeNode == null) {
				// ないので作る
				AELayoutPivot newLayoutPivot			= CreateLayoutPivot(manager, in_layout, in_layout == LayoutBase.CONTENT_CENTER, in_layout_mode);
				relativeNode						= newLayoutPivot.transform;
			}

			if (relativeNode != null) {
				// Setting parent keeps world scale by changing localScale, so the old local scale
				// is restored; the object lands at the pivot's origin and keeps its world
				// rotation.
				Vector3 scale			= in_gobj.transform.localScale;
				in_gobj.transform.parent			= relativeNode;
				in_gobj.transform.localPosition		= Vector3.zero;
				in_gobj.transform.localScale			= scale;
				// Layer and manager follow the move so the new screen's camera, which culls by
				// layer, renders the item.
				SetupToMoveScreen(in_gobj, manager);
				return true;
			}
			
			// 関連するnodeの取得に失敗
			return false;
		}
		
		/// <summary>
		/// The recursion sets the layer on every descendant. GetComponentsInChildren skips inactive
		/// objects and includes deeper items, so those get the manager assigned again at each
		/// ancestor level.
		/// </summary>
		public static void SetupToMoveScreen(GameObject in_gobj, AEAuthScreenManager manager) {
			
			in_gobj.layer			= manager.gameObject.layer;
            
			var aeItems = in_gobj.GetComponentsInChildren<SpriteBase>();
            
            for (int i = 0; i < aeItems.Length; i++) {
            	aeItems[i].manager = manager;
            }

            for (int i = 0; i < in_gobj.transform.childCount; i++) {
            	// 子について再起。
				GameObject child			= in_gobj.transform.GetChild(i).gameObject;
            	SetupToMoveScreen(child, manager);
            }
		}

	}
	
}
