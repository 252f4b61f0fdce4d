using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Draws the fishing line as a hanging curve between the rod tip and the bobber. midOffset is
    /// how far the middle of the line sags below the straight line (negative is down); the rod
    /// tweens it from -0.1 to -0.8 as the cast lands. Producing the curve is drawing alone.
    /// </summary>
    public class CatenaryLineRenderer : MonoBehaviour
    {
        public float midOffset;
    }
}
