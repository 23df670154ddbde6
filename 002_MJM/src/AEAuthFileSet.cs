using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class AEAuthFileSet : ScriptableObject, IDisposable
{
	public Object[] assets;
	public bool     assetsDestroy;

	AE.File.Project m_project;

	public AEAuthFileSet()
	{
	}

	//------ Public Methods & Properties ------


	public static AEAuthFileSet Create()
	{
		return ScriptableObject.CreateInstance<AEAuthFileSet>();
	}

	public static AEAuthFileSet Create(Object[] assets)
	{
		AEAuthFileSet r = AEAuthFileSet.Create();
		if( !r.Initialize(assets) )
		{
			// A failed Initialize leaves an unusable instance, so it is destroyed and callers get
			// null instead.
			GameObject.Destroy(r);
			r = null;
		}
		return r;
	}

	public void Dispose()
	{
		_unload();
	}

	public bool Initialize(Object[] _assets)
	{
		_unload();

		assets = _assets;

		return _init();
	}

	public string[] GetResourceNames()
	{
		List<string> names = new List<string>();
		if( m_project != null )
		{
			foreach( AE.File.Item item in m_project.items )
			{
				if( item.itemType == AE.ItemType.Footage )
				{
					AE.File.FootageItem footageItem = (AE.File.FootageItem)item;

					// Mirrors the filter in _reset_resources, so the names listed here are the
					// ones that step will try to resolve.
					switch( footageItem.itemFlags & AE.ItemFlags.HasAudioVideo )
					{
					case AE.ItemFlags.HasAudioVideo:
					case AE.ItemFlags.HasAudio:
					case AE.ItemFlags.HasVideo:
						foreach( AE.File.FootageItem.Source source in footageItem.files )
						{
							if( source.id != uint.MaxValue )
							{
								// division name
								string divName = m_project.name + "." + source.id;
								// Several footage items can share one division or file, so names
								// are added only once and first-seen order is kept.
								if( !names.Contains(divName) )
									names.Add( divName );
							}
							else
							{
								// file name
								if( !names.Contains(source.name) )
									names.Add( source.name );
							}
						}
						break;
					}
				}
			}
		}
		return names.ToArray();
	}

	public string[] GetCompositionNames()
	{
		// Loads lazily so names can be queried on an instance that was only given assets.
		_init();
		List<string> names = new List<string>();
		if( m_project != null )
		{
			foreach( AE.File.Item item in m_project.items )
			{
				if( item.itemType == AE.ItemType.Comp && _have_export_tag(m_project, item) )
					names.Add( item.name );
			}
		}
		// A file set whose art is missing names the compositions of the placeholder layout.
		else if( IsBlank )
			names.AddRange( BlankComposition.LayoutCompositions() );
		return names.ToArray();
	}

	/// <summary>
	/// Unlike GetCompositionNames, this matches any composition by name, whether or not it sits
	/// under an EXPORT folder.
	/// </summary>
	public bool Contain(string compName)
	{
		_init();
		if( m_project != null && !string.IsNullOrEmpty(compName) )
		{
			foreach( AE.File.Item item in m_project.items )
			{
				if( item.itemType == AE.ItemType.Comp && item.name == compName )
					return true;
			}
		}
		return false;
	}

	public AE.IComposition NewComposition(string compName)
	{
		_init();
		if( m_project != null && compName != null )
		{
			AE.File.CompItem composition = null;
			foreach( AE.File.Item item in m_project.items )
			{
				if( item.itemType == AE.ItemType.Comp && item.name == compName )
				{
					composition = (AE.File.CompItem)item;
					break;
				}
			}
			if( composition != null )
				return (AE.IComposition)_clone_item( m_project, composition );
		}
		// A file set whose art is missing gives a blank composition of the name asked.
		if( IsBlank && compName != null )
			return new BlankComposition( compName, BlankComposition.LayoutName( name + "/" + compName, compName ) );
		return null;
	}

	// Its art is missing: no animation was read, and it holds no pictures (no assets at all, or a delivered file set's empty
	// animation with the loader's padding alone).
	bool IsBlank { get { return m_project == null && (assets == null || !Array.Exists( assets, a => a is Texture )); } }

	/// <summary>
	/// Stands for a composition whose art is missing: one second long, of the layout's size (or a
	/// default one), and each layer asked for by
	/// name (or placed by the placeholder layout, by name or by path "A/B" for the lookups by path) is there, blank (no time span, default transform,
	/// at its place in the layout or else at the origin), with a blank composition as its
	/// source or, named as a text layer, an empty text (a layer laid out as a still: a blank still image
	/// of its size); each marker asked for by comment spans the whole composition, and a marker that
	/// the layout places is at its time, so that it fires as play passes it.
	/// </summary>
	class BlankComposition : AE.Impl.Composition
	{
		public BlankComposition(string name) : this( name, name ) { }

		// the placeholder layout's lines for layoutName ("FILESET/COMPOSITION" for a file set's own one) lay it out
		public BlankComposition(string compName, string name)
		{
			this.name = compName;
			layoutName = name;
			duration = workAreaDuration = 1f;
			frameRate = 60f;
			// its size: the placeholder layout's, or a default one
			Vector2 size;
			Layout();
			if( !layoutSizes.TryGetValue( name, out size ) )
				size = DefaultSize;
			width = (uint)size.x;
			height = (uint)size.y;
			markers = new List<AE.Marker>();
			// the layers that the placeholder layout places in this composition are there from the start
			foreach( string key in Layout().Keys )
				if( key.StartsWith(name + " ") )
					FindLayerByName( key.Substring(name.Length + 1) );
			foreach( string key in layoutStills.Keys )
				if( key.StartsWith(name + " ") )
					FindLayerByName( key.Substring(name.Length + 1) );
			// and so are the markers that it places (the events that the game waits on)
			foreach( KeyValuePair<string, float> m in layoutMarkers )
				if( m.Key.StartsWith(name + " ") )
					markers.Add( new AE.Marker { comment = m.Key.Substring(name.Length + 1), time = m.Value } );
		}

		// A blank composition covers its size from its origin, as art does, so that its layers measure and
		// a button made of it can be touched where it stands.
		public override bool GetBounds(ref Matrix4x4 matrix, ref Bounds bbox, bool grow = false)
		{
			grow = base.GetBounds( ref matrix, ref bbox, grow );
			if( parentLayer == null )
				return grow;
			Matrix4x4 m = matrix * globalMatrix;
			foreach( Vector3 corner in new[]{ Vector3.zero, new Vector3(width, 0f, 0f), new Vector3(0f, height, 0f), new Vector3(width, height, 0f) } )
			{
				Vector3 p = m.MultiplyPoint3x4( corner );
				if( !grow )
					bbox.SetMinMax( p, p );
				else
					bbox.Encapsulate( p );
				grow = true;
			}
			return grow;
		}

		public override AE.Marker FindMarkerByComment(string comment)
		{
			AE.Marker marker = base.FindMarkerByComment(comment);
			if( marker == null && comment != null )
			{
				marker = new AE.Marker { comment = comment, duration = duration };
				markers.Add( marker );
			}
			return marker;
		}

		public override AE.ILayer FindLayerByName(string name)
		{
			for( int i = 0 ; i < layerCount ; ++i )
				if( GetLayer(i).name == name )
					return GetLayer(i);
			if( name == null )
				return null;
			int slash = name.IndexOf('/');
			if( slash > 0 )
			{
				// a layer by path "A/B" (as FindLayerByPath walks it): blank layer A, and B in A's blank composition,
				// where a layout line of the whole path places B
				BlankComposition inner = FindLayerByName( name.Substring(0, slash) ).sourceItem as BlankComposition;
				AE.Impl.Layer end = inner != null ? inner.FindLayerByName( name.Substring(slash + 1) ) as AE.Impl.Layer : null;
				Vector2 at;
				if( end != null && Layout().TryGetValue( layoutName + " " + name, out at ) )
				{
					end.SetAnimation( AE.CID.ADBE_PositionX, new AE.AnimKey[]{ new AE.AnimKey(0f, at.x, 0f, 0f) } );
					end.SetAnimation( AE.CID.ADBE_PositionY, new AE.AnimKey[]{ new AE.AnimKey(0f, at.y, 0f, 0f) } );
				}
				return end;
			}
			AE.Impl.Layer layer = new AE.Impl.Layer();
			layer.name = name;
			foreach( AE.CID cid in new[]{ AE.CID.ADBE_AnchorPointX, AE.CID.ADBE_AnchorPointY, AE.CID.ADBE_AnchorPointZ, AE.CID.ADBE_PositionZ,
				AE.CID.ADBE_OrientationX, AE.CID.ADBE_OrientationY, AE.CID.ADBE_OrientationZ, AE.CID.ADBE_RotateX, AE.CID.ADBE_RotateY, AE.CID.ADBE_RotateZ } )
				layer.SetAnimation( cid, new AE.AnimKey[]{ new AE.AnimKey(0f, 0f, 0f, 0f) } );
			Vector2 place = PlaceOf( layoutName, name );
			layer.SetAnimation( AE.CID.ADBE_PositionX, new AE.AnimKey[]{ new AE.AnimKey(0f, place.x, 0f, 0f) } );
			layer.SetAnimation( AE.CID.ADBE_PositionY, new AE.AnimKey[]{ new AE.AnimKey(0f, place.y, 0f, 0f) } );
			foreach( AE.CID cid in new[]{ AE.CID.ADBE_ScaleX, AE.CID.ADBE_ScaleY, AE.CID.ADBE_ScaleZ, AE.CID.ADBE_Opacity } )
				layer.SetAnimation( cid, new AE.AnimKey[]{ new AE.AnimKey(0f, 1f, 0f, 0f) } );
			if( name.EndsWith("__TEXT") )
			{
				// The art names its text layers "…__TEXT": a blank one holds an empty text.
				layer.layerType = AE.LayerType.Text;
				layer.textdocs = new List<AE.TextDoc>{ new AE.TextDoc{ text = string.Empty } };
			}
			else if( layoutStills.ContainsKey(layoutName + " " + name) )
				// a still image of the art (a sprite of a sprite sheet): blank, of its size
				layer.sourceItem = new AE.Impl.Footage { width = (uint)layoutStills[layoutName + " " + name].x, height = (uint)layoutStills[layoutName + " " + name].y };
			else
				layer.sourceItem = new BlankComposition( name );
			AddLayer( layer );
			return layer;
		}

		// The placeholder layout of missing art, Resources "BlankLayout" (Assets/Resources/BlankLayout.txt): a line
		// "COMPOSITION LAYER X Y" puts that blank layer in the composition at (X, Y); other blank layers are at (0, 0).
		// A LAYER "A/B" makes blank layer A with blank layer B in A's composition, B at (X, Y) there.
		static Dictionary<string, Vector2> layout;

		static Dictionary<string, Vector2> Layout()
		{
			if( layout == null )
			{
				layout = new Dictionary<string, Vector2>();
				TextAsset text = Resources.Load( "BlankLayout", typeof(TextAsset) ) as TextAsset;
				if( text != null )
					foreach( string line in text.text.Split('\n') )
					{
						string[] f = line.Trim().Split( new[]{ ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries );
						if( f.Length == 4 && !f[0].StartsWith("#") && f[1] == "=" )
							layoutSizes[f[0]] = new Vector2( float.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(f[3], System.Globalization.CultureInfo.InvariantCulture) );
						else if( f.Length == 4 && !f[0].StartsWith("#") && f[1].StartsWith("%") )
							layoutStills[f[0] + " " + f[1].Substring(1)] = new Vector2( float.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(f[3], System.Globalization.CultureInfo.InvariantCulture) );
						else if( f.Length == 4 && !f[0].StartsWith("#") )
							layout[f[0] + " " + f[1]] = new Vector2( float.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(f[3], System.Globalization.CultureInfo.InvariantCulture) );
						else if( f.Length == 1 && !f[0].StartsWith("#") && !f[0].StartsWith("=") )	// ("=PATH": a prefab of Resources)
							layoutCompositions.Add( f[0] );
						else if( f.Length == 3 && !f[0].StartsWith("#") && f[1].StartsWith("@") )
							layoutMarkers[f[0] + " " + f[1].Substring(1)] = float.Parse(f[2], System.Globalization.CultureInfo.InvariantCulture);
					}
			}
			return layout;
		}

		readonly string layoutName;

		// "FILESET/COMPOSITION" where the layout has lines of that name (for that file set's composition alone), else the composition's name
		public static string LayoutName(string qualified, string compName)
		{
			Layout();
			foreach( IEnumerable<string> keys in new IEnumerable<string>[]{ layout.Keys, layoutStills.Keys, layoutMarkers.Keys, layoutSizes.Keys } )
				foreach( string key in keys )
					if( key == qualified || key.StartsWith(qualified + " ") )
						return qualified;
			return compName;
		}

		// a line "COMPOSITION = W H": every blank composition of that name is W x H (others are DefaultSize)
		static readonly Dictionary<string, Vector2> layoutSizes = new Dictionary<string, Vector2>();
		static readonly Vector2 DefaultSize = new Vector2( 120f, 60f );

		// a line "COMPOSITION %LAYER W H": that blank composition has a blank still image LAYER of W x H (a sprite sheet's sprite)
		static readonly Dictionary<string, Vector2> layoutStills = new Dictionary<string, Vector2>();

		// a line "COMPOSITION @COMMENT T": that blank composition has a marker COMMENT at T seconds (it fires as it is passed)
		static readonly Dictionary<string, float> layoutMarkers = new Dictionary<string, float>();

		// a line "COMPOSITION" alone: a composition that the missing art has (GetCompositionNames of a blank file set)
		static readonly List<string> layoutCompositions = new List<string>();

		public static List<string> LayoutCompositions()
		{
			Layout();
			return layoutCompositions;
		}

		static Vector2 PlaceOf(string compName, string layerName)
		{
			Vector2 place;
			return Layout().TryGetValue( compName + " " + layerName, out place ) ? place : Vector2.zero;
		}
	}


	protected void OnDestroy()
	{
		_unload();
	}

	/// <summary>
	/// The name passed in replaces the data asset's name, and it becomes the prefix for division
	/// texture names. assetsDestroy is set even when loading fails, so the given assets are
	/// destroyed on the next unload.
	/// </summary>
	public void LoadData(string name, byte[] data, Object[] assets)
	{
		m_project = AE.File.BinaryReader.Load(data);
		this.assets = assets;
		if( m_project != null )
		{
			m_project.name = name;
			_reset_resources();
		}
		assetsDestroy = true;
	}
	
	private bool _init()
	{
		// Only the first asset is read as project data, and only while no project is loaded, so
		// repeated calls after a successful load return false and do nothing.
		if( m_project == null && this.assets != null && this.assets.Length > 0 && _load(this.assets[0]as TextAsset) )
		{
			_reset_resources();
			return true;
		}
		return false;
	}
	
	private void _unload()
	{
		if( m_project != null )
		{
			m_project.Dispose();
			m_project = null;
		}
		// Only assets handed to LoadData are destroyed, with allowDestroyingAssets set to true;
		// arrays given to Initialize are left alone.
		if( assetsDestroy )
		{
			for( int i = 0 ; i < assets.Length ; ++i )
			{
				if( assets[i] != null )
					GameObject.DestroyImmediate( assets[i], true );
				assets[i] = null;
			}
			assetsDestroy = false;
		}
	}
	
	private bool _load(TextAsset textAsset)
	{
		if( textAsset != null )
		{
			m_project = AE.File.BinaryReader.Load(textAsset.bytes);
			if( m_project != null )
			{
				m_project.name = textAsset.name;
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Resources are linked only when at least two assets exist, because asset 0 is the project
	/// data and the rest are candidate textures and clips.
	/// </summary>
	private void _reset_resources()
	{
		if( m_project != null && assets != null && assets.Length >= 2 )
		{
			List<Texture>   textures = new List<Texture>();
			List<AudioClip> audios   = new List<AudioClip>();
			
			foreach( Object asset in assets )
			{
				Texture asset_texture = asset as Texture;
				if( asset_texture != null )
				{
					textures.Add(asset_texture);
				}
				else
				{
					AudioClip asset_audio = asset as AudioClip;
					if( asset_audio != null )
						audios.Add(asset_audio);
				}
			}
			
			foreach( AE.File.Item item in m_project.items )
			{
				if( item.itemType == AE.ItemType.Footage )
				{
					AE.File.FootageItem footageItem = (AE.File.FootageItem)item;
					
					// Masking with HasAudioVideo leaves four cases; items with neither flag are
					// skipped, and items with both are treated as audio only.
					switch( footageItem.itemFlags & AE.ItemFlags.HasAudioVideo )
					{
					case AE.ItemFlags.HasAudioVideo:
					case AE.ItemFlags.HasAudio:
						// audio embedding
						foreach( AE.File.FootageItem.Source source in footageItem.files )
						{
							foreach( AudioClip clip in audios )
							{
								// The first clip whose name equals the source name wins; later
								// duplicates with the same name are ignored.
								if( source.name == clip.name )
								{
									source.obj = clip;
									break;
								}
							}
						}
						break;
						
					case AE.ItemFlags.HasVideo:
						// video embedding
						foreach( AE.File.FootageItem.Source source in footageItem.files )
						{
							// Sources with an id are matched against textures named "<project
							// name>.<id>", and sources whose id is uint.MaxValue are matched by
							// their own file name. This must stay in step with GetResourceNames.
							string divName = source.id != uint.MaxValue ? (m_project.name + "." + source.id) : source.name;
							foreach( Texture tex in textures )
							{
								if( divName == tex.name )
								{
									source.obj = tex;
									break;
								}
							}
						}
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Walks up the parent chain until it finds a folder named EXPORT in any case. An index at or
	/// past the item count marks the root and ends the walk; a cycle of parent indices would never
	/// end.
	/// </summary>
	static private bool _have_export_tag(AE.File.Project proj, AE.File.Item item)
	{
		if( item.itemType == AE.ItemType.Folder && item.name.ToUpper() == "EXPORT" )
			return true;
		
		// The unsigned index also keeps a root marker such as uint.MaxValue from being read as a
		// negative index.
		if( item.parentItemIndex < proj.items.Length )
			return _have_export_tag( proj, proj.items[item.parentItemIndex] );
		
		return false;
	}

	static private void _clone_prop_1d(AE.Impl.Layer dst, AE.File.Layer src, AE.CID cid, string fullName, float defValue, bool force = true)
	{
		AE.Property src_prop;
		if( src.properties.TryGetValue(fullName, out src_prop) )
		{
			AE.Property<AE.AnimKey> src_prop_anim = (AE.Property<AE.AnimKey>)src_prop;
			// One key or none: a single key is flattened to a constant at time 0. Zero keys would
			// throw on keys[0].
			if( src_prop_anim.keys.Length >= 2 )
				dst.SetAnimation( cid, src_prop_anim.keys );
			else
				dst.SetAnimation( cid, new AE.AnimKey[]{ new AE.AnimKey(0f, src_prop_anim.keys[0].value, 0f, 0f) } );
		}
		else
		{
			if( force )
				dst.SetAnimation( cid, new AE.AnimKey[]{ new AE.AnimKey(0f, defValue, 0f, 0f) } );
		}
	}

	static private List<AE.Marker> _clone_prop_marker(Dictionary<string, AE.Property> srcProps)
	{
		List<AE.Marker> dstMarkers = null;
		AE.Property src_prop;
		if( srcProps.TryGetValue("ADBE Marker", out src_prop) )
		{
			AE.Property<AE.Marker> src_prop_anim = (AE.Property<AE.Marker>)src_prop;
			dstMarkers = new List<AE.Marker>();
			dstMarkers.Capacity = src_prop_anim.keys.Length;
			foreach( AE.Marker m in src_prop_anim.keys )
				dstMarkers.Add( m.Clone() );
		}
		return dstMarkers;
	}

	static private List<AE.TextDoc> _clone_prop_textdoc(Dictionary<string, AE.Property> srcProps)
	{
		List<AE.TextDoc> dstTextdocs = null;
		AE.Property src_prop;
		if( srcProps.TryGetValue("ADBE Text Properties:ADBE Text Document", out src_prop) )
		{
			AE.Property<AE.TextDoc> src_prop_anim = (AE.Property<AE.TextDoc>)src_prop;
			dstTextdocs = new List<AE.TextDoc>();
			dstTextdocs.Capacity = src_prop_anim.keys.Length;
			foreach( AE.TextDoc m in src_prop_anim.keys )
				dstTextdocs.Add( m.Clone() );
		}
		return dstTextdocs;
	}

	static private AE.IItem _clone_item(AE.File.Project proj, AE.File.Item item)
	{
		AE.IItem dst = null;
		switch( item.itemType )
		{
			// Unknown item types fall through to the folder branch, so the cast throws for
			// anything that is not really a FolderItem.
			case AE.ItemType.Folder:
			default:
			{
				AE.File.FolderItem src_item = (AE.File.FolderItem)item;
				AE.Impl.Folder     folder = new AE.Impl.Folder();
				dst = folder;
				folder.label   = src_item.label;
				folder.name    = src_item.name;
				folder.comment = src_item.comment;
				break;
			}
			
			case AE.ItemType.Footage:
			{
				// プロジェクトのフッテージを _clone_* で登録する時点では、まだ他のフッテージをリセットする段階ではないので、参照指定するフッテージが存在しません。
				// _init より後で _clone_item を行うようにしておかないと、リソースが引けない状態でクローンを作ることになるので気をつけて下さい。
				AE.File.FootageItem src_item   = (AE.File.FootageItem)item;
				AE.Impl.Footage     footage = new AE.Impl.Footage();
				dst = footage;
				footage.label       = src_item.label;
				footage.name        = src_item.name;
				footage.comment     = src_item.comment;
				footage.itemFlags   = src_item.itemFlags;
				footage.duration    = src_item.duration;
				footage.frameRate   = src_item.frameRate;
				footage.color       = src_item.color;
				footage.width       = src_item.width;
				footage.height      = src_item.height;
				footage.pixelAspect = src_item.pixelAspect;
				// Source.obj is passed as it stands, so footage cloned before _reset_resources
				// carries no texture or clip.
				foreach( AE.File.FootageItem.Source src in src_item.files )
				{
					footage.AddFile( src.obj, src.name, src.id, src.u0, src.v0, src.u1, src.v1 );
				}
				break;
			}
			
			case AE.ItemType.Comp:
			{
				AE.File.CompItem src_item     = (AE.File.CompItem)item;
				AE.Impl.Composition composition = new AE.Impl.Composition();
				dst = composition;
				composition.label            = src_item.label;
				composition.name             = src_item.name;
				composition.comment          = src_item.comment;
				composition.itemFlags        = src_item.itemFlags;
				composition.duration         = src_item.duration;
				composition.frameRate        = src_item.frameRate;
				composition.color            = src_item.color;
				composition.width            = src_item.width;
				composition.height           = src_item.height;
				composition.pixelAspect      = src_item.pixelAspect;
				composition.compFlags        = src_item.compFlags;
				composition.workAreaStart    = src_item.workAreaStart;
				composition.workAreaDuration = src_item.workAreaDuration;
				composition.markers          = _clone_prop_marker( src_item.properties );
				
				for( int i = 0 ; i < src_item.layers.Length ; ++i )
				{
					AE.File.Layer src_layer = src_item.layers[i];
					AE.Impl.Layer dst_layer = new AE.Impl.Layer();
					dst_layer.name          = src_layer.name;
					dst_layer.comment       = src_layer.comment;
					dst_layer.layerFlags    = src_layer.layerFlags;
					dst_layer.layerType     = src_layer.layerType;
					dst_layer.quality       = (AE.Quality)src_layer.quality;
					dst_layer.blending      = src_layer.blending;
					dst_layer.trackmatte    = src_layer.trackmatte;
					dst_layer.inPoint       = src_layer.inPoint;
					dst_layer.duration      = src_layer.duration;
					dst_layer.stretchTime   = src_layer.stretchTime;
					dst_layer.offsetTime    = src_layer.offsetTime;
					// An index at or past the item count means the layer has no source item. A
					// shared source is cloned again for every layer that uses it.
					if( src_layer.sourceItemIndex < proj.items.Length )
						dst_layer.sourceItem = _clone_item( proj, proj.items[src_layer.sourceItemIndex] );

					// Properties are shared with the file-side layer, not copied, so they become
					// null when the project is disposed.
					dst_layer.properties    = src_layer.properties;
					
					// 基本プロパティのメモリ配置が変わらないよう、これらの SetAnimation は消さないで下さい。
					dst_layer.SetAnimation( AE.CID.ADBE_AnchorPointX, src_layer.prAnchorPointX );
					dst_layer.SetAnimation( AE.CID.ADBE_AnchorPointY, src_layer.prAnchorPointY );
					dst_layer.SetAnimation( AE.CID.ADBE_AnchorPointZ, src_layer.prAnchorPointZ );
					dst_layer.SetAnimation( AE.CID.ADBE_PositionX, src_layer.prPositionX );
					dst_layer.SetAnimation( AE.CID.ADBE_PositionY, src_layer.prPositionY );
					dst_layer.SetAnimation( AE.CID.ADBE_PositionZ, src_layer.prPositionZ );
					dst_layer.SetAnimation( AE.CID.ADBE_OrientationX, src_layer.prOrientationX );
					dst_layer.SetAnimation( AE.CID.ADBE_OrientationY, src_layer.prOrientationY );
					dst_layer.SetAnimation( AE.CID.ADBE_OrientationZ, src_layer.prOrientationZ );
					dst_layer.SetAnimation( AE.CID.ADBE_RotateX, src_layer.prRotateX );
					dst_layer.SetAnimation( AE.CID.ADBE_RotateY, src_layer.prRotateY );
					dst_layer.SetAnimation( AE.CID.ADBE_RotateZ, src_layer.prRotateZ );
					dst_layer.SetAnimation( AE.CID.ADBE_ScaleX, src_layer.prScaleX );
					dst_layer.SetAnimation( AE.CID.ADBE_ScaleY, src_layer.prScaleY );
					dst_layer.SetAnimation( AE.CID.ADBE_ScaleZ, src_layer.prScaleZ );
					dst_layer.SetAnimation( AE.CID.ADBE_Opacity, src_layer.prOpacity );
					dst_layer.SetAnimation( AE.CID.ADBE_TimeRemapping, src_layer.prTimeRemap );
					dst_layer.SetAnimation( AE.CID.ADBE_AudioLevelL, src_layer.prAudioLevelL );
					dst_layer.SetAnimation( AE.CID.ADBE_AudioLevelR, src_layer.prAudioLevelR );

					// Markers and text documents are shallow-cloned per key so edits on the copy
					// do not reach the project data.
					dst_layer.markers  = _clone_prop_marker( src_layer.properties );
					dst_layer.textdocs = _clone_prop_textdoc( src_layer.properties );
					
					composition.InsertLayer( i, dst_layer );
				}
				
				// 先にレイヤーを作成しておき、後で親レイヤーをセットします。
				for( int i = 0 ; i < src_item.layers.Length ; ++i )
				{
					AE.File.Layer src_layer = src_item.layers[i];
					AE.ILayer     dst_layer = composition.GetLayer(i);

					// 他のレイヤーを参照するように気をつけて下さい。
					if( src_layer.parentLayerIndex < composition.layerCount )
						dst_layer.parentLayer = composition.GetLayer((int)src_layer.parentLayerIndex);
				}
				break;
			}
		}
		return dst;
	}
}
