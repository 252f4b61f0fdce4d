/*
 * Shows a per-profession progress bar that appears when experience is gained and hides after 45
 * seconds without another gain. OnEnable subscribes to CharacterData.onAddEXP and maps each
 * serialized bar to a profession, resetting it to the zero-experience percent and level 1;
 * OnDisable unsubscribes. Each gain animates the bar to the new level percent and updates its
 * level and progress text.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// One bar per profession, in the order the ProfessionType enum declares them.
    /// </summary>
    public class ProfessionEXPBars : MonoBehaviour
    {
        [SerializeField] private List<ProfessionBarInfo> professionEXPBars;

        /// <summary>
        /// Rebuilt in OnEnable from the serialized list; OnAddExp looks bars up here by profession.
        /// </summary>
        private Dictionary<ProfessionType, ProfessionBarInfo> professionEXPBarDictionary = new Dictionary<ProfessionType, ProfessionBarInfo>();

        private void OnEnable()
        {
            CharacterData.onAddEXP += OnAddExp;
            for (int i = 0; i < professionEXPBars.Count; i++)
            {
                ProfessionBarInfo info = professionEXPBars[i];
                // The enum skips 2, so the i-th bar goes to the i-th declared profession.
                ProfessionType type = (ProfessionType)System.Enum.GetValues(typeof(ProfessionType)).GetValue(i);

                professionEXPBarDictionary[type] = info;
                professionEXPBarDictionary[type].slider.value = Profession.GetLevelPercentFromExp(0, out _);
                professionEXPBarDictionary[type].slider.gameObject.SetActive(false);
                professionEXPBarDictionary[type].levelTMP.text = 1.ToString();
            }
        }

        private void OnDisable()
        {
            CharacterData.onAddEXP -= OnAddExp;
        }

        private void OnAddExp(ProfessionType profession, float exp)
        {
            ProfessionBarInfo bar = professionEXPBarDictionary[profession];
            bar.slider.gameObject.SetActive(true);
            float percent = Profession.GetLevelPercentFromExp(SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].experience, out string progress);
            // A percent below what the bar shows means a level was crossed. The bar fills to 1 in
            // 0.5 s, resets to 0, then animates to the new percent in another 0.5 s. Example: at
            // 0.9, a gain to 0.2 of the next level runs 0.9 to 1, then 0 to 0.2.
            if (percent < bar.slider.value)
            {
                bar.slider.DOValue(1, 0.5f).OnComplete(() =>
                {
                    bar.slider.value = 0;
                    bar.slider.DOValue(percent, 0.5f);
                });
            }
            else
            {
                bar.slider.DOValue(percent, 1f);
            }
            // Killing the old delayed hide restarts the 45 second countdown with each gain.
            bar.fadeTween?.Kill();
            bar.fadeTween = DOVirtual.DelayedCall(45f, () => bar.slider.gameObject.SetActive(false));
            bar.levelTMP.text = SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].level.ToString();
            bar.currentEXPTMP.text = progress;

            // The raw gain is passed to the bar itself after its texts are set.
            bar.AddEXP(exp);
        }
    }
}
