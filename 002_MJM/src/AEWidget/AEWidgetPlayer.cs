/*
 * A player component that adds text and texture overrides to the base player's composition and
 * reports when its transform changes. When the composition changes, its text layers are collected
 * into the texts list, which the Find and Override methods search; a name lookup that misses can
 * still add a layer from the composition later. Texture overrides either update a layer's existing
 * TextureFootage or install a new one. Awake creates a TransformValueWatch, LateUpdate polls it
 * each frame, and its change event is forwarded through OnTransformChanged. OnDestroy drops the
 * list and calls Dispose, which destroys the component and its GameObject.
 */
namespace AEWidget
{
	using AE;
	using AEU = DraveBex;
	using DraveBex;
	using AEWidget.Footage;
	using System;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;
	using UnityEngine;
	
	public class AEWidgetPlayer : AEU.PlayerBase, IAEWidgetable, IDisposable
	{
		/// <summary>
		/// Composition whose text layers were last collected, so that OnCompositionChanged can skip
		/// collecting again when the same composition is set.
		/// </summary>
		private AE.IComposition recentComposition;
		private bool isDisposed;
		private UnityEngine.Camera projectionCamera;
		private TransformValueWatch transformValue;	
		/// <summary>
		/// Text footage for the current composition; TextLayerOverride replaces the whole list, and
		/// OnDestroy sets it to null.
		/// </summary>
		private List<FontFootage> texts = new List<FontFootage>();

		public AEWidgetPlayer()
		{
		}
		/// <summary>
		/// The isDisposed guard turns a second call into a no-op, such as the call from OnDestroy
		/// after an explicit Dispose.
		/// </summary>
		public virtual void Dispose()
		{
			if(this.isDisposed)
			{
				return;
			}
			this.recentComposition = null;
			if(base.gameObject != null)
			{
				UnityEngine.Object.Destroy(this);
				UnityEngine.Object.Destroy(base.gameObject);
			}
			this.isDisposed = true;
		}		
		public event TransformCallBack OnTransformChanged;

		/// <summary>
		/// Screen-space rectangle of this item as seen by the camera that renders it; the camera is
		/// looked up on first access and then cached.
		/// </summary>
		public Rect TouchRect
		{
			get
			{
				if(this.projectionCamera == null)
				{
					this.projectionCamera = Misc.GetMyCamera(base.gameObject);
				}
				return Conversion.AEItemToRect(this.projectionCamera, this);
			}
		}
		
		private void onTransformChanged(Transform transform)
		{
			if(this.OnTransformChanged != null)
			{
				this.OnTransformChanged(transform);
			}
		}

		private void TextLayerOverride(IComposition composition)
		{
			if(composition == null)
				return;
				
			texts = FontFootage.CompositionOverride(composition);
		}
		
		/// <summary>
		/// Goes through FindTextLayer, so it can also pick up a layer that was not collected
		/// earlier. Returns the footage, or null with a warning when no layer matches. An empty
		/// list is logged as an error, but the lookup still runs.
		/// </summary>
		public FontFootage OverrideTextLayer(string layerName, string text)
		{
			if(texts.Count == 0)
			{
				Debug.LogError(name + ":has not text.");
			}
			FontFootage o = FindTextLayer(layerName);
			if(o != null)
			{
				o.Text = text;
				return o;
			}
			Debug.LogWarning(layerName + ":is not found.");
			return null;
		}
		
		public FontFootage FindTextLayer(string layerName)
		{
			if(texts.Count == 0)
			{
				Debug.LogError(name + ":has not text.");
			}
			// List.Find returns the first match, so when two layers share a name the earlier one
			// wins.
			FontFootage f = texts.Find(delegate(FontFootage obj) { return obj.Layer.name == layerName; });
			// A text layer that was not there when the composition was set (a blank composition
			// gives one on request) is overridden now.
			if(f == null && this.composition != null && (f = FontFootage.LayerOverride(this.composition.FindLayerByName(layerName))) != null)
			{
				texts.Add(f);
			}
			if(f != null)
			{
				return f;
			}
			Debug.LogWarning(layerName + ":is not found.");
			return null;
		}

		/// <summary>
		/// Searches only the collected list, unlike FindTextLayer, so layers not yet overridden are
		/// not returned; a null pattern gives an empty list.
		/// </summary>
		public List<FontFootage> FindTextLayers(Regex regex)
		{
			if(regex == null)
				return new List<FontFootage>();
			
			return texts.FindAll(delegate(FontFootage layer) { return regex.IsMatch(layer.Layer.name);});
		}

		/// <summary>
		/// Resolves the path through the composition rather than the collected list, and returns
		/// the layer's source only if it is already FontFootage.
		/// </summary>
		public FontFootage FindTextLayerByPath(string layerName)
		{
			if(texts.Count == 0)
			{
				Debug.LogError(name + ":has not text.");
			}
			ILayer layer = AEFunctions.FindLayerByPath(this.composition, layerName);
			FontFootage o = layer != null ? layer.sourceItem as FontFootage : null;
			if(o == null)
			{
				Debug.LogWarning(layerName +":is not found.");
				return null;
			}
			return o;
		}
		
		/// <summary>
		/// Same lookup as FindTextLayerByPath, but the warning says whether the layer or its source
		/// was missing.
		/// </summary>
		public FontFootage FindTextLayerByPathByLayerNullCheck(string layerName)
		{
			if(texts.Count == 0)
			{
				Debug.LogError(name + ":has not text.");
			}
			ILayer layer = AEFunctions.FindLayerByPath(this.composition, layerName);
			if(layer == null)
			{
				Debug.LogWarning(layerName +":is not found. (layer)");
				return null;
			}
			FontFootage o = layer.sourceItem as FontFootage;
			if(o == null)
			{
				Debug.LogWarning(layerName +":is not found. (layer.sourceItem)");
				return null;
			}
			return o;
		}

		/// <summary>
		/// An existing TextureFootage source is updated in place; any other source is replaced
		/// through TextureFootage.Override. A null layer is ignored.
		/// </summary>
		public void OverrideLayer(ILayer layer, Texture texture)
		{
			if(layer == null)
				return;
				
			TextureFootage source = layer.sourceItem as TextureFootage;
			if(source != null)
			{
				source.UpdateTexture(texture,true);
			}
			else
			{
				TextureFootage.Override(layer,texture);
			}
		}
		
		/// <summary>
		/// Looks the name up in the current composition; an unknown name does nothing.
		/// </summary>
		public void OverrideLayer(string layerName, Texture texture)
		{
			ILayer layer = this.composition.FindLayerByName(layerName);
			if(layer == null)
				return;
				
			OverrideLayer(layer,texture);
		}
		
		public void OverrideLayer(ILayer layer, IClipTexture cliptexture)
		{
			if(layer == null)
				return;
				
			TextureFootage source = layer.sourceItem as TextureFootage;
			if(source != null)
			{
				source.UpdateTexture(cliptexture,true);
			}
			else
			{
				TextureFootage.Override(layer,cliptexture);
			}
		}
		
		public void OverrideLayer(string layerName, IClipTexture cliptexture)
		{
			ILayer layer = this.composition.FindLayerByName(layerName);
			if(layer == null)
				return;
				
			OverrideLayer(layer,cliptexture);
		}
		
		/// <summary>
		/// Because the check compares references, setting the same composition again keeps the
		/// existing text overrides instead of rebuilding them.
		/// </summary>
		protected override void OnCompositionChanged()
		{
			base.OnCompositionChanged();
			if(this.recentComposition != this.composition)
			{
				this.TextLayerOverride(this.composition);
				this.recentComposition = this.composition;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			this.texts = null;
			this.Dispose();
		}

		/// <summary>
		/// The watcher takes its snapshot here, so only changes made after Awake are reported.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			this.transformValue = new TransformValueWatch (this.transform);	
			this.transformValue.OnTransformChanged += onTransformChanged;
		}
		/// <summary>
		/// LateUpdate runs after every Update, so transform changes made during this frame's Update
		/// are reported in the same frame.
		/// </summary>
		protected virtual void LateUpdate()
		{
			this.transformValue.Update();
		}
		
		/// <summary>
		/// These explicit interface members expose the Unity component's name, GameObject and
		/// transform.
		/// </summary>
		string IAEWidgetable.name
		{
			get { return base.name; }
		}

		UnityEngine.GameObject IAEWidgetable.gameObject
		{
			get { return base.gameObject; }
		}
		
		UnityEngine.Transform IAEWidgetable.transform
		{
			get { return base.transform; }
		}
	
	}
}
