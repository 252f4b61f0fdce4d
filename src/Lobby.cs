/*
 * On the server, this checks each frame whether every PlayerInfoPanel under this object is ready
 * and then starts the game, except during a scene transition.
 */
using BeardedManStudios.Forge.Networking.Unity;
using UnityEngine;

namespace Wish
{
    public class Lobby : MonoBehaviour
    {
        private void Update()
        {
            if (!NetworkManager.Instance || !NetworkManager.Instance.IsServer || GameManager.SceneTransitioning)
            {
                return;
            }

            // With no panels under this object the loop finds nothing unready, so the game starts.
            foreach (PlayerInfoPanel item in GetComponentsInChildren<PlayerInfoPanel>())
            {
                if (!item.networkObject.ready)
                {
                    return;
                }
            }

            MainMenuController.Instance.PlayGame();
        }
    }
}
