// Stand-in for the engine (UnityEngine): Camera, orthographic or perspective projection between the screen and
// the world (it renders nothing). Plain replacement so the game's scripts run here.
using System;

namespace UnityEngine
{
    public enum TransparencySortMode { Default, Perspective, Orthographic }

    // Looks down its local +z; the screen is Screen.width x Screen.height pixels, origin at the bottom left.
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public TransparencySortMode transparencySortMode { get; set; }

        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public float pixelWidth { get { return Screen.width; } }
        public float pixelHeight { get { return Screen.height; } }

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.s_Components)
                {
                    Camera cam = c as Camera;
                    if (cam != null && cam.enabled && cam.CompareTag("MainCamera") && !cam.gameObject.IsAsset && cam.gameObject.activeInHierarchy) return cam;
                }
                return null;
            }
        }

        float HalfHeight { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }

        // Camera-space point (x right, y up, z forward) of a screen point at depth z.
        Vector3 ScreenToLocal(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            return orthographic
                ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, p.z)
                : new Vector3(nx * HalfHeight * aspect * p.z, ny * HalfHeight * p.z, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Vector3 near = ScreenToLocal(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? Vector3.forward : near;
            return new Ray(transform.position + r * near, r * dir);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ScreenToLocal(position);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx, ny;
            if (orthographic) { nx = l.x / (orthographicSize * aspect); ny = l.y / orthographicSize; }
            else { nx = l.x / (l.z * HalfHeight * aspect); ny = l.y / (l.z * HalfHeight); }
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, l.z);
        }
    }
}
