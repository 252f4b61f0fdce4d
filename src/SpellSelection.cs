/*
 * Provides a hover dropdown for choosing the spell in one slot. Hovering the spell image or the
 * dropdown rebuilds the dropdown from scratch and shows it. Leaving either one schedules a hide
 * after 0.5 seconds, which re-entering cancels. Spells whose skill node is unlocked, or every
 * spell when unlockAllSpells is set, are shown at full opacity and set the spell for spellSlot on
 * click. The others are dimmed to 0.4 and do nothing when clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Wish
{
	public class SpellSelection : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler
	{
		[SerializeField]
		private ItemImage spellImage;
		[SerializeField]
		private int spellSlot = 1;
		[SerializeField]
		private ItemImage spellSelectionPrefab;

		/// <summary>
		/// Holds the pending delayed hide. It is killed before each show and before each new hide,
		/// so at most one hide is pending.
		/// </summary>
		private Tween hideTween;

		/// <summary>
		/// Counts the entries built since the last rebuild, active or not.
		/// </summary>
		private int spellsLearned;

		private void Start()
		{
			spellImage.onHover = new UnityEngine.Events.UnityAction(ShowSpellSelection);
			spellImage.onEndHover = new UnityEngine.Events.UnityAction(HideSpellSelection);
			// The dropdown stays hidden until the spell image is hovered.
			gameObject.SetActive(false);
		}

		private void GetSpellSelectionDropDown()
		{
			foreach (Transform child in transform)
			{
				Destroy(child.gameObject);
			}

			spellsLearned = 0;

			if (PlaySettingsManager.PlaySettings.unlockAllSpells)
			{
				// The spell IDs follow the same order as the locked branch below, so the layout is
				// the same either way.
				SetupSpellSelection(305, true);
				SetupSpellSelection(304, true);
				SetupSpellSelection(301, true);
				SetupSpellSelection(303, true);
				SetupSpellSelection(306, true);
				SetupSpellSelection(302, true);
				return;
			}

			SetupSpellSelection(305, GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat1a.ToString(), true));
			SetupSpellSelection(304, GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat3a.ToString(), true));
			SetupSpellSelection(301, GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Combat].GetNode(CombatSkills.Combat5a.ToString(), true));
			SetupSpellSelection(303, GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode(FarmingSkills.Farming8a.ToString(), true));
			SetupSpellSelection(306, GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Farming].GetNode(FarmingSkills.Farming6a.ToString(), true));
			SetupSpellSelection(302, GameSave.Instance.CurrentSave.characterData.Professions[ProfessionType.Mining].GetNode(MiningSkills.Mining6a.ToString(), true));
		}
		public void OnPointerExit(PointerEventData eventData)
		{
			HideSpellSelection();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			ShowSpellSelection();
		}

		public void ShowSpellSelection()
		{
			// Rebuilding on every show keeps the unlock state current. Moving the pointer from the
			// image onto the dropdown first schedules a hide; the dropdown's own enter then kills
			// that hide.
			GetSpellSelectionDropDown();
			hideTween?.Kill();
			gameObject.SetActive(true);
		}

		public void HideSpellSelection()
		{
			hideTween?.Kill();
			hideTween = DOVirtual.DelayedCall(0.5f, delegate { gameObject.SetActive(false); });
		}

		private void SetupSpellSelection(int item, bool active = true)
		{
			ItemImage itemImage = Instantiate(spellSelectionPrefab, transform);
			itemImage.Initialize(ItemDatabase.GetItemData(item).GenerateItem());

			if (active)
			{
				// Each call captures its own item, which is cast to ushort for SetSpell.
				itemImage.onPointerDown += delegate { Player.Instance.SetSpell((ushort)item, spellSlot); };
				// The prefab must carry a CanvasGroup.
				itemImage.GetComponent<CanvasGroup>().alpha = 1;
			}
			else
			{
				itemImage.GetComponent<CanvasGroup>().alpha = 0.4f;
			}
			spellsLearned++;
		}
	}
}
