/*
 * Extension that draws a touch area's collider through the HUD's renderer when the collider
 * implements IGizmoDrawable, and skips any other collider.
 */
using UnityEngine;
using MJM.Collider2D;

namespace TouchWrapper
{
	public static class TouchAreaDrawGizmo
	{
		public static void DrawGizmo(this TouchArea self, Gizmo2DHud hud, Color color)
		{
			if (self.Collider is IGizmoDrawable)
				((IGizmoDrawable)self.Collider).DrawGizmo(hud.HudRender, color);
		}
	}
}
