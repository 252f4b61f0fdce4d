using System.Collections.Generic;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// The world objects that stand in the areas, in their plainest form: the quarry's mine floor
    /// with its gate and lock and its rising platform, Withergate's ferryman and lamps, the
    /// fairground of Dragon's Meet, the Nelvari woods and the rocking train.
    /// </summary>
    public static class WorldObjects
    {
        /// <summary>
        /// Adds the objects of the area being built.
        /// </summary>
        public static void Build(string area)
        {
            switch (area)
            {
                case "Quarry":
                    Mine();
                    break;
                case "Withergate":
                    Withergate();
                    break;
                case "DragonsMeet":
                    Fairground();
                    break;
                case "Wilderness1":
                    Nelvari();
                    break;
                case "TrainInterior":
                    new GameObject("TrainShake").AddComponent<TrainCameraShake>();
                    break;
            }
        }

        /// <summary>
        /// Tier 1 of the mines: the gate across the floor's end, the lock beside it, and the
        /// elevator platform going up and down.
        /// </summary>
        private static void Mine()
        {
            new GameObject("MineGenerator").AddComponent<MineGenerator2>().tier = 1;
            // East of the walk from the town's way in to Solon's scene.
            GameObject gate = Body("MineGate", new Vector2(20, 0), false);
            gate.GetComponent<BoxCollider2D>().size = new Vector2(4, 1);
            MineGate mineGate = gate.AddComponent<MineGate>();
            MineLock mineLock = Body("MineLock", new Vector2(24, 0), true).AddComponent<MineLock>();
            SceneFields.Set(mineLock, "mineGate", mineGate);
            Body("Elevator", new Vector2(-10, 0), false).AddComponent<Elevator>();
        }

        /// <summary>
        /// The ferryman on the river, a lamp that flickers, a window that glows at night and the
        /// river's sound.
        /// </summary>
        private static void Withergate()
        {
            Body("Charon", new Vector2(0, 10), true).AddComponent<Charon>();

            GameObject lamp = new GameObject("StreetLamp");
            lamp.AddComponent<Light>().type = LightType.Point;
            LightFlicker flicker = lamp.AddComponent<LightFlicker>();
            flicker.intensityFlickerRange = 0.2f;
            flicker.radiusFlickerRange = 1f;

            GameObject window = new GameObject("WindowGlow");
            window.AddComponent<SpriteRenderer>().sprite = SceneFields.BlankSprite();
            window.AddComponent<LightGlow>();

            GameObject river = new GameObject("RiverSound");
            AudioSource sound = river.AddComponent<AudioSource>();
            sound.clip = AudioClip.Create("river", 44100, 1, 44100, false);
            sound.loop = true;
            sound.volume = 0.8f;
            river.AddComponent<AmbientSound>();
        }

        /// <summary>
        /// The fair: the ferris wheel with its seats and ghost, a mushroom trampoline, a raised
        /// platform, Elios' fountain, Vaan flying over on a later day and the apartment elevator.
        /// </summary>
        private static void Fairground()
        {
            GameObject wheelRoot = Body("FerrisWheel", new Vector2(-20, 20), false);
            Transform wheel = Child(wheelRoot, "Wheel");
            List<Transform> seats = new List<Transform>();
            for (int i = 0; i < 4; i++)
            {
                seats.Add(Child(wheel.gameObject, "Seat" + i));
            }
            FerrisWheel ferrisWheel = wheelRoot.AddComponent<FerrisWheel>();
            SceneFields.Set(ferrisWheel, "wheel", wheel);
            SceneFields.Set(ferrisWheel, "ghost", Child(wheelRoot, "Ghost"));
            SceneFields.Set(ferrisWheel, "seats", seats);

            GameObject trampoline = Body("Trampoline", new Vector2(20, 0), false);
            trampoline.GetComponent<BoxCollider2D>().isTrigger = true;
            trampoline.AddComponent<Trampoline>();

            GameObject platform = Body("Platform", new Vector2(20, 20), false);
            platform.transform.Find("Graphics").localPosition = new Vector3(0, 0, -1);
            SceneFields.Set(platform.AddComponent<Platform>(), "colliders", new List<PlatformCollider>
            {
                new PlatformCollider { collider = platform.GetComponent<BoxCollider2D>() }
            });

            EliosFountain fountain = Body("EliosFountain", new Vector2(0, 20), true).AddComponent<EliosFountain>();
            fountain.progress = WorldScenes.Flag("EliosFountain");

            GameObject flight = new GameObject("VaanFly");
            VaanFly vaanFly = flight.AddComponent<VaanFly>();
            vaanFly.flyProgress = WorldScenes.Flag("VaanFly");
            vaanFly.vaan = WorldScenes.Resident(flight, "Vaan", new Vector2(0, 0));

            ApartmentElevator elevator = Body("ApartmentElevator", new Vector2(-20, 0), true).AddComponent<ApartmentElevator>();
            elevator.upPortal = WorldScenes.Portal("RooftopFarm", new Vector2(-200, 200), "2playerfarm", new Vector2(30, 40));
            elevator.downPortal = WorldScenes.Portal("Lobby", new Vector2(-200, -200), "Town9", new Vector2(0, -16));
        }

        /// <summary>
        /// The riddle gate of the Nelvari woods and one of the trees whose words answer it.
        /// </summary>
        private static void Nelvari()
        {
            NelvariGate gate = Body("NelvariGate", new Vector2(0, 20), true).AddComponent<NelvariGate>();
            SceneFields.Set(gate, "lockedText", new List<string> { "...", "Hm...", "...", "Hm..." });
            SceneFields.Set(gate, "unlockedText", new List<string> { "What has a crown but no head?", "Answer me.", "What wraps a tree but is no coat?", "Answer again." });

            NelvariTree tree = Body("NelvariTree0", new Vector2(10, 20), true).AddComponent<NelvariTree>();
            tree.treeIndex = 0;
            SceneFields.Set(tree, "text", new List<string> { "The tree whispers: a crown...", "The tree whispers: a bark..." });
        }

        /// <summary>
        /// An object with its picture in "Graphics" and a box to stand on or reach.
        /// </summary>
        private static GameObject Body(string name, Vector2 position, bool interactable)
        {
            GameObject root = new GameObject(name);
            root.transform.position = WorldScenes.At(position);
            Child(root, "Graphics").gameObject.AddComponent<SpriteRenderer>().sprite = SceneFields.BlankSprite();
            BoxCollider2D box = root.AddComponent<BoxCollider2D>();
            box.size = new Vector2(1, 1);
            box.isTrigger = interactable;
            return root;
        }

        private static Transform Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.transform;
        }
    }
}
