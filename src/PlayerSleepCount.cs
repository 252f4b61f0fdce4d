/*
 * In multiplayer, Update counts each frame how many network players have their sleeping flag set
 * and shows that count out of the total. The label is hidden when none are asleep. Awake hides the
 * label; outside multiplayer Update leaves it untouched.
 */
using TMPro;
using UnityEngine;

namespace Wish
{
    public class PlayerSleepCount : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI playerSleepCount;

        private void Awake()
        {
            playerSleepCount.gameObject.SetActive(false);
        }

        private void Update()
        {
            if (GameManager.Multiplayer)
            {
                int sleepingPlayers = 0;

                foreach (var item in SingletonBehaviour<NetworkGameManager>.Instance.networkPlayers.Values)
                {
                    if (item.networkObject.sleeping)
                    {
                        sleepingPlayers++;
                    }
                }

                if (sleepingPlayers > 0)
                {
                    playerSleepCount.gameObject.SetActive(true);
                    // Example: with 2 of 3 players asleep the label reads Players Sleeping: 2/3.
                    playerSleepCount.text = "Players Sleeping: " + sleepingPlayers + "/" + SingletonBehaviour<NetworkGameManager>.Instance.networkPlayers.Count;
                }
                else
                {
                    playerSleepCount.gameObject.SetActive(false);
                }
            }
        }
    }
}
