using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Wish
{
    /// <summary>
    /// The wheat field beyond the farm's west path ("Leftoffarm"): a guarded zone east of the
    /// entry that turns the player back until the character has a weapon ("ObtainedWeapon"), run
    /// by WheatFieldQuestManager, and the path back to the farm.
    /// </summary>
    public static class WheatFieldScene
    {
        /// <summary>
        /// Where the farm's west path sets the player down.
        /// </summary>
        public static readonly Vector2 Entry = new Vector2(0f, 0f);
        public static readonly Vector2 ZonePosition = new Vector2(30f, 10f);
        public static readonly Vector2 ResetSpot = new Vector2(26f, 10f);

        public static void Build()
        {
            WheatFieldQuestManager manager = new GameObject("WheatFieldQuestManager").AddComponent<WheatFieldQuestManager>();

            GameObject zone = new GameObject("StopPlayer");
            zone.transform.position = WorldScenes.At(ZonePosition);
            BoxCollider2D trigger = zone.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            trigger.size = new Vector2(1f, 30f);
            BlockedZoneTrigger blocked = zone.AddComponent<BlockedZoneTrigger>();
            blocked.playerEntered = new UnityEvent();
            blocked.playerEntered.AddListener(manager.StopPlayer);

            SceneFields.Set(manager, "stopPlayer", zone);
            SceneFields.Set(manager, "resetPlayerSpot", new List<PathDescription> { new PathDescription { location = WorldScenes.At(ResetSpot) } });
            WorldScenes.Portal("ToFarm", new Vector2(-6f, 0f), "2playerfarm", RanchScene.WestPath + new Vector2(4f, 0f));
        }
    }
}
