/*
 * Shows a row of heart icons for a relationship change, then hides the row after a delay. Both
 * public methods rebuild the panel from scratch. They destroy the old children, add plain hearts
 * for the part of the level that stays, then add hearts whose Animator gets the "heartgain" or
 * "heartloss" trigger for the changed amount. A shared DOTween delayed call hides the panel 12
 * seconds later.
 */
using DG.Tweening;
using UnityEngine;

namespace Wish
{
    public class RelationshipHUD : SingletonBehaviour<RelationshipHUD>
    {
        [SerializeField]
        private GameObject heartIconPrefab;

        [SerializeField]
        private Transform heartIconPanel;

        Tween panelTween;
        public void AddRelationshipLevel(int current, int add)
        {
            heartIconPanel.gameObject.SetActive(true);
            // Killing the pending hide first means an earlier call's timer cannot switch off the
            // panel this call has just shown, so repeated changes restart the 12 second window.
            panelTween?.Kill();

            //clear icons
            foreach (Transform child in heartIconPanel)
                GameObject.Destroy(child.gameObject);

            //add heart icons from current relationship level
            for (int i = 0; i < current; i++)
                GameObject.Instantiate(heartIconPrefab, heartIconPanel);

            //add new heart icons 
            for (int i = 0; i < add; i++)
                GameObject.Instantiate(heartIconPrefab, heartIconPanel).GetComponent<Animator>().SetTrigger("heartgain");

            panelTween = DOVirtual.DelayedCall(12, () => { heartIconPanel.gameObject.SetActive(false); });
        }

        /// <summary>
        /// Here current still includes the lost hearts: current 5 and subtract 2 give 3 plain
        /// hearts followed by 2 hearts playing "heartloss".
        /// </summary>
        public void SubtractRelationshipLevel(int current, int subtract)
        {
            heartIconPanel.gameObject.SetActive(true);
            panelTween?.Kill();

            //clear icons
            foreach (Transform child in heartIconPanel)
                GameObject.Destroy(child.gameObject);

            //add icons
            for (int i = 0; i < current - subtract; i++)
                GameObject.Instantiate(heartIconPrefab, heartIconPanel);

            //remove icons
            for (int i = 0; i < subtract; i++)
                GameObject.Instantiate(heartIconPrefab, heartIconPanel).GetComponent<Animator>().SetTrigger("heartloss");

            panelTween = DOVirtual.DelayedCall(12, () => { heartIconPanel.gameObject.SetActive(false); });
        }
    }
}
