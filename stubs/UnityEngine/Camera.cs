// Stand-in for UnityEngine.Camera (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    // An orthographic camera looking along its forward axis.
    public class Camera : Behaviour
    {
        // Half the view height in world units.
        public float orthographicSize { get; set; } = 5f;

        // The first enabled Camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                GameObject[] objects = GameObject.FindGameObjectsWithTag("MainCamera");
                for (int i = 0; i < objects.Length; i++)
                {
                    Camera camera = objects[i].GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // x, y in 0..1 across the view (0,0 bottom left); z = distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Quaternion r = transform.rotation;
            Quaternion inverse = new Quaternion(-r.x, -r.y, -r.z, r.w);
            Vector3 local = inverse * (position - transform.position);
            float halfHeight = orthographicSize;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3(local.x / (2f * halfWidth) + 0.5f, local.y / (2f * halfHeight) + 0.5f, local.z);
        }
    }
}
