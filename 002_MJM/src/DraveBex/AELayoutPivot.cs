/*
 * Positions and optionally scales a container inside its parent container: the parent's rectangle
 * minus the margin gives the available area, the pivot picks a point in it, and the rectangle
 * exposed to children has its origin at that point. _init caches the transform and the parent
 * container and _update works from that cache, so Awake and Reset run them in that order while
 * Update reruns only _update. Without a parent Container nothing is laid out.
 */
using UnityEngine;
using System;
using AEU = DraveBex;

namespace DraveBex
{
	/// <summary>
	/// GameObject のレイアウトの親となる [AELayoutPivot]
	/// </summary>
	[AddComponentMenu("DraveBex/AELayoutPivot")]
	public class AELayoutPivot : AEU.Container
	{

		[UnityEngine.SerializeField]
		private UnityEngine.RectOffset m_margin;

		[UnityEngine.SerializeField]
		private AEU.LayoutPivot m_pivot;

		[UnityEngine.SerializeField]
		private AEU.StretchType m_stretchType;

		[UnityEngine.SerializeField]
		private int m_contentWidth;

		[UnityEngine.SerializeField]
		private int m_contentHeight;

		/// <summary>
		/// Filled by _init from the direct parent only and not looked up again in Update, so a new
		/// parent is picked up on the next Awake or Reset.
		/// </summary>
		private UnityEngine.Transform m_transform;
		private AEU.Container m_parent;
		private UnityEngine.Rect m_rectangle;

		/// <summary>
		/// 親の [Container] を返します 親が無い場合は nullが返ります。
		/// </summary>
		public override AEU.Container parentContainer { get { return m_parent; } }

		/// <summary>
		/// 自身の Rect を返します (読む専用)
		/// </summary>
		public override UnityEngine.Rect rectangle { get { return m_rectangle; } }

		/// <summary>
		/// レイアウトの起点
		/// </summary>
		public AEU.LayoutPivot pivot
		{
			get { return m_pivot; }
			set
			{
				m_pivot = value;
			}
		}

		/// <summary>
		/// マージン
		/// </summary>
		public UnityEngine.RectOffset margin
		{
			get
			{
				return m_margin;
			}
			set
			{
				m_margin = value;
			}
		}

		/// <summary>
		/// ストレッチのタイプ設定
		/// </summary>
		public AEU.StretchType stretchType
		{
			get { return m_stretchType; }
			set
			{
				m_stretchType = value;
			}
		}

		/// <summary>
		/// コンテンツ（1以上の）横幅
		/// </summary>
		public int contentWidth
		{
			get { return m_contentWidth; }
			set
			{
				// Values below 1 are stored as 1, keeping the stretch divisions in _update
				// positive when set through this property.
				m_contentWidth = ((value > 1) ? value : 1);
			}
		}

		/// <summary>
		/// コンテンツ（1以上の）高さ
		/// </summary>
		public int contentHeight
		{
			get { return m_contentHeight; }
			set
			{
				m_contentHeight = ((value > 1) ? value : 1);
			}
		}

		void _init()
		{
			m_transform = base.transform;
			UnityEngine.Transform parent = m_transform.parent;
			m_parent = parent ? parent.GetComponent<AEU.Container>() : null;
		}

		void _update()
		{
			if (m_parent != null)
			{
				UnityEngine.Rect parentRect = m_parent.rectangle;
				// A missing margin is replaced by zeros before use.
				if (m_margin == null) m_margin = new UnityEngine.RectOffset(0, 0, 0, 0);

				float px = parentRect.width - (m_margin.left + m_margin.right);
				float py = parentRect.height - (m_margin.top + m_margin.bottom);

				// Margins wider than the parent clamp the area to 0 instead of going negative.
				if (px < 0f) px = 0f;
				if (py < 0f) py = 0f;

				UnityEngine.Vector3 position = m_transform.localPosition;

				switch (m_pivot)
				{
					case AEU.LayoutPivot.TopLeft:
					default:
						position.x = 0;
						position.y = 0;
						break;
					case AEU.LayoutPivot.TopCenter:
						position.x = px * 0.5f;
						position.y = 0;
						break;
					case AEU.LayoutPivot.TopRight:
						position.x = px;
						position.y = 0;
						break;
					case AEU.LayoutPivot.MiddleLeft:
						position.x = 0;
						position.y = py * 0.5f;
						break;
					case AEU.LayoutPivot.MiddleCenter:
						position.x = px * 0.5f;
						position.y = py * 0.5f;
						break;
					case AEU.LayoutPivot.MiddleRight:
						position.x = px;
						position.y = py * 0.5f;
						break;
					case AEU.LayoutPivot.BottomLeft:
						position.x = 0;
						position.y = py;
						break;
					case AEU.LayoutPivot.BottomCenter:
						position.x = px * 0.5f;
						position.y = py;
						break;
					case AEU.LayoutPivot.BottomRight:
						position.x = px;
						position.y = py;
						break;
				}

				// ↑ で求めたオフセットを加算
				m_rectangle = new UnityEngine.Rect(-position.x, -position.y, px, py);
				// The rectangle starts at minus the pivot offset, so children measure from the
				// pivot point; y is negated as layout y grows downward. Example: parent (0, 0,
				// 1000, 500), margin 10 each side, MiddleCenter gives area 980 by 480, rectangle
				// (-490, -240, 980, 480), localPosition (500, -250).
				position.x = parentRect.x + m_margin.left + position.x;
				position.y = -(parentRect.y + m_margin.top + position.y);
				m_transform.localPosition = position;

				// スケール
				UnityEngine.Vector3 scale = m_transform.localScale;

				switch (m_stretchType)
				{
					default:
						// 何もしない
						break;
					case AEU.StretchType.Both:
						// Stretch divides the area by the content size, e.g. width 980 over
						// contentWidth 490 gives 2; z takes the mean of x and y, aspect types put
						// one ratio on all three axes, and None keeps the scale.
						scale.x = m_rectangle.width / m_contentWidth;
						scale.y = m_rectangle.height / m_contentHeight;
						scale.z = (scale.x + scale.y) * 0.5f;
						break;
					case AEU.StretchType.Horiz:
						scale.x = m_rectangle.width / m_contentWidth;
						scale.z = (scale.x + scale.y) * 0.5f;
						break;
					case AEU.StretchType.Vert:
						scale.y = m_rectangle.height / m_contentHeight;
						scale.z = (scale.x + scale.y) * 0.5f;
						break;
					case AEU.StretchType.HorizAspect:
						float ratio;
						scale.x = scale.y = scale.z = ratio = m_rectangle.width / m_contentWidth;
						break;
					case AEU.StretchType.VertAspect:
						scale.x = scale.y = scale.z = ratio = m_rectangle.height / m_contentHeight;
						break;
				}


				m_transform.localScale = scale;
			}

		}

		public override void Reset()
		{
			base.Reset();

			m_pivot = AEU.LayoutPivot.TopLeft;
			m_margin = new UnityEngine.RectOffset(0, 0, 0, 0);
			m_stretchType = AEU.StretchType.None;
			m_contentWidth = 512;
			m_contentHeight = 288;

			// プレイヤーが付いていたら、その設定を得てください。
			UnityEngine.GameObject t = base.gameObject;

			// A player on the same object replaces the 512 by 288 defaults with its composition's
			// width and height before the layout is computed.
			AEU.PlayerBase player = t.GetComponent<AEU.PlayerBase>();
			if ((bool)player)
			{
				AE.IComposition comp = player.composition;
				if (comp != null)
				{
					m_contentWidth = (int)comp.width;
					m_contentHeight = (int)comp.height;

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
		/// 再計算
		/// </summary>
		public void Update()
		{
			_update();
		}
	}
}
