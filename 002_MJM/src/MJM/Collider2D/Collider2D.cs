using UnityEngine;

namespace MJM.Collider2D
{
	public enum Type 
	{ 
		Rect, 
		Circle 
	}

	/// <summary>
	/// Coordinates have their origin at the bottom left, not the top left as in GUI space.
	/// </summary>
	public interface ICollider2D
	{
		/// <summary>
		/// 当たり判定
		/// </summary>
		/// <param name="point">点 (左下 0,0)</param>
		bool Contains ( Vector2 point );

		/// <summary>
		/// 当たり判定の形
		/// </summary>
		Type ColliderType { get; }
		
		/// <summary>
		/// 当たり判定の領域
		/// </summary>
		Rect ColliderRect { get; set; }

		/// <summary>
		/// 当たり判定の領域を拡張する
		/// </summary>
		void Expand ( RectOffset offset );
	}

	/// <summary>
	/// Draws the collider shape for debugging in the given color.
	/// </summary>
	public interface IGizmoDrawable
	{
		void DrawGizmo ( Gizmo2D.Gizmo2DRender render, Color color );
	}
}
