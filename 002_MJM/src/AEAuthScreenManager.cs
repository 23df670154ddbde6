using System.Collections.Generic;
using UnityEngine;
using AEU = DraveBex;

/// <summary>
/// The screen that AE items (players, sprites, fonts) are registered with. Its origin is the
/// top-left corner of the screen (y downward negative, as its callers place items); the camera
/// looks at the screen's centre from cameraZoom units away, so one unit on the screen plane is one pixel. Each frame it lets every active item generate its sprites in
/// priority order (which also advances the compositions' playback) and builds one mesh from them.
/// </summary>
[AddComponentMenu("AEAuth/AEAuth ScreenManager")]
public class AEAuthScreenManager : AEU.SpriteManager
{
	[SerializeField]
	Vector2 m_screenSize;
	[SerializeField]
	float m_cameraZoom;

	readonly List<AEU.SpriteBase> m_items = new List<AEU.SpriteBase>();
	readonly List<AEU.SpriteBase> m_drawList = new List<AEU.SpriteBase>();
	AE.MeshGenerator m_generator;
	Mesh m_mesh;
	MeshRenderer m_renderer;
	AudioSource m_audio;

	public AEAuthScreenManager()
	{
		__reset_internal();
	}

	void __reset_internal()
	{
		m_screenSize = new Vector2(1280, 720);
		m_cameraZoom = 1000.0f;
	}

	public override void Reset()
	{
		base.Reset();
		__reset_internal();
	}

	//! screen size in pixels (width, height)
	public Vector2 screenSize
	{
		get { return m_screenSize; }
		set { m_screenSize = value; placeScreen(); }
	}

	//! distance from the camera to the screen plane
	public float cameraZoom
	{
		get { return m_cameraZoom; }
		set { m_cameraZoom = Mathf.Max(1.0f, value); }
	}

	//! vertical field of view (degrees) that shows exactly screenSize.y at cameraZoom
	public float verticalFieldOfView
	{
		get { return 2.0f * Mathf.Atan(m_screenSize.y * 0.5f / m_cameraZoom) * Mathf.Rad2Deg; }
	}

	//! [SpriteManager] eye position in screen space (y down, z away from the viewer)
	public override Vector3 cameraPosition
	{
		get { return new Vector3(m_screenSize.x * 0.5f, m_screenSize.y * 0.5f, -m_cameraZoom); }
	}

	//! [SpriteManager]
	public override bool isGizmoDrawing
	{
		get { return false; }
	}

	//! [Container] the manager is the root container
	public override AEU.Container parentContainer
	{
		get { return null; }
	}

	//! [Container] the screen, from the origin at its top-left
	public override Rect rectangle
	{
		get { return new Rect(0, 0, m_screenSize.x, m_screenSize.y); }
	}

	//! [SpriteManager]
	public override void AddItem(AEU.SpriteBase item)
	{
		if (item != null && !m_items.Contains(item))
			m_items.Add(item);
	}

	//! [SpriteManager]
	public override void RemoveItem(AEU.SpriteBase item)
	{
		m_items.Remove(item);
	}

	//! [SpriteManager]
	public override void PlayAudioOneShot(AudioClip clip, Vector2 volume)
	{
		if (clip == null)
			return;
		if (m_audio == null)
		{
			m_audio = GetComponent<AudioSource>();
			if (m_audio == null)
				m_audio = gameObject.AddComponent<AudioSource>();
		}
		m_audio.PlayOneShot(clip, (volume.x + volume.y) * 0.5f);
	}

	//! let the items generate their sprites and rebuild the screen mesh now
	public void UpdateMesh()
	{
		if (m_generator == null)
			m_generator = new AE.MeshGenerator();
		if (m_mesh == null)
		{
			var filter = GetComponent<MeshFilter>();
			if (filter == null)
				filter = gameObject.AddComponent<MeshFilter>();
			m_mesh = new Mesh();
			filter.sharedMesh = m_mesh;
		}
		if (m_renderer == null)
		{
			m_renderer = GetComponent<MeshRenderer>();
			if (m_renderer == null)
				m_renderer = gameObject.AddComponent<MeshRenderer>();
		}

		// Sorted by priority; items of equal priority keep the order they were added in.
		m_drawList.Clear();
		for (int i = 0; i < m_items.Count; ++i)
		{
			var item = m_items[i];
			if (item != null && item.enabled && item.gameObject.activeInHierarchy)
				m_drawList.Add(item);
		}
		for (int i = 1; i < m_drawList.Count; ++i)
		{
			var item = m_drawList[i];
			int j = i - 1;
			while (j >= 0 && m_drawList[j].priority > item.priority)
			{
				m_drawList[j + 1] = m_drawList[j];
				--j;
			}
			m_drawList[j + 1] = item;
		}

		m_generator.Clear();
		for (int i = 0; i < m_drawList.Count; ++i)
		{
			// An item may destroy itself from an event raised while it generates.
			if (m_drawList[i] != null)
				m_drawList[i].Generate(m_generator);
		}
		m_drawList.Clear();
		m_generator.Generate(m_renderer, m_mesh);
	}

	protected void Awake()
	{
		placeScreen();
	}

	// The screen plane sits cameraZoom in front of the camera that holds it, its centre on the camera's axis.
	void placeScreen()
	{
		if (this == null)
			return;
		transform.localPosition = new Vector3(-m_screenSize.x * 0.5f, m_screenSize.y * 0.5f, m_cameraZoom);
	}

	protected void LateUpdate()
	{
		UpdateMesh();
	}

	protected void OnDestroy()
	{
		if (m_generator != null)
		{
			m_generator.Dispose();
			m_generator = null;
		}
		if (m_mesh != null)
		{
			Destroy(m_mesh);
			m_mesh = null;
		}
	}
}
