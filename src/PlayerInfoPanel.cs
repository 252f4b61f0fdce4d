/*
 * Lobby row for one networked player, built on a generated Forge network behaviour. ChangeReady
 * toggles its networked ready flag, Update shows it each frame as a green or red ready button, and
 * Lobby reads it to decide when to start. Only the owner can use the ready and edit buttons; on
 * the owner's panel, NetworkStart applies the current save's look to the character creation
 * preview.
 */
using BeardedManStudios.Forge.Networking;
using BeardedManStudios.Forge.Networking.Generated;
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    public class PlayerInfoPanel : PlayerInfoPanelBehavior
    {
        [SerializeField] private UnityEngine.UI.Button _readyButton;
        [SerializeField] private UnityEngine.UI.Button _editButton;
        [SerializeField] private PlayerAnimationLayersMainMenu playerAnimations;

        protected override void NetworkStart()
        {
            if (networkObject.IsOwner)
            {
                SingletonBehaviour<CharacterClothingStyles>.Instance.SetCharacterStyles(MainMenuController.Instance.createCharacterAnimationLayers, SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData);
            }
            else
            {
                _readyButton.interactable = false;
                _editButton.interactable = false;
            }
        }

        private void Update()
        {
            // Until networkObject is assigned, Update does nothing.
            if (networkObject == null)
            {
                return;
            }

            if (networkObject.ready)
            {
                // Starts from Unity's default color block each time, so only the normal color
                // differs between ready and not ready.
                ColorBlock cb = ColorBlock.defaultColorBlock;
                cb.normalColor = Color.green;
                _readyButton.colors = cb;
            }
            else
            {
                ColorBlock cb = ColorBlock.defaultColorBlock;
                cb.normalColor = Color.red;
                _readyButton.colors = cb;
            }

            // Reapplies the current save's character data to this panel's preview every frame.
            SingletonBehaviour<CharacterClothingStyles>.Instance.SetCharacterStyles(playerAnimations, SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData);
        }

        public override void ChangeAppearance(RpcArgs args)
        {
        }

        public void ChangeReady()
        {
            // Flips the networked ready flag; Lobby starts the game once every panel is ready.
            networkObject.ready = !networkObject.ready;
        }

        public void EditAppearance()
        {
            MainMenuController.Instance.NewCharacterMenu();
        }
    }
}
