/*
 * Renders either text in an OS font or one composition frame into a new RenderTexture through a
 * hidden singleton camera. Each result comes back as a ClipTexture that records the used content
 * area inside the padded texture. The renderer is built on first use with a camera, a screen and a
 * player on one layer, and it survives scene loads. It stays switched off between renders. Each
 * render turns on only the parts it needs, draws once with Camera.Render and restores state in a
 * finally block. If something throws, the half-made texture is destroyed; on success the caller
 * owns the texture through the ClipTexture.
 */
using UnityEngine;
using System;

namespace DraveBex
{
	/// <summary>
	/// Content size is in pixels and may be smaller than the texture; U and V are the fractions the
	/// content covers, e.g. 100x30 content in a 104x32 texture gives U ≈ 0.96 and V ≈ 0.94, and
	/// texture must be set before they are read.
	/// </summary>
	public class ClipTexture
	{
		public float	contentWidth;
		public float	contentHeight;
		public float	contentBaseline;
		public Texture	texture;

		public ClipTexture() {
		}
		public float U { get { return contentWidth / texture.width; } }
		public float V { get { return contentHeight / texture.height; } }
	}

	internal class OffscreenRenderer
	{
		private static OffscreenRenderer	S_instance;

		/// <summary>
		/// The camera's culling mask sees only this layer, so offscreen renders leave out objects
		/// on other layers.
		/// </summary>
		private const int				AELAYER = 30;

		private GameObject				m_cameraGO;
		private Camera					m_camera;
		private GUILayer				m_guilayer;
		private GUIText					m_guitext;
		private GameObject				m_screenGO;
		private AEAuthScreenManager		m_screen;
		private GameObject				m_playerGO;
		private PlayerBase				m_player;

		private OffscreenRenderer() {
			m_cameraGO = Util.CreateGameObject(null, "AEOffscreen");
			GameObject.DontDestroyOnLoad(m_cameraGO);
			m_cameraGO.layer = AELAYER;
			m_camera = m_cameraGO.AddComponent<Camera>();
			m_guilayer = m_cameraGO.AddComponent<GUILayer>();
			m_guitext = m_cameraGO.AddComponent<GUIText>();

			m_camera.cullingMask = (1<<AELAYER);
			m_camera.clearFlags = CameraClearFlags.Color;
			// The camera clears to transparent black, so pixels outside the drawn content keep
			// alpha 0.
			m_camera.backgroundColor = new Color(0,0,0,0);
			m_camera.targetTexture = null;
			m_screen = Util.CreateScreen(m_camera.transform);
			m_screenGO = m_screen.gameObject;
			m_player = Util.CreateItem<PlayerBase>(m_screen, m_screen.transform, "AEItem0");
			m_playerGO = m_player.gameObject;
			_set_active(false, false);
		}
		/// <summary>
		/// ae switches on the screen and player used for compositions, and gui switches on the
		/// GUILayer and GUIText used for text; the camera object is active if either is on.
		/// </summary>
		private void _set_active(bool ae, bool gui) {
			m_guilayer.enabled = m_guitext.enabled = gui;
			m_cameraGO.SetActive(ae || gui);
			m_screenGO.SetActive(ae);
			m_playerGO.SetActive(ae);
		}
		private RenderTexture _create_rendertarget(int width, int height) {
			// Both sides are rounded up to a multiple of 8, e.g. 100 becomes 104 and 1 becomes 8.
			int			tw = (width + 7) & ~7;
			int			th = (height + 7) & ~7;
			var			rt = new RenderTexture(tw, th, 0,
							 RenderTextureFormat.ARGB32,
							 RenderTextureReadWrite.Default);
			return rt;
		}
		private ClipTexture _render_text(string fontFamily, FontStyle fontStyle, int fontSize, AE.ParagraphJustification alignment, uint argb, string text) {
			var		clp = new ClipTexture();
			RenderTexture	rt = null;
			Font		prevFont = m_guitext.font;
			Font		osFont = null;
			try {
				_set_active(false, true);
				m_camera.orthographic = true;
				m_camera.orthographicSize = 10.0f;
				m_camera.nearClipPlane = 0.0f;
				m_camera.farClipPlane = 10.0f;
				m_camera.targetTexture = null;

				osFont = Font.CreateDynamicFontFromOSFont(fontFamily, fontSize);
				m_guitext.font = osFont;
				m_guitext.font.material.color = Util.ToColorF(argb);
				m_guitext.fontSize = fontSize;
				m_guitext.fontStyle = fontStyle;
				m_guitext.anchor = TextAnchor.UpperLeft;
				m_guitext.tabSize = 4.0f;
				m_guitext.lineSpacing = 1.0f;
				switch (alignment) {
				default:
				case AE.ParagraphJustification.Left:
					m_guitext.alignment = TextAlignment.Left;
					break;
				case AE.ParagraphJustification.Right:
				case AE.ParagraphJustification.FullLastLineRight:
					m_guitext.alignment = TextAlignment.Right;
					break;
				case AE.ParagraphJustification.Center:
				case AE.ParagraphJustification.FullLastLineCenter:
				case AE.ParagraphJustification.FullLastLineFull:
					m_guitext.alignment = TextAlignment.Center;
					break;
				}
				// A single "X" is measured first, and 0.8 of its height is taken as the baseline,
				// e.g. a 40-pixel line gives 32.
				m_guitext.text = "X";
				var	height_rect = m_guitext.GetScreenRect(m_camera);
				clp.contentBaseline = height_rect.height * 0.8f;
				// Tabs become four spaces before measuring, so the measured size matches what gets
				// drawn.
				m_guitext.text = text.Replace("\t", "    ");
				var	rect = m_guitext.GetScreenRect(m_camera);
				// The size is rounded up so the render target covers every partially covered
				// pixel.
				clp.contentWidth = (float)System.Math.Ceiling(rect.width);
				clp.contentHeight = (float)System.Math.Ceiling(rect.height);
				// With the upper-left anchor, an offset of the content height moves the text up so
				// it fills the camera rect set below.
				m_guitext.pixelOffset = new Vector2(0f, clp.contentHeight);

				rt = _create_rendertarget((int)clp.contentWidth, (int)clp.contentHeight);
				rt.name = "AERenderText(" + text + ")";
				clp.texture = rt;
				clp.texture.filterMode = FilterMode.Point;
				m_camera.targetTexture = rt;
				// The viewport is limited to the content fraction of the padded texture, so the
				// content area of the texture is the part U and V describe.
				m_camera.rect = new Rect(0,0, clp.U,clp.V);
				m_camera.Render();
				// Clearing the local hands the texture to clp, so the finally block destroys it
				// only if an exception came first.
				rt = null;
			}
			finally {
				if (rt)
					GameObject.DestroyImmediate(rt);
				m_camera.targetTexture = null;
				// The color was set on the OS font's material, which goes with that font; the
				// previous font is put back.
				m_guitext.text = null;
				m_guitext.font = prevFont;
				if (osFont)
					GameObject.DestroyImmediate(osFont);
				_set_active(false, false);
			}
			return clp;
		}
		/// <summary>
		/// Binds the composition to the player, seeks to compTime and pauses, then sizes the screen
		/// to the composition and matches the perspective camera to the screen's field of view,
		/// with a far plane at three times the camera zoom.
		/// </summary>
		private ClipTexture _render_comp(AE.IComposition comp, float compTime) {
			var		clp = new ClipTexture();
			RenderTexture	rt = null;
			try {
				_set_active(true, false);
				m_player.composition = comp;
				m_player.Seek(compTime);
				m_player.Pause();
				m_screen.screenSize = new Vector2(comp.width, comp.height);
				m_camera.orthographic = false;
				m_camera.fieldOfView = m_screen.verticalFieldOfView;
				m_camera.nearClipPlane = 1.0f;
				m_camera.farClipPlane = m_screen.cameraZoom * 3.0f;
				rt = _create_rendertarget((int)comp.width, (int)comp.height);
				rt.name = "AERenderComposition(" + comp.name +")";
				clp.contentWidth = comp.width;
				clp.contentHeight = comp.height;
				// A composition's content is anchored at the top, so its baseline is 0.
				clp.contentBaseline = 0.0f;
				clp.texture = rt;
				m_camera.targetTexture = rt;
				m_camera.rect = new Rect(0,0, clp.U,clp.V);
				// The mesh is rebuilt before rendering so the paused frame's geometry is what gets
				// drawn.
				m_screen.UpdateMesh();
				m_camera.Render();
				rt = null;
			}
			finally {
				if (rt)
					GameObject.DestroyImmediate(rt);
				m_camera.targetTexture = null;
				m_player.composition = null;
				_set_active(false, false);
			}
			return clp;
		}
		public static ClipTexture RenderText(string fontFamily, FontStyle fontStyle, int fontSize, AE.ParagraphJustification alignment, uint color, string text) {
			// The singleton is created on first use; both entry points share it.
			if (S_instance == null)
				S_instance = new OffscreenRenderer();
			return S_instance._render_text(fontFamily, fontStyle, fontSize, alignment, color, text);
		}
		public static ClipTexture RenderComposition(AE.IComposition comp, float compTime) {
			if (S_instance == null)
				S_instance = new OffscreenRenderer();
			return S_instance._render_comp(comp, compTime);
		}
	}
}
