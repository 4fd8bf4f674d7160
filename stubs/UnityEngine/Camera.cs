// Stand-in for the Unity engine: Camera (orthographic 2D projection) and Screen.
namespace UnityEngine
{
    public sealed class Screen
    {
        // A landscape tablet screen; the host may change it.
        internal static int s_width = 1024;
        internal static int s_height = 768;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
    }

    // The projection always works as an orthographic camera looking down +z, without rotation:
    // the view is orthographicSize world units from the centre to the top edge.
    public sealed class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float depth;

        // The first enabled camera on an active scene object.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.LiveObjects)
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Camera c in go.GetComponents<Camera>())
                    {
                        if (c.enabled) return c;
                    }
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize;
            float halfW = orthographicSize * aspect;
            float sx = ((position.x - c.x) / halfW + 1f) * 0.5f * Screen.width;
            float sy = ((position.y - c.y) / halfH + 1f) * 0.5f * Screen.height;
            return new Vector3(sx, sy, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float halfH = orthographicSize;
            float halfW = orthographicSize * aspect;
            float wx = c.x + (position.x / Screen.width * 2f - 1f) * halfW;
            float wy = c.y + (position.y / Screen.height * 2f - 1f) * halfH;
            return new Vector3(wx, wy, c.z + position.z);
        }
    }
}
