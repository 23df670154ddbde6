using UnityEngine;
using AEWidget.AETween;

namespace AEWidget
{
	/// <summary>
	/// Moves its GameObject between a shown and a hidden pose (position, scale and the alpha of
	/// the AE items below it) along a TweenType curve. Only the parts given by SetPosition,
	/// SetScale and SetAlpha are animated.
	/// </summary>
	public class AEEasingShow : MonoBehaviour
	{
		public TweenType tweenType = TweenType.QuadOut;
		public float tweenTime = 0.3f;

		VisibleState m_visibleState = VisibleState.Undefined;
		public VisibleState visibleState { get { return m_visibleState; } }

		bool m_usePosition, m_useScale, m_useAlpha;
		Vector3 m_showPosition, m_hidePosition;
		Vector3 m_showScale, m_hideScale;
		float m_showAlpha, m_hideAlpha;

		// 0 = hidden pose, 1 = shown pose
		float m_progress = 1f;
		float m_from = 1f;
		float m_to = 1f;
		float m_elapsed;
		bool m_running;
		float m_autoHideSec = -1f;

		public void SetPosition(Vector3 show, Vector3 hide)
		{
			m_usePosition = true;
			m_showPosition = show;
			m_hidePosition = hide;
			_apply();
		}

		public void SetScale(Vector3 show, Vector3 hide)
		{
			m_useScale = true;
			m_showScale = show;
			m_hideScale = hide;
			_apply();
		}

		public void SetAlpha(float show, float hide)
		{
			m_useAlpha = true;
			m_showAlpha = show;
			m_hideAlpha = hide;
			_apply();
		}

		public void Show()
		{
			m_autoHideSec = -1f;
			_start(1f, VisibleState.Show);
		}

		/// <summary>
		/// Shows, then hides again autoHideSec seconds after the show has finished.
		/// </summary>
		public void Show(float autoHideSec)
		{
			_start(1f, VisibleState.Show);
			m_autoHideSec = autoHideSec;
		}

		public void Hide()
		{
			m_autoHideSec = -1f;
			_start(0f, VisibleState.Hide);
		}

		/// <summary>
		/// Ends the running move at once.
		/// </summary>
		public void Skip()
		{
			m_elapsed = tweenTime;
			m_progress = m_to;
			m_running = false;
			_apply();
		}

		void _start(float to, VisibleState state)
		{
			m_visibleState = state;
			m_from = m_progress;
			m_to = to;
			m_elapsed = 0f;
			m_running = true;
		}

		void Update()
		{
			if (m_running)
			{
				m_elapsed += Time.deltaTime;
				var func = TweenFuncs.Get(tweenType);
				m_progress = func(m_elapsed, m_from, m_to - m_from, tweenTime);
				if (m_elapsed >= tweenTime)
				{
					m_progress = m_to;
					m_running = false;
				}
				_apply();
			}
			else if (m_autoHideSec >= 0f && m_visibleState == VisibleState.Show)
			{
				m_autoHideSec -= Time.deltaTime;
				if (m_autoHideSec < 0f)
					Hide();
			}
		}

		void _apply()
		{
			float p = m_progress;
			if (m_usePosition)
				transform.localPosition = Vector3.LerpUnclamped(m_hidePosition, m_showPosition, p);
			if (m_useScale)
				transform.localScale = Vector3.LerpUnclamped(m_hideScale, m_showScale, p);
			if (m_useAlpha)
			{
				float a = Mathf.LerpUnclamped(m_hideAlpha, m_showAlpha, p);
				foreach (var item in GetComponentsInChildren<DraveBex.SpriteBase>(true))
				{
					var c = item.color;
					c.a = a;
					item.color = c;
				}
			}
		}
	}
}
