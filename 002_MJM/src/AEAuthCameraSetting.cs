/*
 * Each frame, works out how many pixels the attached camera covers (from its render texture, or
 * else the game view) and then, per flag, copies that size to the linked screen manager and sets
 * the camera's clip planes, orthographic size or field of view from the manager's scale and
 * settings. Nothing happens if the GameObject has no Camera, and only the viewport measurement
 * runs when no manager is linked.
 */
using UnityEngine;
using AEU = DraveBex;

[AddComponentMenu("AEAuth/AEAuth CameraSetting")]
public class AEAuthCameraSetting : MonoBehaviour
{
	public AEAuthScreenManager manager;
	public Vector2 screenPixels;
	public Vector2 viewportPixels;
	public bool syncViewSize;
	public bool syncClipPlane;
	public bool syncOrthoSize;
	public bool syncFieldOfView;

	public AEAuthCameraSetting()
	{
		// Unity fills serialized public fields after construction, so these defaults only hold for
		// a freshly added component or after Reset.
		__reset_internal();
		manager = null;
	}

	void __reset_internal()
	{
		screenPixels = Vector2.zero;
		viewportPixels = Vector2.zero;
		syncViewSize = false;
		syncClipPlane = true;
		syncOrthoSize = false;
		syncFieldOfView = true;
	}

	public void Reset()
	{
		__reset_internal();
	}

	protected void Update()
	{
		var camera = GetComponent<Camera>();
		if (camera)
		{
			var rt = camera.targetTexture;
			var rc = camera.rect;

			// screen pixels
			if (rt)
			{
				// A render texture target takes priority; its pixel size is used as the screen
				// size.
				screenPixels.x = rt.width;
				screenPixels.y = rt.height;
			}
			else
			{
				screenPixels = AEU.Util.GetGameViewSize();
			}

			// viewport pixels
			float min = Mathf.Max(0, Mathf.Min(rc.xMin, 1.0f));
			// The viewport rect is clamped to 0..1 and max is kept at least min, so the width
			// never goes negative: with xMin -0.2, xMax 0.5 and a 1920-pixel screen, min 0 and max
			// 0.5 give 960 pixels.
			float max = Mathf.Max(min, Mathf.Min(rc.xMax, 1.0f));
			viewportPixels.x = screenPixels.x * (max - min);
			min = Mathf.Max(0, Mathf.Min(rc.yMin, 1.0f));
			max = Mathf.Max(min, Mathf.Min(rc.yMax, 1.0f));
			viewportPixels.y = screenPixels.y * (max - min);

			if (manager)
			{
				// World scale of the manager converts its local units to camera units.
				var scl = manager.transform.lossyScale;

				// sync view size
				if (syncViewSize)
				{
					manager.screenSize = viewportPixels;
				}

				// sync clip plane
				if (syncClipPlane)
				{
					camera.nearClipPlane = scl.z * 1.0f;
					// Both planes scale with the manager's z scale; with scale z 1 and cameraZoom
					// 500, near is 1 and far is 1500.
					camera.farClipPlane = scl.z * manager.cameraZoom * 3;
				}

				// sync ortho size
				if (syncOrthoSize && camera.orthographic)
				{
					// Half the manager's screen height, in world units, fills the orthographic
					// view vertically.
					camera.orthographicSize = scl.y * manager.screenSize.y * 0.5f;
				}

				// sync fov
				if (syncFieldOfView && !camera.orthographic)
				{
					camera.fieldOfView = manager.verticalFieldOfView;
				}
			}
		}
	}
}
