/*
 * Renders composition players and textured sprites offscreen into a RenderTexture. On the first
 * Begin it creates a hidden camera that culls everything except layer 30, a root object scaled by
 * 0.01, and an AEBakerScreen manager. A bake is Begin, then any AddAEPlayer or AddSprite calls
 * that create items under the manager, then End with a target texture. End renders once, and Clear
 * destroys every item under the camera and resets the busy flag. The busy flag rejects a second
 * Begin before End, and End without Begin.
 */
using UnityEngine;
using System;
using AE;
using AEU = DraveBex;
using DraveBex;
using AEWidget;
using AEWidget.TextureRenderer;
using AEWidget.Impl;


namespace AEWidget.TextureRenderer
{
	internal class AEBakerScreen : AEAuthScreenManager
	{
		public AEBakerScreen() : base()
		{
			
		}
	}	
	
	/// <summary>
	/// Widget player used for baking; its Dispose only forwards to the base.
	/// </summary>
	internal class AEBakerPlayer : AEWidgetPlayer, IDisposable
	{
		public AEBakerPlayer() : base()
        {
		}
		
		public override void Dispose()
		{
			base.Dispose();
		}		   
	}
	
	/// <summary>
	/// Dispose destroys the material, because AddSprite creates a new Material for each sprite.
	/// </summary>
	internal class AEBakeSprite : AEWidgetSprite, IDisposable
    {
		public AEBakeSprite()
		{
		}
		
		public void Dispose()
		{
			GameObject.Destroy(material);
		}		   
	}

	internal static class AETextureRenderer
	{
		/// <summary>
		/// Shared by the camera's culling mask and every created item, so the camera draws only the
		/// baked items.
		/// </summary>
		const int LAYER = 30;
		private static GameObject m_aeRootObj;
		private static Camera m_camera = null;
		private static AEBakerScreen m_aeManager;
	
		private static AECameraSetting m_cameraSetting;	
		
		private static bool m_isBusy = false;
			
		public static AEAuthScreenManager AEManager { get { return m_aeManager; } }
		
		public static void Begin()
		{
			if(m_aeManager == null)
			{
				RendererInit();
			}
			
			if(m_isBusy == true)
			{
				throw new DraveBex.AEDebug.AEAssertException("Recent render task has not ended.");
			}
			m_isBusy = true;
		}
		
		/// <summary>
		/// The camera is inactive between bakes and is turned on only for this render. The manager
		/// is reset and sized to the target before the camera settings and meshes are updated, so
		/// the projection matches the output size.
		/// </summary>
		public static void End(RenderTexture renderTexture)
		{
			if(m_isBusy == false)
			{
				throw new DraveBex.AEDebug.AEAssertException("Render has not task.");
			}
			
			if(m_camera.gameObject.activeSelf == false)
				m_camera.gameObject.SetActive(true);
	
			m_camera.targetTexture = renderTexture;
			m_aeManager.Reset();
			m_aeManager.screenSize = new Vector2(renderTexture.width,renderTexture.height);		
			m_cameraSetting.Update();
			m_aeManager.UpdateMesh();
			m_camera.Render();
			// Unbinding the target stops later renders of this camera from drawing into it.
			m_camera.targetTexture = null;

			if(m_camera.gameObject.activeSelf == true)
				m_camera.gameObject.SetActive(false);

			Clear();			
		}
		
		/// <summary>
		/// Each SpriteBase under the camera is disposed if it is IDisposable and destroyed at once,
		/// so the next bake starts empty. The camera is turned on first because
		/// GetComponentsInChildren skips inactive objects by default.
		/// </summary>
		public static void Clear()
		{
			if(m_camera.gameObject.activeSelf == false)
				m_camera.gameObject.SetActive(true);
				
			var aeItems = m_camera.gameObject.GetComponentsInChildren<AEU.SpriteBase>();
	
			foreach(AEU.SpriteBase aeItem in aeItems)
			{
				IDisposable disposer = aeItem as IDisposable;
				if(disposer != null)
				{
					disposer.Dispose();
				}
				if(aeItem != null)
				{
					GameObject.DestroyImmediate(aeItem.gameObject);
				}
			}
			
			m_isBusy = false;
			
			if(m_camera.gameObject.activeSelf == true)
				m_camera.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Paused, sought to in_seek_time and updated once, so the composition is posed at that
		/// time when End renders.
		/// </summary>
		public static AEBakerPlayer AddAEPlayer(AE.IComposition in_composition, float in_seek_time = 0f)
		{
			var aePlayer = AEItemCreator.CreateAEItem<AEBakerPlayer>("hoge", m_aeManager);
			aePlayer.Reset();
			aePlayer.gameObject.layer = LAYER;
			aePlayer.composition = in_composition;
			aePlayer.playState = PlayState.Paused;
			aePlayer.Seek(in_seek_time);
			aePlayer.PlayUpdate();
			return aePlayer;
		}
		
		/// <summary>
		/// Each call creates a new material with the AEWidget/Transparent2D shader and the texture
		/// as its main texture.
		/// </summary>
		public static AEBakeSprite AddSprite(Texture texture, float x, float y, int width, int height, int priority)
		{
			var aeSprite = AEItemCreator.CreateAEItem<AEBakeSprite>(texture.name, m_aeManager);
			aeSprite.Reset();
			aeSprite.transform.localPosition = new Vector3(x,y,0.0f);
			aeSprite.width = width;
			aeSprite.height = height;
			aeSprite.priority = priority;
			aeSprite.material = new Material(Shader.Find("AEWidget/Transparent2D"));
			aeSprite.material.mainTexture = texture;
			return aeSprite;
		}
		
		public static AEBakeSprite AddSprite(Texture texture, int x, int y, int priority)
		{
			return AddSprite(texture, x, y, texture.width, texture.height, priority);
		}

		public static AEBakeSprite AddSprite(Texture texture)
		{
			return AddSprite(texture, 0.0f, 0.0f, texture.width, texture.height, 0);
		}
		
		/// <summary>
		/// Masked variant: the mask texture goes into the shader's _MaskTex slot.
		/// </summary>
		public static AEBakeSprite AddSprite(Texture texture, Texture mask, float x, float y, int width, int height, int priority)
		{
			var aeSprite = AEItemCreator.CreateAEItem<AEBakeSprite>(texture.name, m_aeManager);
			aeSprite.Reset();
			aeSprite.transform.localPosition = new Vector3(x,y,0.0f);
			aeSprite.width = width;
			aeSprite.height = height;
			aeSprite.priority = priority;
			aeSprite.material = new Material(Shader.Find("AEWidget/Mask2D"));
			aeSprite.material.mainTexture = texture;
			aeSprite.material.SetTexture("_MaskTex",mask);
			return aeSprite;
		}
		
		public static AEBakeSprite AddSprite(Texture texture, Texture mask, int x, int y, int priority)
		{
			return AddSprite(texture, mask, x, y, texture.width, texture.height, priority);
		}

		/// <summary>
		/// Resizes the Texture2D to the RenderTexture's size if they differ, then copies all of it.
		/// ReadPixels reads from RenderTexture.active, which is reset to null afterwards.
		/// </summary>
		public static void RenderTexToTex2dFit(ref RenderTexture renderTex, ref Texture2D tex2d)
		{
			if(tex2d.width != renderTex.width || tex2d.height != renderTex.height)
			{
				tex2d.Resize(renderTex.width, renderTex.height);
			}
			RenderTexture.active = renderTex;
		    tex2d.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0, false);
		    tex2d.Apply();
			RenderTexture.active = null;		
		}
		
		/// <summary>
		/// Copies a region the size of tex2d from the bottom-left corner, so tex2d must be no
		/// larger than the RenderTexture.
		/// </summary>
		public static void RenderTexToTex2d(ref RenderTexture renderTex, ref Texture2D tex2d)
		{
			RenderTexture.active = renderTex;
		    tex2d.ReadPixels(new Rect(0, 0, tex2d.width, tex2d.height), 0, 0, false);
		    tex2d.Apply();
			RenderTexture.active = null;				
		}
		
		private static void RendererInit()
		{
			string screenName = "AEScreen_Baker";

			m_camera = new global::UnityEngine.GameObject(screenName + "_camera", new Type[] { typeof(Camera) }).GetComponent<Camera>();
			m_camera.hideFlags = HideFlags.DontSave;
		    m_camera.cullingMask = 1 << LAYER;
			m_camera.clearFlags = CameraClearFlags.SolidColor;
			m_camera.backgroundColor = Color.clear;
			m_camera.gameObject.layer = LAYER;
		    m_camera.transform.Translate(0, 0, 0);
			
			m_aeRootObj = DraveBex.Impl.CreateUniqGameObject(m_camera.transform, "AE");
			m_aeRootObj.hideFlags = HideFlags.DontSave;
			m_aeRootObj.layer = LAYER;
			// Composition units map to one hundredth of a world unit, so an item 100 units wide
			// spans 1 world unit.
			m_aeRootObj.transform.localScale = Vector3.one * 0.01f;
			var screenObj = DraveBex.Impl.CreateUniqGameObject(m_aeRootObj.transform, screenName);
			screenObj.hideFlags = HideFlags.DontSave;
			screenObj.layer = LAYER;
			m_aeManager = screenObj.AddComponent<AEBakerScreen>();
			
			// The camera settings are tied to the baking manager; End calls Update on them
			// directly after setting the screen size.
			m_cameraSetting = m_camera.gameObject.AddComponent<AECameraSetting>();
			if(m_cameraSetting != null)
			{
				m_cameraSetting.manager = m_aeManager;
				m_cameraSetting.syncClipPlane = true;
				m_cameraSetting.syncViewSize = true;
				m_cameraSetting.syncOrthoSize = true;
				m_cameraSetting.syncFieldOfView = true;
			}
			
			// Left inactive so the camera never renders on its own; End turns it on for each bake.
			m_camera.gameObject.SetActive(false);
		}

		private static void RendererClose()
		{
			if(m_aeManager != null)
			{
				GameObject.DestroyImmediate(m_aeManager.gameObject);
				m_aeManager = null;
			}
			if(m_aeRootObj != null)
			{
				GameObject.DestroyImmediate(m_aeRootObj.gameObject);
				m_aeRootObj = null;
			}
			if(m_camera != null)
			{
				GameObject.DestroyImmediate(m_camera.gameObject);
				m_camera = null;
			}
		}
	}
}
