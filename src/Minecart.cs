using UnityEngine;
using Wish;

namespace Wish
{
    public class Minecart : Decoration
    { 
        private void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.CompareTag("Player")) {
                // Pauses the player on entering the trigger and rides to the mines. Leaving it cancels
                // any open dialogue.
                player.Pause();
                StartMineCart();
            }
        }
        private void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.CompareTag("Player")) {
                DialogueController.Instance.CancelDialogue();
            }
        }

        private void StartMineCart() {
            ScenePortalManager.Instance.Teleport(MineGenerator.Instance.LeftMostTile());
            MineGenerator.Instance.MineExit.UsePortal();
            Debug.Log("Going to the mines!");
        }
    }
}
