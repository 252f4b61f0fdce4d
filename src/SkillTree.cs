/*
 * Shows a profession's level and skill points, and shows the lock overlays on tiers that are not
 * yet unlocked.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
	public class SkillTree : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI _levelTMP;
		[SerializeField]
		private TextMeshProUGUI _skillPointsTMP;
		[SerializeField]
		private List<GameObject> _backdrops;
		[SerializeField]
		private List<GameObject> _locks;

		public void UpdateLevelText(int level)
		{
			_levelTMP.text = "Level: " + level;
		}

		public void UpdateSkillPointText(int skillPoints)
		{
			// A negative count is shown as 0.
			_skillPointsTMP.text = "Skill Points: " + Mathf.Max(0, skillPoints);
		}

		public void SetTier(ProfessionType profession)
		{
			for (int i = 0; i < _backdrops.Count; i++)
			{
				// Tier 0 is never locked. Tier i is locked while the character progress int under
				// the profession's enum name plus "tier" plus i is 0 or less. _locks needs at
				// least as many entries as _backdrops.
				bool active = i != 0 && GameSave.Instance.GetProgressIntCharacter(profession + "tier" + i) <= 0;
				_backdrops[i].SetActive(active);
				_locks[i].SetActive(active);
			}
		}
	}
}
