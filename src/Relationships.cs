/*
 * Rebuilds the relationship list when enabled and on every 30th frame while active. First it
 * destroys all existing rows. It then records a zero relationship for every romanceable NPC the
 * character has talked to but has no entry for. Finally it adds one row per recorded relationship
 * whose NPC is found, romanceable and has a portrait image.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Wish
{
    public class Relationships : SerializedMonoBehaviour
    {
        [SerializeField]
        private RelationshipPanel relationshipPanelPrefab;
        [SerializeField]
        private Transform panel;

        private void OnEnable()
        {
            SetupRelationshipPanel();
        }

        private void Update()
        {
            if (isActiveAndEnabled)
            {
                // About twice a second at 60 fps, so gift and talk checkmarks refresh while the
                // screen is open.
                if (Time.frameCount % 30 == 0)
                {
                    SetupRelationshipPanel();
                }
            }
        }

        private void SetupRelationshipPanel()
        {
            foreach (Transform child in panel)
            {
                // Destroy is deferred to the end of the frame, so the old rows are still present
                // while the new ones are appended after them.
                Destroy(child.gameObject);
            }

            foreach (var npc in SingletonBehaviour<NPCManager>.Instance._npcs)
            {
                // Needs all three: romanceable, no existing entry (so existing values are never
                // reset), and the "TalkedTo" + name flag set.
                if (npc.Value.Romanceable && !SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Relationships.ContainsKey(npc.Key) && SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("TalkedTo" + npc.Key))
                {
                    SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Relationships[npc.Key] = 0f;
                }
            }

            // Relationships
            foreach (var relationship in SingletonBehaviour<GameSave>.Instance.CurrentSave.characterData.Relationships)
            {
                NPCAI npc = SingletonBehaviour<NPCManager>.Instance.GetNPC(relationship.Key);
                // Entries whose NPC is missing, not romanceable or without a portrait are kept in
                // save data but get no row.
                if (npc && npc.Romanceable && SingletonBehaviour<NPCManager>.Instance.npcImages.TryGetValue(relationship.Key, out Sprite image))
                {
                    RelationshipPanel rp = Instantiate(relationshipPanelPrefab, panel);
                    rp.npcImage.sprite = image;
                    rp.npcImage.SetNativeSize();
                    rp.npcNameTMP.text = relationship.Key;
                    rp.npcTitleTMP.text = npc.title;
                    float heartsFloat = relationship.Value;
                    for (int i = 0; i < rp.hearts.Count; i++)
                    {
                        // Five points fill one heart: with a value of 12 and three sliders the
                        // values are 2.4, 1.4 and 0.4, and Slider clamps them to its range, so a
                        // 0–1 slider shows full, full and 40%.
                        rp.hearts[i].value = heartsFloat / 5 - i;
                    }
                    rp.SetGifted(npc.gaveGiftForDay);
                    rp.SetTalkedTo(SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter("TalkedTo" + relationship.Key));
                    rp.SetGaveKeepsake(SingletonBehaviour<GameSave>.Instance.GetProgressBoolCharacter(relationship.Key + "Keepsake"), GetKeepsakeImage(relationship.Key));
                }
            }
        }

        /// <summary>
        /// Maps an NPC name to its keepsake item's icon in ItemDatabase; any name not listed gives
        /// null.
        /// </summary>
        private Sprite GetKeepsakeImage(string npcName)
        {
            switch (npcName)
            {
                case "Anne":
                    return ItemDatabase.GetItemData(6205).icon;
                case "Lynn":
                    return ItemDatabase.GetItemData(6204).icon;
                case "Donovan":
                    return ItemDatabase.GetItemData(6206).icon;
                case "Vaan":
                    return ItemDatabase.GetItemData(6207).icon;
                case "Xyla":
                    return ItemDatabase.GetItemData(6208).icon;
                case "Nathaniel":
                    return ItemDatabase.GetItemData(6209).icon;
                case "Jun":
                    return ItemDatabase.GetItemData(6210).icon;
                case "Liam":
                    return ItemDatabase.GetItemData(6211).icon;
                case "Catherine":
                    return ItemDatabase.GetItemData(6212).icon;
                case "Claude":
                    return ItemDatabase.GetItemData(6213).icon;
                case "Kitty":
                    return ItemDatabase.GetItemData(6214).icon;
                case "Wornhardt":
                    return ItemDatabase.GetItemData(6215).icon;
                case "Darius":
                    return ItemDatabase.GetItemData(6216).icon;
                case "Lucia":
                    return ItemDatabase.GetItemData(6217).icon;
                case "Iris":
                    return ItemDatabase.GetItemData(2224).icon;
            }

            return null;
        }

    }
}
