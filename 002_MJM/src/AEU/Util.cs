/*
 * Helpers that build scene objects and footage and produce offscreen renders of text and
 * compositions. Editor-only values are read once by reflection on UnityEditor types, with runtime
 * fallbacks when they are unavailable. The RenderTextLayer overloads narrow a layer or text
 * document down to font family, style, size, alignment, color and text. They render that into a
 * ClipTexture and swap the layer's source for footage built on it, with the anchor set at the text
 * baseline to suit the alignment. RenderComposition by name first re-renders every text layer,
 * including those in nested compositions, then draws the frame.
 */
using System.Reflection;
using System;
using UnityEngine;
using AE;

namespace DraveBex
{
	public static class Util
	{
		private static bool				S_initialized;
		private static MethodInfo		S_GetSizeOfMainGameView;
		private static PropertyInfo		S_IsPlaying;
		private static PropertyInfo		S_IsPaused;
		/// <summary>
		/// The flag is set before the lookups, so they run at most once; if a member is not found
		/// its field stays null, and callers fall back.
		/// </summary>
		private static void _init() {
			// for editor only properties
			if (!S_initialized) {
				S_initialized = true;
				var asm = Assembly.Load("UnityEditor");
				var cGameView = asm.GetType("UnityEditor.GameView");
				var cEA = asm.GetType("UnityEditor.EditorApplication");
				S_GetSizeOfMainGameView = cGameView.GetMethod("GetSizeOfMainGameView"
							, BindingFlags.NonPublic|BindingFlags.Static);
				S_IsPlaying = cEA.GetProperty("isPlaying"
							, BindingFlags.Public|BindingFlags.Static);
				S_IsPaused = cEA.GetProperty("isPaused"
							, BindingFlags.Public|BindingFlags.Static);
			}
		}

		/// <summary>
		/// Outside the editor this is always true; in the editor it is true only while playing and
		/// not paused, or when the reflected properties could not be found.
		/// </summary>
		public static bool isEditorPlaying {
			get {
				if (Application.isEditor) {
					_init();
					if (S_IsPlaying != null && S_IsPaused != null)
						return (bool)S_IsPlaying.GetValue(null, null) && !(bool)S_IsPaused.GetValue(null, null);
				}
				return true;
			}
		}

		public static Vector2 GetGameViewSize() {
			if (Application.isEditor) {
				_init();
				if (S_GetSizeOfMainGameView != null)
					return (Vector2)S_GetSizeOfMainGameView.Invoke(null, null);
			}
			return new Vector2(Screen.width, Screen.height);
		}

		/// <summary>
		/// Unpacks 0xAARRGGBB into 0–1 channels, e.g. 0x80FF0000 gives red 1, green 0, blue 0,
		/// alpha ≈ 0.502.
		/// </summary>
		public static Color ToColorF(uint argb) {
			return new Color(((argb>>16) & 0xFF) / 255.0f,
							 ((argb>> 8) & 0xFF) / 255.0f,
							 ((argb>> 0) & 0xFF) / 255.0f,
							 ((argb>>24) & 0xFF) / 255.0f);
		}

		/// <summary>
		/// A child takes its parent's layer and an identity local transform; this is how objects
		/// made under the offscreen camera end up on its culling layer.
		/// </summary>
		public static GameObject CreateGameObject(Transform parent, string name) {
			var		go = new GameObject(name);
			if (parent != null) {
				go.layer = parent.gameObject.layer;
				go.transform.parent = parent;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = Vector3.one;
			}
			return go;
		}
		/// <summary>
		/// A null camera means Camera.main. A camera-setting component is added and linked only if
		/// the camera has none; an existing one keeps its manager.
		/// </summary>
		public static AEAuthScreenManager CreateScreen(Camera camera, Vector2 screenSize, bool useCameraSetting) {
			if (camera == null)
				camera = Camera.main;
			GameObject	cameraGO = camera.gameObject;
			GameObject	aeGO = CreateGameObject(cameraGO.transform, "AE");
			GameObject	screenGO = CreateGameObject(aeGO.transform, "AEScreen");
			AEAuthScreenManager manager = screenGO.AddComponent<AEAuthScreenManager>();
			manager.screenSize = screenSize;
			if (useCameraSetting) {
				AEAuthCameraSetting cameraOps = cameraGO.GetComponent<AEAuthCameraSetting>();
				if (cameraOps == null) {
					cameraOps = cameraGO.AddComponent<AEAuthCameraSetting>();
					cameraOps.manager = manager;
				}
			}
			return manager;
		}
		public static AEAuthScreenManager CreateScreen(Transform parent) {
			GameObject		screenGO = CreateGameObject(parent, "AEScreen");
			AEAuthScreenManager manager = screenGO.AddComponent<AEAuthScreenManager>();
			return manager;
		}
		/// <summary>
		/// A null manager throws, and a null parent places the item under the manager's own object.
		/// </summary>
		public static TYPE CreateItem<TYPE>(AEAuthScreenManager manager, Transform parent, string name) where TYPE : SpriteBase {
			if (manager == null)
				throw new System.NullReferenceException("AeManager is null in request create [" + name + "].");
			if (parent == null)
				parent = manager.transform;
			GameObject		go = CreateGameObject(parent, name);
			TYPE			script = go.AddComponent<TYPE>();
			script.manager = manager;
			return script;
		}

		/// <summary>
		/// Sizes of zero or below are stored as 0, and the footage gets one file entry with id
		/// uint.MaxValue covering the given UV rectangle.
		/// </summary>
		public static IFootage CreateFootage(int width, int height, uint color, float u0, float v0, float u1, float v1, Material material) {
			var	ft = new AE.Impl.Footage();
			ft.label = 16;
			ft.name = null;
			ft.comment = null;
			ft.parentItem = null;
			ft.itemFlags = AE.ItemFlags.HasVideo;
			ft.duration = 0.0f;
			ft.frameRate = 60.0f;
			ft.color = color;
			ft.width = (width<=0 ? 0 : (uint)width);
			ft.height = (height<=0 ? 0 : (uint)height);
			ft.pixelAspect = 1.0f;
			ft.files.Add(new AE.FileSourceManaged(material, null
				, uint.MaxValue, u0, v0, u1, v1));
			return ft;
		}
		public static IFootage CreateFootage(int width, int height, uint color, float u0, float v0, float u1, float v1, Texture texture) {
			var	ft = new AE.Impl.Footage();
			ft.label = 16;
			ft.name = null;
			ft.comment = null;
			ft.parentItem = null;
			ft.itemFlags = AE.ItemFlags.HasVideo;
			ft.duration = 0.0f;
			ft.frameRate = 60.0f;
			ft.color = color;
			ft.width = (width<=0 ? 0 : (uint)width);
			ft.height = (height<=0 ? 0 : (uint)height);
			ft.pixelAspect = 1.0f;
			ft.files.Add(new AE.FileSourceManaged(texture, null
				, uint.MaxValue, u0, v0, u1, v1));
			return ft;
		}
		/// <summary>
		/// v0 = V and v1 = 0 make v run from the content's top edge down to 0, which flips the
		/// rendered texture vertically; the footage color is opaque black.
		/// </summary>
		public static IFootage CreateFootage(ClipTexture tex) {
			return CreateFootage((int)System.Math.Ceiling(tex.contentWidth), (int)System.Math.Ceiling(tex.contentHeight),
								 0xFF000000,
								 0, tex.V, tex.U, 0, tex.texture);
		}

		/// <summary>
		/// Text rendering runs only on Windows and macOS players and editors; elsewhere the result
		/// is null, and RenderTextLayer then leaves the layer untouched.
		/// </summary>
		public static ClipTexture RenderText(string fontFamily, FontStyle fontStyle, int fontSize, AE.ParagraphJustification alignment, uint color, string text) {
			ClipTexture		ct = null;
			switch (Application.platform) {
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				ct = OffscreenRenderer.RenderText(fontFamily, fontStyle, fontSize, alignment, color, text);
				break;
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				ct = OffscreenRenderer.RenderText(fontFamily, fontStyle, fontSize, alignment, color, text);
				break;
			case RuntimePlatform.IPhonePlayer:
				break;
			case RuntimePlatform.Android:
				break;
			}
			return ct;
		}
		public static void RenderTextLayer(AE.ILayer layer, string fontFamily, FontStyle fontStyle, int fontSize, AE.ParagraphJustification alignment, uint color, string text) {
			if (layer != null) {
				ClipTexture		ct = RenderText(fontFamily, fontStyle, fontSize, alignment, color, text);
				if (ct != null) {
					float		x = 0;
					float		y = ct.contentBaseline;
					// The anchor goes at the baseline, and horizontally at the left edge, centre
					// or right edge of the content to match the alignment; any other justification
					// keeps x at 0.
					switch (alignment) {
					case ParagraphJustification.Right:
					case ParagraphJustification.FullLastLineRight:
						x = ct.contentWidth;
						break;
					case ParagraphJustification.Center:
					case ParagraphJustification.FullLastLineCenter:
					case ParagraphJustification.FullLastLineFull:
						x = ct.contentWidth * 0.5f;
						break;
					}
					layer.anchorPoint = new Vector3(x, y, 0);

					IFootage		ft = CreateFootage(ct);
					// The previous source is disposed only after the layer points at the new
					// footage.
					IItem			oldft = layer.sourceItem;
					layer.sourceItem = ft;
					if (oldft != null)
						oldft.Dispose();
				}
			}
		}
		public static void RenderTextLayer(AE.ILayer layer, string fontName, int fontSize, AE.ParagraphJustification alignment, uint color, string text) {
			var		fontStyle = FontStyle.Normal;

			// A suffix after the last hyphen selects the style, e.g. "Arial-BoldItalic" becomes
			// "Arial" with BoldAndItalic; an unknown suffix such as "-Regular" keeps the whole
			// name and Normal.
			int		 hypen = fontName.LastIndexOf('-');
			if (hypen >= 0) {
				switch (fontName.Substring(hypen+1).ToUpper()) {
				case "ITALIC":
					fontStyle = FontStyle.Italic;
					break;
				case "BOLD":
					fontStyle = FontStyle.Bold;
					break;
				case "BOLDITALIC":
					fontStyle = FontStyle.BoldAndItalic;
					break;
				}
			}
			string		newFontName;
			if (fontStyle != FontStyle.Normal)
				newFontName = fontName.Substring(0, hypen);
			else
				newFontName = fontName;
			RenderTextLayer(layer, newFontName, fontStyle, fontSize, alignment, color, text);
		}
		public static void RenderTextLayer(AE.ILayer layer, string text) {
			// The style comes from the layer's first text document, but the supplied text is what
			// gets rendered.
			if (layer.textdocs != null && layer.textdocs.Count > 0) {
				var		doc = layer.textdocs[0];
				RenderTextLayer(layer, doc.fontName, doc.fontSize, doc.justification, doc.color, text);
			}
		}
		public static void RenderTextLayer(AE.ILayer layer, AE.TextDoc doc) {
			if (layer != null && doc != null) {
				RenderTextLayer(layer, doc.fontName, doc.fontSize, doc.justification, doc.color, doc.text);
			}
		}
		/// <summary>
		/// Text layers are rendered in place, and any other layer whose source is a composition is
		/// searched recursively.
		/// </summary>
		public static void RenderTextLayers(AE.IComposition comp) {
			for (int i = 0; i < comp.layerCount; i++) {
				var		layer = comp.GetLayer(i);
				if (layer.layerType == LayerType.Text) {
					if (layer.textdocs != null && layer.textdocs.Count > 0)
						RenderTextLayer(layer, layer.textdocs[0]);
				}
				else {
					var		source = layer.sourceItem;
					if (source != null && source.itemType == ItemType.Comp)
						RenderTextLayers((IComposition)source);
				}
			}
		}

		public static ClipTexture RenderComposition(AE.IComposition comp, float compTime) {
			return OffscreenRenderer.RenderComposition(comp, compTime);
		}
		public static ClipTexture RenderComposition(AEAuthFileSet fileset, string compName, float compTime) {
			ClipTexture			ct = null;
			// The composition is disposed once rendering ends; if no composition comes back, the
			// result is null.
			using (IComposition	comp = fileset.NewComposition(compName)) {
				if (comp != null) {
					RenderTextLayers(comp);
					ct = RenderComposition(comp, compTime);
				}
			}
			return ct;
		}
	}
}
