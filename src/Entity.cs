/*
 * Base component that finds an object's visual part on Awake and caches its renderers for
 * subclasses. Editor menu helpers build a BoxCollider2D on the root from the auto-fitted size of a
 * temporary collider on the first child. Subclasses overriding Awake must call the base version so
 * the lookup runs.
 */
using UnityEngine;

namespace Wish
{
    public class Entity : MonoBehaviour
    {
        protected Transform graphics;
        protected SpriteRenderer _spriteRenderer;
        protected Renderer _renderer;

        public Transform Graphics => graphics;
        public virtual SpriteRenderer SpriteRenderer => _spriteRenderer;
        public virtual Renderer Renderer => _renderer;

        protected virtual void Awake()
        {
            GetGraphics();
        }

        /// <summary>
        /// Search order is a child named Graphics, then a Renderer on this object, then the first
        /// Renderer in children; an already set graphics transform skips the search. Once found,
        /// both renderer fields are re-read from that transform, so _spriteRenderer stays null when
        /// it has no SpriteRenderer.
        /// </summary>
        private void GetGraphics()
        {
            if (graphics)
            {
                return;
            }

            graphics = transform.Find("Graphics");

            if (!graphics)
            {
                _renderer = GetComponent<Renderer>();
                if(_renderer)
                {
                    graphics = transform;
                }
            }

            if (!graphics)
            {
                _renderer = GetComponentInChildren<Renderer>();
                if(_renderer)
                {
                    graphics = _renderer.transform;
                }
            }

            if (graphics)
            {
                _spriteRenderer = graphics.GetComponent<SpriteRenderer>();
                _renderer = graphics.GetComponent<Renderer>();
            }
        }

        /// <summary>
        /// Adds a temporary collider to the first child only to read its fitted size and offset,
        /// copies them at 75% size onto a trigger on this object, then destroys the temporary one;
        /// with no children GetChild throws.
        /// </summary>
        [ContextMenu("Setup Collider")]
        protected virtual void SetupCollider()
        {
            BoxCollider2D col = transform.GetChild(0).gameObject.AddComponent<BoxCollider2D>();

            BoxCollider2D current = gameObject.AddComponent<BoxCollider2D>();
            current.size = col.size * .75f;
            current.offset = col.offset;
            current.isTrigger = true;

            DestroyImmediate(col);
        }

        /// <summary>
        /// Same as the trigger setup, but copies the full size and makes a solid, non-trigger
        /// collider.
        /// </summary>
        [ContextMenu("Setup Full Collider")]
        protected virtual void SetupFullCollider()
        {
            BoxCollider2D col = transform.GetChild(0).gameObject.AddComponent<BoxCollider2D>();

            BoxCollider2D current = gameObject.AddComponent<BoxCollider2D>();
            current.size = col.size;
            current.offset = col.offset;
            current.isTrigger = false;

            DestroyImmediate(col);
        }
    }
}
