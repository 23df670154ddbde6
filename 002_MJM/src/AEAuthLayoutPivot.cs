/*
 * Places its transform inside the rectangle of the Container on its parent transform, at a pivot
 * point after margins. It publishes its own rectangle so child containers can lay out against it
 * in turn. Awake and Reset cache the parent and lay out once, and Update repeats the layout every
 * frame. The optional stretch scales the transform so that content of contentWidth by
 * contentHeight fills the rectangle.
 */
using UnityEngine;
using AEU = DraveBex;

// 左上原点グローバル座標系に配置します（３Ｄレンダリング、３Ｄレイアウトの設定は行いません）

[AddComponentMenu("AEAuth/AEAuth LayoutPivot")]
public class AEAuthLayoutPivot : AEU.Container
{
	[SerializeField] RectOffset m_margin;
	[SerializeField] AEU.LayoutPivot m_pivot;
	[SerializeField] AEU.StretchType m_stretchType;
	[SerializeField] int m_contentWidth;
	[SerializeField] int m_contentHeight;

	Transform m_transform;
	/// <summary>
	/// Cached only by _init, so a later change of parent is seen only after Awake or Reset runs
	/// again.
	/// </summary>
	AEU.Container m_parent;
	Rect m_rectangle;

	public AEAuthLayoutPivot()
	{
		__reset_internal();
	}

	//------ Public Methods & Properties ------

	public override AEU.Container parentContainer	{ get{ return m_parent; } }
	/// <summary>
	/// Stays at its default all-zero value while there is no parent container, because _update does
	/// nothing then.
	/// </summary>
	public override Rect rectangle	{ get{ return m_rectangle; } }
	public AEU.LayoutPivot pivot	{ get{ return m_pivot; } set{ m_pivot = value; } }
	public RectOffset margin	{ get{ return m_margin; } set{ m_margin = value; } }
	public AEU.StretchType stretchType	{ get{ return m_stretchType; } set{ m_stretchType = value; } }
	/// <summary>
	/// The setters clamp to at least 1, keeping the stretch divisions in _update off zero when
	/// sizes are set through these properties.
	/// </summary>
	public int contentWidth		{ get{ return m_contentWidth; } set{ m_contentWidth = value > 1 ? value : 1; } }
	public int contentHeight	{ get{ return m_contentHeight; } set{ m_contentHeight = value > 1 ? value : 1; } }

	private void _init()
	{
		m_transform = this.transform;
		Transform p = m_transform.parent;
		m_parent = p ? p.GetComponent<AEU.Container>() : null;
	}
	
	private void _update()
	{
		if( m_parent != null )
		{
			Rect r = m_parent.rectangle;
			// Margins shrink the usable area, and a negative result is clamped to 0.
			float w = r.width - (m_margin.left + m_margin.right);
			float h = r.height - (m_margin.top + m_margin.bottom);
			if( w < 0f ) w = 0f;
			if( h < 0f ) h = 0f;

			Vector3 pos = m_transform.localPosition;
			switch( m_pivot )
			{
				default:
				case AEU.LayoutPivot.TopLeft:
					pos.x = 0f;
					pos.y = 0f;
					break;
				case AEU.LayoutPivot.TopCenter:
					pos.x = w * 0.5f;
					pos.y = 0f;
					break;
				case AEU.LayoutPivot.TopRight:
					pos.x = w;
					pos.y = 0f;
					break;
				case AEU.LayoutPivot.MiddleLeft:
					pos.x = 0f;
					pos.y = h * 0.5f;
					break;
				case AEU.LayoutPivot.MiddleCenter:
					pos.x = w * 0.5f;
					pos.y = h * 0.5f;
					break;
				case AEU.LayoutPivot.MiddleRight:
					pos.x = w;
					pos.y = h * 0.5f;
					break;
				case AEU.LayoutPivot.BottomLeft:
					pos.x = 0f;
					pos.y = h;
					break;
				case AEU.LayoutPivot.BottomCenter:
					pos.x = w * 0.5f;
					pos.y = h;
					break;
				case AEU.LayoutPivot.BottomRight:
					pos.x = w;
					pos.y = h;
					break;
			}

			// The rectangle is expressed relative to the pivot. For example, a parent rect of (0,
			// 0, 200, 100) with margins of 10 and MiddleCenter gives w = 180, h = 80, pivot (90,
			// 40), and a rectangle of (-90, -40, 180, 80).
			m_rectangle = new Rect( -pos.x, -pos.y, w, h );

			pos.x = r.x + m_margin.left + pos.x;
			// Layout y grows downward while Unity's grows upward, hence the negation; in the
			// example above the local position becomes (100, -50).
			pos.y = -r.y - m_margin.top - pos.y;
			m_transform.localPosition = pos;

			Vector3 scl = m_transform.localScale;
			// With StretchType.None no case matches and the scale is left as it was. Z takes the
			// average of x and y so that depth scales along with them.
			switch( m_stretchType )
			{
				case AEU.StretchType.Both:
					scl.x = m_rectangle.width / m_contentWidth;
					scl.y = m_rectangle.height / m_contentHeight;
					scl.z = (scl.x + scl.y) * 0.5f;
					break;
				case AEU.StretchType.Horiz:
					scl.x = m_rectangle.width / m_contentWidth;
					scl.z = (scl.x + scl.y) * 0.5f;
					break;
				case AEU.StretchType.Vert:
					scl.y = m_rectangle.height / m_contentHeight;
					scl.z = (scl.x + scl.y) * 0.5f;
					break;
				// The aspect-keeping modes scale all three axes by one ratio; for example, a width
				// of 180 with contentWidth 90 gives a uniform scale of 2.
				case AEU.StretchType.HorizAspect:
					scl.z = scl.y = scl.x = m_rectangle.width / m_contentWidth;
					break;
				case AEU.StretchType.VertAspect:
					scl.z = scl.y = scl.x = m_rectangle.height / m_contentHeight;
					break;
			}
			m_transform.localScale = scl;
		}
	}

	private void __reset_internal()
	{
		m_pivot = AEU.LayoutPivot.TopLeft;
		m_stretchType = AEU.StretchType.None;
		m_contentWidth = 512;
		m_contentHeight = 288;
	}

	/// <summary>
	/// Editor reset: besides the defaults, it takes the content size from an attached player's
	/// composition when there is one, then lays out immediately.
	/// </summary>
	public override void Reset()
	{
		__reset_internal();

		m_margin = new RectOffset(0, 0, 0, 0);

		// アタッチされているコンポーネントからコンテンツサイズの初期値を設定します。
		AEU.PlayerBase p = this.GetComponent<AEU.PlayerBase>();
		if( p )
		{
			AE.IComposition c = p.composition;
			if( c != null )
			{
				m_contentWidth = (int)c.width;
				m_contentHeight = (int)c.height;
			}
		}
		
		_init();
		_update();
	}

	protected void Awake()
	{
		_init();
		_update();
	}

	/// <summary>
	/// Layout runs every frame, so changes to the parent rectangle or margins take effect at once.
	/// </summary>
	protected void Update()
	{
		_update();
	}
}
