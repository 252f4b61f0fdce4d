/*
 * Computes a stat bonus by summing fixed increments for each unlocked skill node in the
 * character's professions. It returns 0 for stat types with no case and for those with no unlocked
 * nodes. Most cases depend only on which nodes are unlocked. ManaRegen also reads world progress
 * flags and the scene's map type, and it uses two proximity checks. Those checks are refreshed
 * only on frames whose frameCount is a multiple of 60 and are kept in fields, so other frames
 * reuse the last result.
 */
using UnityEngine;

namespace Wish
{
    public class SkillStats : MonoBehaviour
	{
		/// <summary>
		/// These hold the last proximity bonus, 0.2 or 0. They start at 0, so the bonus stays 0
		/// until the first refresh frame.
		/// </summary>
		float nearbyCropRegen;
		float nearbyTreeRegen;


		public float GetStat(StatType stat)
		{
			float amount = 0;

			switch (stat)
			{
				case StatType.Movespeed:
					// Nodes are looked up by the name of the skill enum member.
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode(ExplorationSkills.Foraging2a.ToString(), true))
					{
						amount += 0.08f;
					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode(ExplorationSkills.Foraging5a.ToString(), true))
					{
						amount += 0.05f;
					}
					// This increment counts only while the player is mounted.
					if (Player.Instance.Mounted && GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode(ExplorationSkills.Foraging6a.ToString(), true))
					{
						amount += 0.05f;
					}
					break;
				case StatType.AttackSpeed:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat1b.ToString(), true))
					{
						amount += 0.1f;
					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat5c.ToString(), true))
					{
						amount += 0.1f;
					}
					break;
				case StatType.HealthRegen:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat1d.ToString(), true))
					{
						amount += 0.2f;
					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat4d.ToString(), true))
					{
						amount += 0.2f;
					}
					break;
				// With all three nodes unlocked, the total is 15 + 20 + 35 = 70.
				case StatType.Mana:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat2a.ToString(), true))
					{
						amount += 15;
					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat4a.ToString(), true))
					{
						amount += 20;
					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat6a.ToString(), true))
					{
						amount += 35;
					}
					break;
				case StatType.ManaRegen:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat2d.ToString(), true))
					{
						amount += 0.1f;
					}
					// Each of the two world flags adds 0.1, so this node adds at most 0.2.
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode(FarmingSkills.Farming5c.ToString(), true))
					{
						if (GameSave.Instance.GetProgressBoolWorld("NorthTownMonster"))
						{
							amount += 0.1f;
						}
						if (GameSave.Instance.GetProgressBoolWorld("ForkedRoadMonster"))
						{
							amount += 0.1f;
						}
					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode(FarmingSkills.Farming4a.ToString(), true))
					{
						// The physics query runs only when GetStat(ManaRegen) is called on a frame
						// that is a multiple of 60, about once a second at 60 fps. On any other
						// call, the cached value is added.
						if (Time.frameCount % 60 == 0)
						{
							// With a zero direction, the cast returns the colliders overlapping a
							// circle of radius 3 around the player.
							RaycastHit2D[] raycastHit2Ds = Physics2D.CircleCastAll(Player.Instance.transform.position, 3, Vector2.zero);
							bool nearCrop = false;
							foreach (RaycastHit2D hit in raycastHit2Ds)
							{
								// Only the hit collider's own object is checked for a Crop, not
								// its parents.
								if (hit.transform.GetComponent<Crop>() != null)
								{
									nearCrop = true;
									break;
								}
							}
							nearbyCropRegen = nearCrop ? 0.2f : 0;
						}
						amount += nearbyCropRegen;

					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode(ExplorationSkills.Foraging7b.ToString(), true))
					{
						if (Time.frameCount % 60 == 0)
						{
							// The tree check uses a wider radius, 4.25, and otherwise follows the
							// same pattern as the crop check.
							RaycastHit2D[] raycastHit2Ds = Physics2D.CircleCastAll(Player.Instance.transform.position, 4.25f, Vector2.zero);
							bool nearTree = false;
							foreach (RaycastHit2D hit in raycastHit2Ds)
							{
								if (hit.transform.GetComponent<Tree>() != null)
								{
									nearTree = true;
									break;
								}
							}
							nearbyTreeRegen = nearTree ? 0.2f : 0;
						}
						amount += nearbyTreeRegen;
					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Exploration].GetNode(ExplorationSkills.Foraging8a.ToString(), true))
					{
						// Unity's bool conversion skips the case where there are no scene settings
						// before mapType is read.
						if (SceneSettingsManager.Instance.GetCurrentSceneSettings && SceneSettingsManager.Instance.GetCurrentSceneSettings.mapType == MapType.Forest)
						{
							amount += 0.2f;
						}
					}
					break;
				case StatType.Crit:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat6c.ToString(), true))
					{
						amount += 0.1f;
					}
					break;
				case StatType.DamageReduction:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat3d.ToString(), true))
					{
						amount += 0.2f;
					}
					break;
				case StatType.MiningCrit:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining].GetNode(MiningSkills.Mining3a.ToString(), true))
					{
						amount += 0.1f;
					}
					break;
				case StatType.StunChance:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat3b.ToString(), true))
					{
						amount += 0.1f;
					}
					break;
				case StatType.FlatDamage:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat1c.ToString(), true))
					{
						amount += 2;
					}
					break;
				case StatType.Accuracy:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat2b.ToString(), true))
					{
						amount += 0.35f;
					}
					break;

				case StatType.GoldPerCraft:
					// With both nodes unlocked, the total is 15 + 20 = 35.
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining].GetNode(MiningSkills.Mining2c.ToString(), true))
					{
						amount += 15;
					}
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining].GetNode(MiningSkills.Mining5c.ToString(), true))
					{
						amount += 20;
					}
					break;

				case StatType.MoneyPerDay:
					if (GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining].GetNode(MiningSkills.Mining1c.ToString(), true))
					{
						amount += 150;
					}
					break;
			}

			return amount;
		}
	}

}
