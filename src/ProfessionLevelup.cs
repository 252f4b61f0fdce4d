/*
 * Shows a banner reading "Level N" and the profession each time CharacterData.onLevelUp fires
 * while this is enabled. The text shrinks from 1.2 scale to 1, then the group fades out over 2
 * seconds after a 4 second delay.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Wish
{
    public class ProfessionLevelup : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI levelUpTMP;
        [SerializeField] private CanvasGroup canvasGroup;

        private Tween fadeTween;

        private void OnEnable()
        {
            CharacterData.onLevelUp += OnLevelUp;
            levelUpTMP.gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            CharacterData.onLevelUp -= OnLevelUp;
        }

        private void OnLevelUp(ProfessionType profession, int level)
        {
            levelUpTMP.gameObject.SetActive(true);
            levelUpTMP.text = $"Level {level} {profession}!";
            levelUpTMP.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            levelUpTMP.DOScale(1f,0.5f).SetEase(Ease.InBack);
            canvasGroup.alpha = 1f;
            // A level-up during a running fade kills that fade, so the banner stays fully visible
            // for the new 4 second delay.
            fadeTween?.Kill();
            fadeTween = canvasGroup.DOFade(0f, 2f).SetDelay(4f);
        }
    }
}
