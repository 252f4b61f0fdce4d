using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Sits on the main camera and gives the world its tilted look: height (z) is drawn folded
    /// into the screen's y by √2/2. Meshes built by WishRenderer squash their angled vertices by
    /// the same factor only while this component is enabled. Its own work is the camera's
    /// projection, which is drawing alone.
    /// </summary>
    public class CustomProjection : MonoBehaviour
    {
    }
}
