using UnityEngine;

namespace GraphicsInterface
{
    /// <summary>
    /// Keeps rotation, in Euler angles, in step with the screen's orientation, so sprites can be turned
    /// to it: portrait 0, portrait upside down 180, the landscapes 90 and -90 about z.
    /// </summary>
    public class ScreenOrientationHandler : MonoBehaviour
    {
        public static Vector3 rotation;

        private void Awake()
        {
            UpdateRotation();
        }

        private void Update()
        {
            UpdateRotation();
        }

        private static void UpdateRotation()
        {
            switch (Screen.orientation)
            {
                case ScreenOrientation.PortraitUpsideDown:
                    rotation = new Vector3(0, 0, 180);
                    break;
                case ScreenOrientation.LandscapeLeft:
                    rotation = new Vector3(0, 0, 90);
                    break;
                case ScreenOrientation.LandscapeRight:
                    rotation = new Vector3(0, 0, -90);
                    break;
                default:
                    rotation = new Vector3(0, 0, 0);
                    break;
            }
        }
    }
}
