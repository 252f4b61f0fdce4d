// Stand-in for the engine's mouse messages (engine absent): each frame the colliders under the mouse, through the
// main camera, get OnMouseOver, and a collider the mouse has left gets OnMouseExit.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class MouseOver
    {
        private static bool s_Hooked;
        private static List<Collider2D> s_Over = new List<Collider2D>();

        internal static void EnsureHooked()
        {
            if (s_Hooked)
            {
                return;
            }
            s_Hooked = true;
            Engine.PhysicsStep += Step;
            Engine.Resetting += () => s_Over = new List<Collider2D>();
        }

        /// <summary>
        /// Unlike Unity, this stub never sends OnMouseEnter, and every live collider containing the
        /// point gets OnMouseOver, where Unity gives it only to the front-most collider.
        /// </summary>
        private static void Step()
        {
            List<Collider2D> over = new List<Collider2D>();
            Camera camera = Camera.main;
            if (camera != null)
            {
                Vector2 point = camera.ScreenToWorldPoint(Input.mousePosition);
                foreach (Collider2D collider in PhysicsWorld2D.LiveColliders())
                {
                    if (collider.WorldShape().Contains(point))
                    {
                        over.Add(collider);
                    }
                }
            }
            foreach (Collider2D collider in s_Over)
            {
                if (!over.Contains(collider) && collider != null)
                {
                    Engine.Send(collider.gameObject, "OnMouseExit", null);
                }
            }
            s_Over = over;
            foreach (Collider2D collider in over)
            {
                Engine.Send(collider.gameObject, "OnMouseOver", null);
            }
        }
    }
}
