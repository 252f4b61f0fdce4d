/*
 * Places a player's house decoration whose tier and player number live in serialized metadata.
 * SetMeta and ReceiveNewMeta load that data and call Build. Build shows only the graphic for the
 * current tier and points the portal at the matching interior scene and spawn point. Upgrade
 * raises the tier, copies the tier 1 interior decorations into the tier 2 scene, rebuilds and
 * broadcasts the new metadata.
 */
using System.Linq;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class HouseData
    {
        [Index(0)] public virtual int playerNumber { get; set; }
        [Index(1)] public virtual int tier { get; set; }
    }

    public class PlayerHouse : Decoration
    {
        [SerializeField]
        private GameObject[] _builtHouseGraphics;
        [SerializeField]
        private ScenePortalSpot _portal;

        private HouseData data;

        public override void SetMeta(DecorationPositionData decorationData)
        {
            base.SetMeta(decorationData);
            // When the metadata can't be deserialized, the fields fall back to player 0 and tier
            // 1.
            if (!DeserializeMeta(decorationData.meta, ref data))
            {
                data.playerNumber = 0;
                data.tier = 1;
            }

            // Player numbers are capped at 7 before they index HousePortalSpots, so player 9 uses
            // slot 7.
            data.playerNumber = Mathf.Min(data.playerNumber, 7);

            GameSave.Instance.CurrentWorld.HousePortalSpots[Mathf.Min(data.playerNumber, 7)] = new SerializedVector2(_portal.transform.position.x, _portal.transform.position.y);

            Build();
        }

        public override void SaveMeta()
        {
            meta = ZeroFormatterSerializer.Serialize(data);
        }

        public void Build()
        {
            for (int i = 0; i < _builtHouseGraphics.Length; i++)
            {
                // Graphics are indexed by tier, so tier 1 shows element 1 and hides every other
                // element.
                _builtHouseGraphics[i].SetActive(i == data.tier);
            }
            _portal.SetScene(SceneToLoad(data.tier));
            _portal.SetPlayerHouseNumber(Mathf.Min(data.playerNumber, 7));

            // Tier 2 spawns at (97, 34); every other tier uses (48, 64.5).
            var spawnPos = new Vector2(48, 64.5f);
            switch (data.tier)
            {
                case 2:
                    spawnPos = new Vector2(97, 34);
                    break;
                default:
                    break;
            }
            _portal.SetTeleportDestination(spawnPos);
        }

        public override void ReceiveNewMeta(byte[] newMeta)
        {
            DeserializeMeta(newMeta, ref data);
            Build();
        }

        public override void SendNewMeta(byte[] newMeta)
        {
            GameManager.onDecorationMetaUpdated?.Invoke(Position, sceneID, newMeta);
        }

        private string SceneToLoad(int tier)
        {
            // For example, player 2 at tier 2 loads the scene Tier2House2.
            return "Tier" + tier + "House" + Mathf.Min(data.playerNumber, 7);
        }

        /// <summary>
        /// Upgrade to the give tier if legal.
        /// </summary>
        public bool Upgrade(int tier)
        {
            // Only raising the tier is allowed; an equal or lower tier returns false and changes
            // nothing.
            if (tier <= data.tier)
                return false;

            //update tier level
            data.tier = tier;

            //place the tier 1 interior decorations into the tier 2 interior
            int level1 = SceneSettingsManager.Instance.sceneIndexDictionary.TryGetValue(SceneToLoad(1), out int index1) ? index1 : 1;
            // A scene missing from the index dictionary falls back to index 1.
            int level2 = SceneSettingsManager.Instance.sceneIndexDictionary.TryGetValue(SceneToLoad(2), out int index2) ? index2 : 1;

            // ToList copies the entries so the loop doesn't enumerate the live dictionary while
            // decorations are set. Each decoration is shifted by +282 in x and -132 in y into the
            // tier 2 scene.
            foreach (var decorationDict in GameSave.Instance.CurrentWorld.decorations[(short)level1].ToList())
            {
                var decorationData = decorationDict.Value;

                GameManager.Instance.SetDecorationSubTile(
                    new Vector3Int(decorationData.x + 282, decorationData.y - 132, decorationData.z),
                    decorationData.id, level2, decorationData.meta,
                    true, true, true, true, false);
            }

            Build();

            SaveMeta();
            SendNewMeta(meta);
            return true;
        }
    }
}
