using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// The wheat field's entrance: a guarded zone east of the entry that turns the player back
    /// until the character has a weapon ("ObtainedWeapon"), run by WheatFieldQuestManager.
    /// </summary>
    public static class WheatFieldScene
    {
        public const int BuildIndex = 31;
        public const string Name = "WheatField";

        public static readonly Vector2 ZonePosition = new Vector2(5f, 0f);
        public static readonly Vector2 ResetSpot = new Vector2(2f, 0f);

        public static void Build()
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            WheatFieldQuestManager manager = new GameObject("WheatFieldQuestManager").AddComponent<WheatFieldQuestManager>();

            GameObject zone = new GameObject("StopPlayer");
            zone.transform.position = ZonePosition;
            BoxCollider2D trigger = zone.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(1f, 6f);
            BlockedZoneTrigger blocked = zone.AddComponent<BlockedZoneTrigger>();
            blocked.playerEntered = new UnityEvent();
            blocked.playerEntered.AddListener(manager.StopPlayer);

            SceneFields.Set(manager, "stopPlayer", zone);
            SceneFields.Set(manager, "resetPlayerSpot", new List<PathDescription> { new PathDescription { location = ResetSpot } });
        }
    }
}
