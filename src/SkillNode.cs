/*
 * A clickable node in a profession skill tree. It unlocks on click, records its state in the save,
 * and shows a tooltip on hover. A click only unlocks the node when it is inactive, its profession
 * has a spare skill point (Skills.AvailableSkillPoint), and the previous tier is unlocked, as read
 * from a progress int keyed "<profession>tier<n-1>". SetActive sets the visuals and writes
 * progress values. For multiplayer nodes it can also raise the static onSetSkillNode event with
 * the stable hash of nodeName. Hover text goes through the Tooltip singleton, with extra lines for
 * multiplayer nodes.
 */
#pragma warning disable 0649

using Sirenix.OdinInspector;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Wish
{
    public class SkillNode : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public string nodeTitle;
        public string nodeName;
        [TextArea]
        public string description;

        public int tier;

        public bool multiplayer;
        public bool active;

        public ProfessionType profession;

        [SerializeField]
        private Image rarityBackground;

        [SerializeField]
        private Image _skillImage;

        /// <summary>
        /// Tier 1 is always open; a tier 3 Farming node needs the progress int "Farmingtier2" to be
        /// above 0.
        /// </summary>
        private bool Available
        {
            get
            {
                return tier == 1 || SingletonBehaviour<GameSave>.Instance.GetProgressIntCharacter(profession.ToString() + "tier" + (tier - 1)) > 0;
            }
        }

        public static UnityAction<int, bool> onSetSkillNode;
        /// <summary>
        /// Skills.UpdateProfession calls this with sendEvent false when restoring nodes from the
        /// save. Activating writes 1 for this tier's key and sets the "SpentSkillpoint" flag.
        /// </summary>
        public void SetActive(bool active, bool sendEvent = false)
        {
            this.active = active;

            if (active)
            {
                SingletonBehaviour<GameSave>.Instance.SetProgressIntCharacter(profession.ToString() + "tier" + tier, 1);
                SingletonBehaviour<GameSave>.Instance.SetProgressBoolCharacter("SpentSkillpoint", true);

                rarityBackground.sprite = Prefabs.Instance.legendaryRarityBackground;
                rarityBackground.enabled = true;

                _skillImage.color = new Color(1, 1, 1, 1);
            }
            else
            {
                _skillImage.color = new Color(1, 1, 1, .5f);
                rarityBackground.enabled = false;
            }

            // Only multiplayer nodes raise the event, and only when the caller asks, so restoring
            // from the save sends nothing.
            if (sendEvent && multiplayer)
            {
                onSetSkillNode?.Invoke(Utilities.GetStableHashCode(nodeName), active);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!active && Skills.AvailableSkillPoint(profession) && Available)
            {
                SetActive(true, true);
                // SetActive(true) has just set active, so the node is recorded as unlocked under
                // its nodeName.
                SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Professions[profession].SetNode(nodeName, active);

                // SetActive has already written 1 to this tier key, so the value read here is 1
                // and the stored count becomes 2.
                if (active)
                    SingletonBehaviour<GameSave>.Instance.SetProgressIntCharacter(profession.ToString() + "tier" + tier, SingletonBehaviour<GameSave>.Instance.GetProgressIntCharacter(profession.ToString() + "tier" + tier) + 1);
                else
                    SingletonBehaviour<GameSave>.Instance.SetProgressIntCharacter(profession.ToString() + "tier" + tier, SingletonBehaviour<GameSave>.Instance.GetProgressIntCharacter(profession.ToString() + "tier" + tier) - 1);

                return;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Tooltip.Instance)
            {
                Tooltip.Instance.EnableTooltip(this);

                if (multiplayer)
                {
                    int count;
                    // Other players' holdings are keyed by the stable hash of nodeName; a missing
                    // key counts as 0.
                    var exists = Profession.multiplayerNodes.TryGetValue(nodeName.GetStableHashCode(), out count);
                    count = exists ? count : 0;

                    var extraDescription = description + "\n (Global Skill)";

                    if (count > 0)
                        extraDescription += "\n (Someone else already has this skill)";

                    // Falls back to nodeName when nodeTitle is null, empty or whitespace.
                    Tooltip.Instance.SetText(nodeTitle.IsNullOrWhitespace() ? nodeName : nodeTitle, extraDescription);
                }
                else
                    Tooltip.Instance.SetText(nodeTitle.IsNullOrWhitespace() ? nodeName : nodeTitle, description);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Tooltip.Instance?.DisableTooltip(this);
        }

        /// <summary>
        /// Releases the tooltip if this node owns it, so hiding the tree does not leave its tooltip
        /// on screen.
        /// </summary>
        private void OnDisable()
        {
            Tooltip.Instance?.DisableTooltip(this);
        }

        /// <summary>
        /// Odin inspector button that renames the GameObject after nodeName, e.g. "Haste" becomes
        /// "Haste_node".
        /// </summary>
        [Button]
        void UpdateName()
        {
            name = nodeName + "_node";
        }
    }
}
