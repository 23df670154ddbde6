/*
 * Holds the in-memory form of an animation project read from a binary stream, plus the small value
 * types the runtime copies out of it. A Project owns an array of Item records, and FolderItem,
 * FootageItem and CompItem each read their own fields from a BinaryReader after the common Item
 * header, in a fixed order the stream must match. A CompItem reads its Layer records one after
 * another. Each Layer, once its property dictionary is read, turns its transform, time-remap and
 * audio-level properties into per-axis AnimKey arrays. Dispose walks the same tree dropping
 * references, and among these types only FileSourceManaged destroys Unity objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace AE.File
{
	/// <summary>
	/// One layer record of a composition: header fields read straight from the stream, the raw
	/// property dictionary, and per-axis key arrays that GenFcurves derives from that dictionary.
	/// </summary>
	class Layer : System.IDisposable
	{
		public string name;
		public string comment;
		public LayerFlags  layerFlags;
		public LayerType   layerType;
		public byte        quality;
		public Blending    blending;
		public TrackMatte  trackmatte;
		public uint        parentLayerIndex;
		public uint        sourceItemIndex;
		public float       inPoint;
		public float       duration;
		public float       offsetTime;
		public float       stretchTime;
		
		/// <summary>
		/// Keyed by the property's full path, such as "ADBE Transform Group:ADBE Position_0", which
		/// GenFcurves looks up.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, Property> properties;
		
		/// <summary>
		/// Each array is either the keys from the file (two or more), a single time-zero key, or
		/// null when the property is absent and not forced; time remap and both audio levels are
		/// the ones that can stay null.
		/// </summary>
		public AnimKey[] prAnchorPointX;
		public AnimKey[] prAnchorPointY;
		public AnimKey[] prAnchorPointZ;
		public AnimKey[] prPositionX;
		public AnimKey[] prPositionY;
		public AnimKey[] prPositionZ;
		public AnimKey[] prOrientationX;
		public AnimKey[] prOrientationY;
		public AnimKey[] prOrientationZ;
		public AnimKey[] prRotateX;
		public AnimKey[] prRotateY;
		public AnimKey[] prRotateZ;
		public AnimKey[] prScaleX;
		public AnimKey[] prScaleY;
		public AnimKey[] prScaleZ;
		public AnimKey[] prOpacity;
		public AnimKey[] prTimeRemap;
		public AnimKey[] prAudioLevelR;
		public AnimKey[] prAudioLevelL;
		
		public Layer()
		{
		}
		
		public Layer(BinaryReader reader)
		{
			name = reader.getString();
			comment = reader.getString();
			layerFlags  = (LayerFlags)reader.get32();
			layerType   = (LayerType)reader.get8();
			quality     = reader.get8();
			blending    = (Blending)reader.get8();
			trackmatte  = (TrackMatte)reader.get8();
			parentLayerIndex = reader.get32();
			sourceItemIndex  = reader.get32();
			inPoint    = reader.getFloat();
			duration   = reader.getFloat();
			offsetTime = reader.getFloat();
			stretchTime = reader.getFloat();
			// The value read here is discarded, but the read keeps the stream aligned for the
			// properties that follow.
			reader.get64();

			properties = reader.getProperties( reader.getOffsetPos() );
			
			// Must run after properties is assigned, since every _clone_prop_1d call looks up that
			// dictionary.
			GenFcurves();
		}
		
		virtual public void Dispose()
		{
			properties = null;
		}
		
		/// <summary>
		/// Position, anchor, orientation and rotation default to 0 and scale and opacity to 1 when
		/// missing, so a layer with no transform data still gets an identity transform.
		/// </summary>
		private void GenFcurves()
		{
				_clone_prop_1d( CID.ADBE_AnchorPointX  , "ADBE Transform Group:ADBE Anchor Point_0" ,      0f, true);
				_clone_prop_1d( CID.ADBE_AnchorPointY  , "ADBE Transform Group:ADBE Anchor Point_1" ,      0f , true);
				_clone_prop_1d( CID.ADBE_AnchorPointZ  , "ADBE Transform Group:ADBE Anchor Point_2" ,      0f , true);
				_clone_prop_1d( CID.ADBE_PositionX     , "ADBE Transform Group:ADBE Position_0" ,      0f , true);
				_clone_prop_1d( CID.ADBE_PositionY     , "ADBE Transform Group:ADBE Position_1" ,      0f , true);
				_clone_prop_1d( CID.ADBE_PositionZ     , "ADBE Transform Group:ADBE Position_2" ,      0f , true);
				_clone_prop_1d( CID.ADBE_OrientationX  , "ADBE Transform Group:ADBE Orientation_0" ,      0f , true);
				_clone_prop_1d( CID.ADBE_OrientationY  , "ADBE Transform Group:ADBE Orientation_1" ,      0f , true);
				_clone_prop_1d( CID.ADBE_OrientationZ  , "ADBE Transform Group:ADBE Orientation_2" ,      0f, true);
				_clone_prop_1d( CID.ADBE_RotateX       , "ADBE Transform Group:ADBE Rotate X" ,      0f, true);
				_clone_prop_1d( CID.ADBE_RotateY       , "ADBE Transform Group:ADBE Rotate Y" ,      0f, true);
				_clone_prop_1d( CID.ADBE_RotateZ       , "ADBE Transform Group:ADBE Rotate Z" ,      0f, true);
				_clone_prop_1d( CID.ADBE_ScaleX        , "ADBE Transform Group:ADBE Scale_0" ,      1f, true);
				_clone_prop_1d( CID.ADBE_ScaleY        , "ADBE Transform Group:ADBE Scale_1" ,      1f, true);
				_clone_prop_1d( CID.ADBE_ScaleZ        , "ADBE Transform Group:ADBE Scale_2" ,      1f, true);
				_clone_prop_1d( CID.ADBE_Opacity       , "ADBE Transform Group:ADBE Opacity" ,      1f, true);
				_clone_prop_1d( CID.ADBE_TimeRemapping , "ADBE Time Remapping"               ,      0f, false);
				_clone_prop_1d( CID.ADBE_AudioLevelR   , "ADBE Audio Group:ADBE Audio Levels_0" ,          0f, false);
				_clone_prop_1d( CID.ADBE_AudioLevelL   , "ADBE Audio Group:ADBE Audio Levels_1" ,              0f, false);
		}
		
		/// <summary>
		/// Routes a key array to the field for that property id; any id outside these nineteen
		/// throws, so a new property needs a case here as well as a call in GenFcurves.
		/// </summary>
		private void SetAnimation(CID cid, AnimKey[] keys)
		{
			switch(cid)
			{
				case CID.ADBE_AnchorPointX   : prAnchorPointX  = keys; break;
				case CID.ADBE_AnchorPointY   : prAnchorPointY  = keys; break;
				case CID.ADBE_AnchorPointZ   : prAnchorPointZ  = keys; break;
				case CID.ADBE_PositionX      : prPositionX     = keys; break;
				case CID.ADBE_PositionY      : prPositionY     = keys; break;
				case CID.ADBE_PositionZ      : prPositionZ     = keys; break;
				case CID.ADBE_OrientationX   : prOrientationX  = keys; break;
				case CID.ADBE_OrientationY   : prOrientationY  = keys; break;
				case CID.ADBE_OrientationZ   : prOrientationZ  = keys; break;
				case CID.ADBE_RotateX        : prRotateX       = keys; break;
				case CID.ADBE_RotateY        : prRotateY       = keys; break;
				case CID.ADBE_RotateZ        : prRotateZ       = keys; break;
				case CID.ADBE_ScaleX         : prScaleX        = keys; break;
				case CID.ADBE_ScaleY         : prScaleY        = keys; break;
				case CID.ADBE_ScaleZ         : prScaleZ        = keys; break;
				case CID.ADBE_Opacity        : prOpacity       = keys; break;
				case CID.ADBE_TimeRemapping  : prTimeRemap     = keys; break;
				case CID.ADBE_AudioLevelR    : prAudioLevelR   = keys; break;
				case CID.ADBE_AudioLevelL    : prAudioLevelL   = keys; break;
				default: throw new Exception("invalid property type");
			}
		}
		
		/// <summary>
		/// Found with two or more keys, the file's array is stored as is, shared and not copied.
		/// Found with fewer, it collapses to one key at time 0 with the first key's value and flat
		/// slopes. When it is not found, force chooses between a single defValue key and leaving
		/// the field null.
		/// </summary>
		private void _clone_prop_1d(CID cid, string fullName, float defValue, bool force = true)
		{
			Property src_prop;
			if( properties.TryGetValue(fullName, out src_prop) )
			{
				// The cast throws if the entry under this path holds anything other than AnimKey
				// keys.
				Property<AnimKey> src_prop_anim = (Property<AnimKey>)src_prop;
				if( src_prop_anim.keys.Length >= 2 )
					SetAnimation( cid, src_prop_anim.keys );
				else
					SetAnimation( cid, new AnimKey[]{ new AnimKey(0f, src_prop_anim.keys[0].value, 0f, 0f) } );
			}
			else
			{
				if( force )
					SetAnimation( cid, new AnimKey[]{ new AnimKey(0f, defValue, 0f, 0f) } );
			}
		}
		
	}

	/// <summary>
	/// Common header of every project item: label, name, comment and the index of the parent item,
	/// which other code follows up the folder chain.
	/// </summary>
	class Item : System.IDisposable
	{
		public ItemType itemType;
		public byte     label;
		public string   name;
		public string   comment;
		public uint       parentItemIndex;
		
		public Item()
		{
		}
		
		public Item(ItemType type, BinaryReader reader)
		{
			itemType = type;
			label    = reader.get8();
			// The 16-bit value read here is discarded.
			reader.get16();
			name     = reader.getString();
			comment  = reader.getString();
			parentItemIndex = reader.get32();
			reader.get64();
		}
		
		virtual public void Dispose()
		{
		}
	}
	
	class FolderItem : Item
	{
		public FolderItem()
		{
		}
		
		public FolderItem(BinaryReader reader) : base( ItemType.Folder, reader )
		{
		}
	}

	class FootageItem : Item
	{
		public ItemFlags itemFlags;
		public float duration;
		public float frameRate;
		public uint  color;
		public uint  width;
		public uint  height;
		public float pixelAspect;
		
		public Source[] files;
		
		public FootageItem()
		{
		}
		
		public FootageItem(BinaryReader reader) : base( ItemType.Footage, reader )
		{
			itemFlags   = (ItemFlags)reader.get32();
			duration    = reader.getFloat();
			frameRate   = reader.getFloat();
			color       = reader.get32();
			width       = reader.get32();
			height      = reader.get32();
			pixelAspect = reader.getFloat();
			
			// A count-prefixed list of Source records follows the footage header.
			uint numFiles = reader.get32();
			files = new Source[numFiles];
			for( uint i = 0 ; i < numFiles ; ++i )
				files[i] = new Source(reader);
		}

		/// <summary>
		/// Only the references to loaded assets are dropped; nothing is destroyed here.
		/// </summary>
		override public void Dispose()
		{
			if( files != null )
			{
				for( int i = 0 ; i < files.Length ; ++i )
					files[i].obj = null;
				files = null;
			}
		}
		
		/// <summary>
		/// One file of a footage item; obj starts null and is filled in after loading by matching
		/// the name, or the project name plus "." plus id, against supplied assets.
		/// </summary>
		public class Source
		{
			public System.Object obj;
			public string name;
			public UInt32  id;
			public float   u0, v0, u1, v1;
			
			public Source(BinaryReader reader)
			{
				obj = null;
				name    = reader.getString();
				// The 64-bit value is cast to 32 bits, so only its low bits survive; uint.MaxValue
				// is the value other code treats as "named by file name".
				id      = (UInt32)reader.get64();
				u0      = reader.getFloat();
				v0      = reader.getFloat();
				u1      = reader.getFloat();
				v1      = reader.getFloat();
			}
		}
	}
	
	class CompItem : Item
	{
		public ItemFlags itemFlags;
		public float duration;
		public float frameRate;
		public uint    color;
		public uint    width;
		public uint    height;
		public float pixelAspect;
		public CompFlags compFlags;
		public float workAreaStart;
		public float workAreaDuration;
		
		// マルチ・プロパティ

		public System.Collections.Generic.Dictionary<string, Property> properties;
		
		// レイヤー

		public Layer[] layers;
		
		public CompItem()
		{
		}
		
		public CompItem(BinaryReader reader) : base( ItemType.Comp, reader )
		{
			itemFlags    = (ItemFlags)reader.get32();
			duration     = reader.getFloat();
			frameRate    = reader.getFloat();
			color        = reader.get32();
			width        = reader.get32();
			height       = reader.get32();
			pixelAspect  = reader.getFloat();
			compFlags    = (CompFlags)reader.get32();
			
			workAreaStart    = reader.getFloat();
			workAreaDuration = reader.getFloat();

			// The properties offset is captured before the layer records are read, but it is
			// resolved only after they have been consumed.
			int posProperties  = reader.getOffsetPos();
			
			uint numLayers = reader.get32();
			layers = new Layer[numLayers];
			for( uint i = 0 ; i < numLayers ; ++i )
				layers[i] = new Layer(reader);

			properties = reader.getProperties( posProperties );
		}

		/// <summary>
		/// Each layer is disposed before the array is dropped, which releases their property
		/// dictionaries too.
		/// </summary>
		override public void Dispose()
		{
			properties = null;
			foreach( Layer l in layers )
				l.Dispose();
			layers = null;
		}
	}
	
	class Project : System.IDisposable
	{
		/// <summary>
		/// Not read from the stream; the loader sets it afterwards, and other code builds resource
		/// names from it.
		/// </summary>
		public string name;
		public Item[] items;

		public Project()
		{
		}
		
		virtual public void Dispose()
		{
			if( items != null )
			{
				foreach( Item i in items )
					i.Dispose();
				items = null;
			}
		}
	}
}

namespace AE
{
	/// <summary>
	/// A single keyframe: time, value, and the incoming and outgoing slopes.
	/// </summary>
	public struct AnimKey
	{
		public float time;
		public float value;
		public float lslope;
		public float rslope;

		public AnimKey(float t, float v, float ls, float rs) { time = t; value = v; lslope = ls; rslope = rs; }
		public AnimKey(AnimKey s) { time = s.time; value = s.value; lslope = s.lslope; rslope = s.rslope; }
	}
	
	public class Marker
	{
		public float time;
		public float duration;
		public string comment;
		public string chapter;
		public string url;
		public string frameTarget;
		public string cuePoint;
		public byte  navigation;
		public Marker()
		{
		}
		/// <summary>
		/// A shallow copy is enough here, since every field is a value type or an immutable string.
		/// </summary>
		public Marker Clone()
		{
			return (Marker)this.MemberwiseClone();
		}
	}
	
	public class TextDoc
	{
		public float time;
		public string text;
		public string fontName;
		public int fontSize;
		public uint color;
		public AE.ParagraphJustification justification;
		public TextDoc()
		{
		}
		/// <summary>
		/// As with Marker, every field is a value type or a string, so the clone shares nothing
		/// mutable.
		/// </summary>
		public TextDoc Clone()
		{
			return (TextDoc)this.MemberwiseClone();
		}
	}
	
	/// <summary>
	/// Untyped base, so property dictionaries can hold key arrays of different element types;
	/// readers cast to Property&lt;AnimKey&gt;, Property&lt;Marker&gt; or Property&lt;TextDoc&gt;.
	/// </summary>
	public class Property
	{
		byte m_type;
		public Property(byte t) { m_type = t; }
		public byte type	{ get{ return m_type; } }
	}

	public class Property<TYPE> : Property
	{
		TYPE[] m_keys;
		public Property(byte t) : base(t) {}
		public TYPE[] keys	{ get{ return m_keys; } set{ m_keys = value; } }
	}

	public class FileSource : System.IDisposable
	{
		public System.Object obj;

		public string name;
		public UInt32  id;
		public float   u0, v0, u1, v1;

		public FileSource(object o, string n, UInt32 i, float a, float b, float c, float d)
		{
			obj  = o;
			name = n;
			id   = i;
			u0   = a;
			v0   = b;
			u1   = c;
			v1   = d;
		}
		
		virtual public void Dispose()
		{
			obj = null;
		}
	}
	
	public class FileSourceManaged : FileSource
	{
		public FileSourceManaged(object o, string n, UInt32 i, float a, float b, float c, float d) : base(o, n, i, a, b, c, d)
		{
		}
		
		/// <summary>
		/// Unlike the base class, this one destroys the referenced Unity object; for a Material,
		/// its main texture is destroyed before the material itself.
		/// </summary>
		override public void Dispose()
		{
			UnityEngine.Object asset = obj as UnityEngine.Object;
			// Unity's bool conversion is false for null and for already-destroyed objects, so
			// those are skipped.
			if( asset )
			{
				UnityEngine.Material mat = asset as UnityEngine.Material;
				if( mat )
					GameObject.DestroyImmediate(mat.mainTexture);
				GameObject.DestroyImmediate(asset);
			}
			obj = null;
		}
	}
}
