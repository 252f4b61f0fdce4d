/*
 * Base for use items that target one decoration of type T near the player and frame it. Each
 * LateUpdate places the item by facing direction and reads the mouse tile, clamped to within two
 * tiles of the player. It then looks up a T there and either fits the selection frame to it or
 * hides the frame. Subclasses can read _currentDecoration and pos after LateUpdate.
 */
using UnityEngine;

namespace Wish
{
    // UseItem that can only be used on specific decorations
    public class Selectable<T> : UseItem where T : Decoration
    {
        /// <summary>
        /// Decoration of type T at pos, or null; refreshed every LateUpdate.
        /// </summary>
        protected T _currentDecoration;
        /// <summary>
        /// Child named Selection, found in Awake and passed to Utilities.SetToPlayerScene;
        /// OnDisable destroys it.
        /// </summary>
        protected GameObject _selection;

        /// <summary>
        /// Mouse tile clamped to a 5×5 square centred on the player.
        /// </summary>
        protected Vector2Int pos;
        
        protected virtual void Awake()
        {
            _selection = transform.Find("Selection").gameObject;
            Utilities.SetToPlayerScene(_selection.transform);
            // The sqrt(2) y scale matches the stretched tile rows.
            _selection.transform.localScale = new Vector3(1.0f, Mathf.Sqrt(2.0f), 1.0f);
            _selection.transform.rotation = Quaternion.identity;
        }

        protected virtual void LateUpdate()
        {
            if (GameManager.SceneTransitioning) return; // Bandaid fix:) sometimes transform destroyed during disable in scene transition, happens when editor restart then entering play mode at target scene. Something to do with animation?
            
            // North and South shift the item a third of a unit along z; other directions keep z at
            // zero.
            switch (player.facingDirection)
            {
                case Direction.North:
                    transform.localPosition = new Vector3(0.0f, 0.025f, 0.3333f);
                    break;
                case Direction.South:
                    transform.localPosition = new Vector3(0.0f, 0.025f, -0.3333f);
                    break;
                default:
                    transform.localPosition = new Vector3(0.0f, 0.025f,0.0f);
                    break;
            }

            pos = Utilities.MousePositionInt();
            // Example: a player at (10, 10) with the mouse at (15, 7) gives pos (12, 8).
            pos.x = Mathf.Clamp(pos.x, player.Position.x - 2, player.Position.x + 2);
            pos.y = Mathf.Clamp(pos.y, player.Position.y - 2, player.Position.y + 2);


            // When TryGetObject finds no T at the tile, _currentDecoration becomes null and the
            // frame is hidden.
            _currentDecoration = GameManager.Instance.TryGetObject<T>(new Vector3Int(pos.x, pos.y, 0), out var decoration) ? decoration : null;

            if (_currentDecoration)
            {
                SetSelectionOnDecoration(_currentDecoration);
            }
            else
            {
                _selection.SetActive(false);
            }   
        }

        protected virtual void OnDisable()
        {
            // While quitting or changing scenes the frame is not destroyed.
            if (GameManager.ApplicationQuitting || GameManager.SceneTransitioning) return;
            Destroy(_selection);
        }

        protected void SetSelectionOnDecoration(Decoration decoration)
        {
            // Unity's bool conversion also treats destroyed objects as false.
            if (!decoration || !_selection) return;

            _selection.SetActive(true);
            // Size is divided by 6 to get world units. A 12×6 decoration centres the frame 1 unit
            // right and about 0.71 up from its position.
            _selection.gameObject.transform.position = 
                new Vector3(decoration.transform.position.x + (0.5f * decoration.size.x / 6.0f),
                    decoration.transform.position.y + (0.5f * decoration.size.y / 6.0f * Mathf.Sqrt(2.0f)),
                    decoration.transform.position.z);
            
            _selection.gameObject.transform.position += new Vector3(0.0f, -0.25f, -0.25f);
            
            // The frame is the decoration's size in units plus a 0.25 margin, so 12×6 gives 2.25
            // by 1.25.
            _selection.GetComponent<SpriteRenderer>().size = Utilities.ToVector2(decoration.size) / 6.0f + Vector2.one * 0.25f;
        }
    }
}
