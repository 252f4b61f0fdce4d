/*
 * Paints a wall with a wallpaper stored per scene in world progress under "WallPaper" plus the
 * active scene index. On scene load, walls with setToPlayerWallpaper read the stored id, or 9600
 * when none exists. Interacting while holding a wallpaper item stores the held id and repaints
 * this wall; the progress-change event then repaints every enabled flagged wall in the same scene.
 * A wallpaper id only shows if it resolves to WallpaperData, and every listed renderer gets the
 * same sprite.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    public class Wall : Entity, IInitializeOnSceneLoad, IInteractable
    {
        /// <summary>
        /// True only when a player exists and the held item resolves to WallpaperData.
        /// </summary>
        private bool CanInteract => Player.Instance && ItemDatabase.GetItemData<WallpaperData>(Player.Instance.CurrentItem);

        [SerializeField]
        private bool setToPlayerWallpaper;

        [SerializeField]
        private List<SpriteRenderer> spriteRenderers;

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means disabled walls stop reacting
            // to progress changes.
            GameSave.onSetProgressIntWorld += OnSetProgressIntWorld;
        }

        private void OnDisable()
        {
            GameSave.onSetProgressIntWorld -= OnSetProgressIntWorld;
        }

        private void OnSetProgressIntWorld(string progress, int value)
        {
            Debug.Log("Set progress world for wallpaper test.");
            // Only flagged walls react, and only to the key for the active scene; passing false
            // repaints without writing the value again.
            if(setToPlayerWallpaper && progress.Equals("WallPaper" + ScenePortalManager.ActiveSceneIndex))
            {
                SetWallPaper(value, false);
            }
        }

        public void Initialize()
        {
            if (!setToPlayerWallpaper)
                return;

            if (SingletonBehaviour<GameSave>.Instance.TryGetProgressIntWorld("WallPaper" + ScenePortalManager.ActiveSceneIndex, out int wallpaperID))
            {
                SetWallPaper(wallpaperID, false);
            }
            else
            {
                // With nothing stored, item id 9600 is shown; SwapWallpapers uses the same
                // fallback when comparing.
                SetWallPaper(9600, false);
            }
        }

        public int Order => 51;

        public void Interact(int interactType)
        {
            if (!CanInteract)
                return;

            SwapWallpapers();
        }

        private void SwapWallpapers()
        {
            // Holding the wallpaper already shown does nothing; otherwise the held id is shown and
            // written to progress.
            var playerWallpaperID = Player.Instance.Item;
            int currentWallpaperID = SingletonBehaviour<GameSave>.Instance.TryGetProgressIntWorld("WallPaper" + ScenePortalManager.ActiveSceneIndex, out int wallpaperID) ? wallpaperID : 9600;
 
            if (playerWallpaperID == currentWallpaperID)
                return;

            SetWallPaper(playerWallpaperID, true);
        }

        public void EndInteract(int interactType) { }
        public void Target() {}
        public void UnTarget() {}

        /// <summary>
        /// Rebuilt on each read, placed relative to the player's graphics at offset (1, 0.7021068,
        /// -0.7121068).
        /// </summary>
        public InteractionInfo InteractionPoint => new InteractionInfo
        {
            transform = transform,
            interactionPoint = Player.Instance.Graphics.transform.position + new Vector3(1, -0.005f, -0.005f) + new Vector3(0, 0.7071068f, -0.7071068f),
            interactionText = new List<string> { "Set Wallpaper" },
            canInteract = CanInteract
        };

        /// <summary>
        /// Example: pos.y 12 with the wall at y 1.4142135 gives (2 - 1) / 1.4142135, about 0.707.
        /// </summary>
        public virtual float Height(Vector3Int pos) => (float)((pos.y / 6f) - (transform.position.y / 1.4142135f)) / 1.4142135f;




        protected void OnMouseOver()
        {

        }

        /// <summary>
        /// An id that does not resolve to WallpaperData leaves the sprites and progress unchanged.
        /// </summary>
        public void SetWallPaper(int wallpaperID, bool setProgress)
        {
            WallpaperData wallpaperData = ItemDatabase.GetItemData<WallpaperData>(wallpaperID);

            if(wallpaperData)
            {
                SetWallPaper(wallpaperData.wallpaper);
                if (setProgress)
                {
                    SingletonBehaviour<GameSave>.Instance.SetProgressIntWorld("WallPaper" + ScenePortalManager.ActiveSceneIndex, wallpaperID, true);
                }
            }
        }

        public void SetWallPaper(WallpaperData wallpaperData)
        {
            SetWallPaper(wallpaperData.wallpaper);
        }

        /// <summary>
        /// An empty list means nothing is painted.
        /// </summary>
        public void SetWallPaper(Sprite wallpaperSprite)
        {
            foreach (SpriteRenderer sr in spriteRenderers)
            {
                sr.sprite = wallpaperSprite;
            }
        }
    }
}
