/*
 * Provides two 2D hit-test shapes, both stored as an axis-aligned Rect: a rectangle, and an
 * ellipse inscribed in its rect. The constructors that take a Rect turn a negative width or height
 * into a positive size, but the setters do not. Both shapes can grow by a RectOffset and pass
 * their rect to Gizmo2DRender for drawing.
 */
namespace MJM.Collider2D
{
using UnityEngine;

public class RectCollider : ICollider2D, IGizmoDrawable
{
	private Rect rect;

	public RectCollider(Rect rect)
	{
		this.rect = rect;
		// A negative size is flipped while keeping the same area; Rect(10,0,-4,5) becomes x = 6,
		// width = 4.
		if (this.rect.width < 0)
		{
			this.rect.x += this.rect.width;
			this.rect.width = -this.rect.width;
		}
		if (this.rect.height < 0)
		{
			this.rect.y += this.rect.height;
			this.rect.height = -this.rect.height;
		}
	}

	public Type ColliderType
	{
		get { return Type.Rect; }
	}

	public bool Contains(Vector2 point)
	{
		return rect.Contains(point);
	}

	public Rect ColliderRect
	{
		get { return rect; }
		// Replaces the rect as given, without the constructor's sign normalization.
		set { rect = value; }
	}
	/// <summary>
	/// Grows outward on each side; rect (10,10,20,20) with left 2, right 3, top 1 and bottom 0
	/// becomes (8,9,25,21).
	/// </summary>
	public void Expand(RectOffset offset)
	{
		rect.x -= offset.left;
		rect.y -= offset.top;
		rect.width += offset.left + offset.right;
		rect.height += offset.top + offset.bottom;
	}

	public void DrawGizmo(Gizmo2D.Gizmo2DRender render, Color color)
	{
		render.DrawRect(rect, color);
	}
}

public class CircleCollider : ICollider2D, IGizmoDrawable
{
	private Rect rect;

	public CircleCollider(Vector2 center, float diameter)
	{
		var radius = diameter * 0.5f;
		rect = new Rect(){
			x = center.x - radius,
			y = center.y - radius,
			width = diameter,
			height = diameter
		};
	}

	public CircleCollider(Rect rect)
	{
		this.rect = rect;
		if (this.rect.width < 0)
		{
			this.rect.x += this.rect.width;
			this.rect.width = -this.rect.width;
		}
		if (this.rect.height < 0)
		{
			this.rect.y += this.rect.height;
			this.rect.height = -this.rect.height;
		}
	}

	public Type ColliderType
	{
		get { return Type.Circle; }
	}

	/// <summary>
	/// Divides the x distance by width/height, which turns the ellipse into a circle of radius
	/// height/2. For rect (0,0,40,20), c = 2 and the center is (20,10); point (35,10) gives abs_x =
	/// 7.5, which is less than 10, so the point is inside. Boundary points are outside because the
	/// comparison is strict.
	/// </summary>
	public bool Contains(Vector2 point)
	{
		var c = rect.width / rect.height;
		var center = new Vector2(rect.width * 0.5f, rect.height * 0.5f);
		var radius = center.y;
		var colliderCenter = new Vector2(rect.x, rect.y) + center;

		var abs_x = Mathf.Abs((point.x - colliderCenter.x) / c);
		var abs_y = Mathf.Abs(point.y - colliderCenter.y);

		Vector2 a = new Vector2(abs_x, abs_y);

		if (a.magnitude < radius)
		{
			return true;
		}
		return false;
	}

	public Rect ColliderRect
	{
		// Only the position is taken from the assigned rect; width and height stay as they were,
		// so the circle's size cannot be changed this way.
		set
		{
			rect.x = value.x;
			rect.y = value.y;
		}
		get { return rect; }
	}
	public void Expand(RectOffset offset)
	{
		rect.x -= offset.left;
		rect.y -= offset.top;
		rect.width += offset.left + offset.right;
		rect.height += offset.top + offset.bottom;
	}

	/// <summary>
	/// This setter and SetCenter both place the rect's center on the point and keep the current
	/// size.
	/// </summary>
	public Vector2 ColliderCenter
	{
		set
		{
			rect.x = value.x - rect.width * 0.5f;
			rect.y = value.y - rect.height * 0.5f;
		}
	}

	public void SetCenter(Vector2 position)
	{
		rect.x = position.x - rect.width / 2;
		rect.y = position.y - rect.height / 2;
	}

	public void DrawGizmo(Gizmo2D.Gizmo2DRender render, Color color)
	{
		render.DrawCircleRect(rect, color);
	}
}

}
