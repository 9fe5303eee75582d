// Stand-in for Unity's Camera (engine not available here).
namespace UnityEngine
{
    // Nothing is drawn. Screen and world points map through a plain orthographic view: the screen
    // (or target texture) spans 10 world units in height (Unity's default size 5) around the camera's
    // position, turned by its rotation; screen z is the distance along the camera's forward axis.
    public class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;

        // What the screen shows after the last Render() without a target texture.
        internal static Color s_ScreenContent = Color.black;

        private const float OrthographicSize = 5f;   // Unity's default

        public Camera()
        {
            backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
            cullingMask = -1;
        }

        // The first enabled camera tagged "MainCamera"; when none is tagged, the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera[] cameras = Object.FindObjectsOfType<Camera>();
                Camera fallback = null;
                foreach (Camera cam in cameras)
                {
                    if (cam == null || !cam.enabled)
                    {
                        continue;
                    }
                    if (cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                    if (fallback == null)
                    {
                        fallback = cam;
                    }
                }
                return fallback;
            }
        }

        public Color backgroundColor { get; set; }
        public int cullingMask { get; set; }
        public RenderTexture targetTexture { get; set; }

        // Takes the other camera's settings, its place and its layer.
        public void CopyFrom(Camera other)
        {
            backgroundColor = other.backgroundColor;
            cullingMask = other.cullingMask;
            targetTexture = other.targetTexture;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }

        // Leaves the background colour as the content of the target texture, or of the screen.
        public void Render()
        {
            if (targetTexture != null)
            {
                targetTexture.m_Content = backgroundColor;
            }
            else
            {
                s_ScreenContent = backgroundColor;
            }
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / PixelWidth(), position.y / PixelHeight(), position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfH = OrthographicSize;
            float halfW = halfH * PixelWidth() / PixelHeight();
            Vector3 local = new Vector3(
                (position.x / PixelWidth() - 0.5f) * 2f * halfW,
                (position.y / PixelHeight() - 0.5f) * 2f * halfH,
                position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float halfH = OrthographicSize;
            float halfW = halfH * PixelWidth() / PixelHeight();
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (local.x / (2f * halfW) + 0.5f) * PixelWidth(),
                (local.y / (2f * halfH) + 0.5f) * PixelHeight(),
                local.z);
        }

        // Starts on the near plane and runs along the camera's forward axis.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(pos.x, pos.y, NearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }

        private float PixelWidth()
        {
            int w = targetTexture != null ? targetTexture.width : Screen.width;
            return w > 0 ? w : 1f;
        }

        private float PixelHeight()
        {
            int h = targetTexture != null ? targetTexture.height : Screen.height;
            return h > 0 ? h : 1f;
        }
    }
}
