// Stand-in for UnityEngine's Camera (engine absent): an orthographic view over the fixed-size Screen, with its point conversions computed for real.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float orthographicSizeValue = 5f;

        // The first active and enabled camera tagged "MainCamera", as the engine finds it; null when none.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.Objects<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // Half the height of the view in world units.
        public float orthographicSize
        {
            get { return orthographicSizeValue; }
            set { orthographicSizeValue = value; }
        }

        // Screen point in pixels (z: distance in front of the camera) to world space. The view spans
        // 2 * orthographicSize units in height and that times Screen.width / Screen.height in width,
        // centred on the camera and turned with its rotation.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographicSizeValue;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 local = new Vector3(
                (position.x / Screen.width * 2f - 1f) * halfWidth,
                (position.y / Screen.height * 2f - 1f) * halfHeight,
                position.z);
            return transform.position + transform.rotation * local;
        }

        // A ray from the screen point straight into the scene along the camera's forward axis.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }

        // The inverse of ScreenToWorldPoint: pixels, with z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float halfHeight = orthographicSizeValue;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(
                (local.x / halfWidth + 1f) * 0.5f * Screen.width,
                (local.y / halfHeight + 1f) * 0.5f * Screen.height,
                local.z);
        }

        // Pixels to the 0..1 range over the screen; z is kept.
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }
    }
}
