using UnityEngine;
using System.Collections.Generic;
using AEU = DraveBex;

#if UNITY_EDITOR
using UnityEditor;
#endif

[AddComponentMenu("AEAuth/AEAuth BitmapFontText")]
public class AEAuthBitmapFontText : AEU.SpriteBase
{
	[SerializeField]
	string m_fontName;
	[SerializeField]
	string m_contentText;

	[SerializeField]
	TextAlignment m_textAlign;

	TextAsset m_file;
	Texture[] m_textures;
	AEU.BitmapFontSprite m_sprite;

	public string fontName
	{
		get { return m_fontName; }
		set
		{
			if (m_fontName != value) {
				_free();
				m_fontName = value;
				_init();
			}
		}
	}

	public TextAlignment alignment
	{
		get { return m_textAlign; }
		set
		{
			if (m_textAlign != value) {
				m_textAlign = value;
				_init();

				m_sprite.alignment = value;
			}
		}
	}

	public string contentText
	{
		get { return m_contentText; }
		set
		{
			if (m_contentText != value) {
				m_contentText = value;
				_init();

				m_sprite.text = value;
			}
		}
	}

	public override Vector2 contentSize
	{
		get
		{
			_init();
			return new Vector2(m_sprite.width, m_sprite.height);
		}
	}

	// implementation

	protected override void OnDestroy()
	{
		base.OnDestroy();
		_free();
	}

	void _free()
	{
		// free font
		if (m_sprite != null) {
			m_sprite.font = null;
		}

		// free file and textures
		if (m_file)
		{
			Resources.UnloadAsset(m_file);
			m_file = null;
		}
		if (m_textures != null) {
			for (int i = 0; i < m_textures.Length; ++i) {
				Resources.UnloadAsset(m_textures[i]);
				m_textures[i] = null;
			}
			m_textures = null;
		}
	}

	void _init()
	{
		// create sprite if not yet
		if (m_sprite == null)
		{
			m_sprite = new AEU.BitmapFontSprite();
			m_sprite.alignment = m_textAlign;
			m_sprite.font = null;
			m_sprite.text = m_contentText;
		}

		// load font if font not loaded yet
		if (!m_file && !string.IsNullOrEmpty(m_fontName))
		{
			// load file
			m_file = Resources.Load(m_fontName, typeof(TextAsset)) as TextAsset;
			if (m_file)
			{
				// load textures
				var al = new List<Texture>();
				for (int i = 0; ; ++i)
				{
					var tex = Resources.Load(m_fontName + "." + i, typeof(Texture)) as Texture;
					if (!tex)
						break;
					al.Add(tex);
				}
				m_textures = al.ToArray();

				// create font
				m_sprite.font = new AEU.BitmapFont(m_file, m_textures);
			}
		}
	}

	// AEU.SpriteBase

	public override void Generate(AE.MeshGenerator gen)
	{
		_init();

		Color col = color;
		if (col.a < (1.0f / 255))
			return;

		col.r *= col.a;
		col.g *= col.a;
		col.b *= col.a;
		if (blendAdd)
			col.a = 0;

		UpdateInnerMatrix();
		m_sprite.Generate(gen, ref m_innerMatrix, ref col);
	}

}
