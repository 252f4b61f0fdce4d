/*
 * Turns a weapon's use into a delayed tool action aimed at a tile cell, and places a selection
 * frame over tiles or decorations. LateUpdate turns the mouse position into a cell within reach of
 * the player and stores it in pos. Use1 reads that cell when an attack starts and passes it to
 * Action once the delay has passed. Subclasses override Action and ActionDelay and call the
 * SetSelection methods. The selection object is hidden in Awake and destroyed in OnDestroy, except
 * while the application quits or the scene changes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// An execution order of 8000 makes this script's Awake and LateUpdate run after scripts with
    /// lower order values, so LateUpdate reads the player's graphics position after those scripts
    /// have set it for the frame.
    /// </summary>
    [DefaultExecutionOrder(8000)]
    public class Tool : Weapon
    {
        [Header("Tool Settings")]
        [SerializeField] protected float _actionDelay;

        [SerializeField] protected GameObject _selection;

        [SerializeField] protected AudioClip _actionSwingSound;

        /// <summary>
        /// Mouse position in a space scaled by 6 and clamped to the player's reach; pos is its
        /// truncated integer cell, and Use1 reads it.
        /// </summary>
        protected Vector2 mousePosFloat;
        protected Vector2Int pos;

        protected Animator _animator;

        protected virtual float ActionDelay => _actionDelay;

        protected virtual void Awake()
        {
            _animator = GetComponent<Animator>();
            _animator.SetBool("Swinging", false);

            if (_selection)
            {
                _selection.SetActive(false);
                _selection.transform.eulerAngles = new Vector3(0, 0, 0);
                // The y scale of 1.4142135 divided by the parent's y scale cancels the parent's
                // vertical squash, so the frame keeps its intended height.
                _selection.transform.localScale = new Vector3(1, 1.4142135f / transform.parent.localScale.y, 1f);
            }
        }

        public override void Use1()
        {
            Vector2 offset = GetOffset();

            if (Attack(offset, false))
            {
                // Broadcast that this tool action occurred to others.
                // Don't provide data for tools.
                Player.useEvent?.Invoke(offset, null);

                // Copies the cell now, so the delayed Action still targets the cell aimed at when
                // the swing began, even though LateUpdate keeps changing pos.
                Vector2Int mousePos = pos;

                // A higher attack speed shortens the wait: an ActionDelay of 0.3 with AttackSpeed
                // 1.5 runs Action after 0.2 seconds.
                DOVirtual.DelayedCall(ActionDelay / AttackSpeed(), () =>
                {
                    Action(mousePos);
                });
            }
        }

        protected virtual void Action(Vector2Int position)
        {
            if (_actionSwingSound)
            {
                AudioManager.Instance.PlayOneShot(_actionSwingSound, transform.position, 0.2f);
            }
        }

        protected virtual void LateUpdate()
        {
            // Each axis is limited to 1.5 units either side of the player, in the scaled space:
            // with the player at x = 10 the range is 51 to 69, so a mouse at x = 12 (72) gives 69.
            mousePosFloat = Utilities.MousePositionFloat() * 6; /* Calculate mouse position float. */
            mousePosFloat.x = Mathf.Clamp(mousePosFloat.x, (player.ExactGraphicsPosition.x - 1.5f) * 6,
                (player.ExactGraphicsPosition.x + 1.5f) * 6);
            mousePosFloat.y = Mathf.Clamp(mousePosFloat.y, (player.ExactGraphicsPosition.y - 1.5f) * 6,
                (player.ExactGraphicsPosition.y + 1.5f) * 6);
            // The int cast drops the fraction and rounds toward zero, so 69.8 becomes cell 69.
            pos = new Vector2Int((int)mousePosFloat.x, (int)mousePosFloat.y);
        }

        protected void SetSelectionOnDecoration(Decoration decoration)
        {
            if (!decoration || !_selection)
            {
                return;
            }
            // Centres the frame on the decoration, whose size is in sixths of a unit: a size of
            // (6, 6) gives a half-extent of 0.5 and a sprite size of 1.25 by 1.25, the same as one
            // tile. The y values are stretched by 1.4142135.
            _selection.SetActive(true);
            _selection.transform.eulerAngles = new Vector3(0, 0, 0);
            _selection.transform.localScale = new Vector3(1, 1.4142135f / transform.localScale.y, 1f);
            // Set the selection gameobject's position.
            _selection.gameObject.transform.position = new Vector3(decoration.transform.position.x + 0.5f * decoration.size.x / 6f, decoration.transform.position.y + 0.5f * decoration.size.y / 6f * 1.4142135f, decoration.transform.position.z);
            _selection.gameObject.transform.position += new Vector3(0f, -0.25f, -0.25f);
            // Set the selection gameobject's size. (sprite component)
            _selection.GetComponent<SpriteRenderer>().size = Utilities.ToVector2(decoration.size) / 6f + Vector2.one * 0.25f;
        }

        protected void SetSelectionOnTile(Vector2Int position)
        {
            // Unlike the decoration variant, this does no null check, so _selection must be
            // assigned.
            _selection.SetActive(true);
            _selection.transform.eulerAngles = new Vector3(0, 0, 0);
            _selection.transform.localScale = new Vector3(1, 1.4142135f / transform.localScale.y, 1f);
            // Set the selection gameobject's position.
            Vector3 selectionPosition = new Vector3(position.x + 0.5f, (position.y + 0.5f) * 1.4142135f, 0);
            // The depth from GameManager is added to both y and z, so the frame sits at the tile's
            // depth, and the fixed shift of -0.25 then moves it down and forward.
            float posDepth = GameManager.Instance.Depth(selectionPosition);
            selectionPosition = new Vector3(selectionPosition.x, selectionPosition.y + posDepth, selectionPosition.z + posDepth);
            _selection.gameObject.transform.position = selectionPosition;
            _selection.gameObject.transform.position += new Vector3(0f, -0.25f, -0.25f);
            // Set the selection gameobject's size. (sprite component)
            _selection.GetComponent<SpriteRenderer>().size = Vector2.one * 1.25f;
        }

        protected void OnDestroy()
        {
            // The selection is destroyed explicitly during normal play only.
            if (!GameManager.ApplicationQuitting && !GameManager.SceneTransitioning)
            {
                Destroy(_selection);
            }
        }
    }
}
