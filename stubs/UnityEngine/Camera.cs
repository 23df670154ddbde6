// Stand-in for the Unity engine: Camera, with its projections and screen/viewport/world conversions computed for real; it renders nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float? aspectSet;
        Matrix4x4? projectionSet, worldToCameraSet;

        public static Camera main { get { return Live().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); } }
        public static Camera current { get; internal set; }
        public static Camera[] allCameras { get { return Live().ToArray(); } }
        static System.Collections.Generic.IEnumerable<Camera> Live() { return Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.depth); }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool allowHDR { get; set; }
        public bool allowMSAA { get; set; } = true;

        float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect
        {
            get { var r = rect; float tw = TargetWidth, th = TargetHeight; return Rect.MinMaxRect(Mathf.Clamp01(r.xMin) * tw, Mathf.Clamp01(r.yMin) * th, Mathf.Clamp01(r.xMax) * tw, Mathf.Clamp01(r.yMax) * th); }
            set { float tw = TargetWidth, th = TargetHeight; rect = new Rect(value.x / tw, value.y / th, value.width / tw, value.height / th); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect { get { if (aspectSet.HasValue) return aspectSet.Value; var p = pixelRect; return p.height == 0 ? 1f : p.width / p.height; } set { aspectSet = value; } }

        public Matrix4x4 projectionMatrix
        {
            get { return projectionSet ?? (orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane) : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane)); }
            set { projectionSet = value; }
        }
        // The engine's view space looks down -z: the camera's placement without scale, inverted, with z flipped.
        public Matrix4x4 worldToCameraMatrix
        {
            get { return worldToCameraSet ?? Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
            set { worldToCameraSet = value; }
        }
        Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var view = worldToCameraMatrix.MultiplyPoint3x4(position);
            var clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            var pr = pixelRect;
            if (clip.w == 0f) return new Vector3(pr.x, pr.y, -view.z);
            return new Vector3(pr.x + (clip.x / clip.w + 1f) * 0.5f * pr.width, pr.y + (clip.y / clip.w + 1f) * 0.5f * pr.height, -view.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
        public Vector3 ScreenToViewportPoint(Vector3 position) { var pr = pixelRect; return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z); }
        public Vector3 ViewportToScreenPoint(Vector3 position) { var pr = pixelRect; return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z); }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
        // position.z is the distance in front of the camera; the point on the near plane is found through the inverse projection.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var pr = pixelRect;
            float nx = pr.width == 0 ? 0 : (position.x - pr.x) / pr.width * 2f - 1f, ny = pr.height == 0 ? 0 : (position.y - pr.y) / pr.height * 2f - 1f;
            var nearView = projectionMatrix.inverse.MultiplyPoint(new Vector3(nx, ny, -1f));
            Vector3 view = orthographic || nearView.z == 0f ? new Vector3(nearView.x, nearView.y, -position.z) : nearView * (position.z / -nearView.z);
            return cameraToWorldMatrix.MultiplyPoint3x4(view);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            var a = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var b = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(a, b - a);
        }

        /// <summary>
        /// The body is empty in this stub, so nothing is drawn and targetTexture stays unchanged,
        /// unlike Unity, which renders the camera's view at once.
        /// </summary>
        public void Render() { }
    }
}
