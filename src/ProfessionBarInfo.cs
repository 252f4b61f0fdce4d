/*
 * Shows floating "+N xp" text for a profession bar. Gains that arrive while the hide timer is
 * still running are added into one total. Each call restarts a five-second timer that hides the
 * label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Wish
{
    public class ProfessionBarInfo : MonoBehaviour
    {
        public Slider slider;
        public Tween fadeTween;
        public TextMeshProUGUI levelTMP;
        public TextMeshProUGUI expTMP;
        public TextMeshProUGUI currentEXPTMP;

        private Tween expTween;
        private float expStack;

        private void Awake()
        {
            expTMP.gameObject.SetActive(true);
            currentEXPTMP.gameObject.SetActive(false);
        }

        public void AddEXP(float exp)
        {
            expTMP.gameObject.SetActive(true);
            // Example: AddEXP(15) and then AddEXP(25) within five seconds shows "+40 xp"; once the
            // timer has finished, the next gain starts again from its own value.
            if (expTween != null && expTween.IsActive())
            {
                expStack += exp;
            }
            else
            {
                expStack = exp;
            }
            expTMP.text = "+" + expStack + " xp";
            expTMP.transform.DOScale(new Vector3(1f, 1f, 1f), 0.2f).SetEase(Ease.OutBack);
            // Killing the old timer leaves only the latest one able to hide the label.
            expTween?.Kill();
            expTween = DOVirtual.DelayedCall(5f,
            () =>
            {
                expTMP.gameObject.SetActive(false);
            });
        }
    }
}
