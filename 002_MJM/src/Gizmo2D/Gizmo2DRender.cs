/*
 * Queues 2D shapes as small objects and draws them all in one immediate-mode GL triangle batch in
 * screen-pixel coordinates. DrawRect, DrawCircle and DrawCircleRect only append to the queue;
 * Render creates the material on first use and draws every queued shape. Render does not empty the
 * queue, so shapes are drawn again on each Render until Clear is called. DeleteMaterial destroys
 * the material, and the next Render creates a new one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gizmo2D
{
public class Gizmo2DRender
{
	Material material;

	interface IGizmo2D
	{
		void Draw();
	}

	/// <summary>
	/// Shapes stay here across Render calls and are drawn in insertion order until Clear removes
	/// them.
	/// </summary>
	List<IGizmo2D> gizmos = new List<IGizmo2D>();

	class GizmoRect : IGizmo2D
	{
		private Rect rect;
		private Color color;
		private Vector2 position;

		public GizmoRect(Vector2 position, Rect rect, Color color)
		{
			this.position = position;
			this.rect = rect;
			this.color = color;
		}

		public GizmoRect(Rect rect, Color color) : this(Vector2.zero, rect, color) {}

		/// <summary>
		/// Emits two triangles, p1-p2-p3 and p3-p4-p1, with the rect offset by position; for
		/// example position (10,0) and rect (0,0,5,5) give corners (10,0), (15,0), (15,5) and
		/// (10,5).
		/// </summary>
		public void Draw()
		{
			GL.Color(color);

			var p = new Vector3(position.x, position.y, 0);

			var p1 = new Vector3(rect.x, rect.y, 0) + p;
			var p2 = new Vector3(rect.x + rect.width, rect.y, 0) + p;
			var p3 = new Vector3(rect.x + rect.width, rect.y + rect.height, 0) + p;
			var p4 = new Vector3(rect.x, rect.y + rect.height, 0) + p;

			GL.Vertex(p1);
			GL.Vertex(p2);
			GL.Vertex(p3);
			GL.Vertex(p3);
			GL.Vertex(p4);
			GL.Vertex(p1);
		}
	}

	class GizmoCircle : IGizmo2D
	{
		private Color color;
		private Rect rect;

		private const int division = 12;
		/// <summary>
		/// Holds division + 1 points because the last one, at t = 1, repeats the first, so Draw can
		/// read index i + 1 for the closing segment without wrapping.
		/// </summary>
		private Vector2[] unitCirclePos = new Vector2[division + 1];

		public GizmoCircle(Rect rect, Color color)
		{
			this.rect = rect;
			this.color = color;

			for (int i = 0; i < unitCirclePos.Length; i++)
			{
				var t = (float)i / (float)division;
				unitCirclePos[i] = new Vector2
				{
					x = Mathf.Cos(Mathf.PI * 2 * t),
					y = Mathf.Sin(Mathf.PI * 2 * t)
				};
			}
		}

		/// <summary>
		/// Converts a center and diameter into a square bounding rect; center (50,50) with diameter
		/// 20 gives Rect(40,40,20,20).
		/// </summary>
		public GizmoCircle(Vector2 center, float diameter, Color color)
			: this(new Rect(center.x - diameter * 0.5f,
							center.y - diameter * 0.5f,
							diameter, diameter), color) {}

		/// <summary>
		/// Draws a fan of 12 triangles around the rect's center, with separate x and y radii, so a
		/// non-square rect produces an ellipse.
		/// </summary>
		public void Draw()
		{
			GL.Color(color);

			var c = new Vector3(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, 0);
			var radius = new Vector2(rect.width * 0.5f, rect.height * 0.5f);

			for (int i = 0; i < division; i++)
			{
				var v1 = c;
				var v2 = new Vector3(radius.x * unitCirclePos[i].x,
									 radius.y * unitCirclePos[i].y,
									 0) + c;
				var v3 = new Vector3(radius.x * unitCirclePos[i + 1].x,
									 radius.y * unitCirclePos[i + 1].y,
									 0) + c;

				GL.Vertex(v1);
				GL.Vertex(v2);
				GL.Vertex(v3);
			}
		}
	}

	public void DrawRect(Rect rect, Color color)
	{
		gizmos.Add(new GizmoRect(rect, color));
	}
	public void DrawRect(Vector2 position, Rect rect, Color color)
	{
		gizmos.Add(new GizmoRect(position, rect, color));
	}

	public void DrawCircle(Vector2 position, float diameter, Color color)
	{
		gizmos.Add(new GizmoCircle(position, diameter, color));
	}
	public void DrawCircleRect(Rect rect, Color color)
	{
		gizmos.Add(new GizmoCircle(rect, color));
	}

	/// <summary>
	/// The hide flags keep the runtime material and its shader out of the hierarchy and out of
	/// saved scenes.
	/// </summary>
	void createMaterial()
	{
		material = new Material(Shader.Find("Lines/Colored Blended"));
		material.hideFlags = HideFlags.HideAndDontSave;
		material.shader.hideFlags = HideFlags.HideAndDontSave;
	}

	/// <summary>
	/// LoadPixelMatrix makes the vertices screen pixels; each Draw emits only a color and whole
	/// triangles, so it must run between Begin(TRIANGLES) and End.
	/// </summary>
	void renderProcess()
	{

		GL.PushMatrix();
		GL.LoadPixelMatrix();

		material.SetPass(0);
		GL.Begin(GL.TRIANGLES);

		gizmos.ForEach(gizmo => {
			gizmo.Draw();
		});

		GL.End();
		GL.PopMatrix();

	}

	public void Clear()
	{
		gizmos.Clear();
	}

	public void Render()
	{
		if (material == null)
			createMaterial();
		renderProcess();
	}

	/// <summary>
	/// Hide flags are reset before Destroy, and the field is nulled so the next Render creates a
	/// fresh material.
	/// </summary>
	public void DeleteMaterial()
	{
		if (material != null)
		{
			material.hideFlags = HideFlags.None;
			material.shader.hideFlags = HideFlags.None;
			GameObject.Destroy(material);
			material = null;
		}
	}
}
}
