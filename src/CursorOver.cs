/*
 * Logs a message every frame in which Unity reports the mouse over this object's collider.
 */
using UnityEngine;

namespace Wish
{
    public class CursorOver : MonoBehaviour 
    {
        protected virtual void OnMouseOver() 
        {
            Debug.Log("Mouse over");
        }
    }
}
