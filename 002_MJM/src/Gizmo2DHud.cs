/*
 * Camera-bound component that exposes a Gizmo2DRender in HudRender, while its own draw methods and
 * Unity message handlers have empty bodies.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class Gizmo2DHud : MonoBehaviour
{
	public Gizmo2D.Gizmo2DRender HudRender = new Gizmo2D.Gizmo2DRender();

	public void DrawRect(Rect rect, Color color) {}
	public void DrawRect(Vector2 position, Rect rect, Color color) {}
	public void DrawCircle(Vector2 position, float diameter, Color color) {}

	void OnGUI()
	{
	}

	void OnPostRender()
	{
	}

	void OnApplicationQuit()
	{
	}
}
