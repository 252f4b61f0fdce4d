using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Wish
{
    /// <summary>
    /// Shared helpers: random rolls, the pixel grid, mouse and direction conversions, physics
    /// casts and list tools. World y is stretched by √2 against tile rows (see Constants), so
    /// tile-space ("ortho") values divide world y by √2.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Pixels in one world unit.
        /// </summary>
        public const float PIXELS_PER_UNIT = 24f;

        /// <summary>
        /// The width of one pixel in world units.
        /// </summary>
        public const float PIXEL_SIZE = 1f / PIXELS_PER_UNIT;

        /// <summary>
        /// A string hash that is the same in every run and on every machine (string.GetHashCode
        /// is not), so it can key saved data.
        /// </summary>
        public static int GetStableHashCode(this string text)
        {
            unchecked
            {
                int hash1 = 5381;
                int hash2 = hash1;
                for (int i = 0; i < text.Length && text[i] != '\0'; i += 2)
                {
                    hash1 = ((hash1 << 5) + hash1) ^ text[i];
                    if (i == text.Length - 1 || text[i + 1] == '\0')
                    {
                        break;
                    }
                    hash2 = ((hash2 << 5) + hash2) ^ text[i + 1];
                }
                return hash1 + (hash2 * 1566083941);
            }
        }

        /// <summary>
        /// A random roll that is true with the given probability (0 never, 1 always).
        /// </summary>
        public static bool Chance(float probability)
        {
            return UnityEngine.Random.value < probability;
        }

        /// <summary>
        /// Puts the list in a random order in place (Fisher-Yates).
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }

        /// <summary>
        /// A random element of a non-empty list.
        /// </summary>
        public static T RandomItem<T>(this IList<T> list)
        {
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        /// <summary>
        /// Copies of the items, each made by its own Clone, so changing a copy leaves the
        /// originals untouched.
        /// </summary>
        public static IEnumerable<T> Clone<T>(IEnumerable<T> items) where T : ICloneable
        {
            return items.Select(item => (T)item.Clone()).ToList();
        }

        /// <summary>
        /// The remainder of value / divisor, kept in 0..divisor-1 even for negative values, so
        /// stepping an index past either end wraps around.
        /// </summary>
        public static int Mod(int value, int divisor)
        {
            int remainder = value % divisor;
            return remainder < 0 ? remainder + divisor : remainder;
        }

        /// <summary>
        /// The same integer vector as floats.
        /// </summary>
        public static Vector2 ToVector2(Vector2Int vector)
        {
            return new Vector2(vector.x, vector.y);
        }

        /// <summary>
        /// Every component of type T (usually an interface) in the loaded scenes, those kept
        /// across loads included, whether their objects are active or not.
        /// </summary>
        public static IEnumerable<T> Find<T>()
        {
            return UnityEngine.Object.FindObjectsOfType<Component>(true).OfType<T>().ToList();
        }

        /// <summary>
        /// Makes the transform a root object of the persistent "Player" scene, so it survives
        /// area loads. Unparenting from one of that scene's roots leaves it in that scene.
        /// </summary>
        public static void SetToPlayerScene(Transform transform)
        {
            GameObject[] roots = SceneManager.GetSceneByName("Player").GetRootGameObjects();
            if (roots.Length == 0)
            {
                return;
            }
            transform.SetParent(roots[0].transform, true);
            transform.SetParent(null, true);
        }

        /// <summary>
        /// The mouse in world space, exactly as the main camera places it: a Vector3 whose z is
        /// the camera's plane.
        /// </summary>
        public static Vector3 MousePositionExact()
        {
            return Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        /// <summary>
        /// The world point under the mouse.
        /// </summary>
        public static Vector2 MousePosition()
        {
            return MousePositionExact();
        }

        /// <summary>
        /// The mouse in tile units: world x, and world y divided by √2.
        /// </summary>
        public static Vector2 MousePositionFloat()
        {
            Vector2 world = MousePosition();
            return new Vector2(world.x, world.y / Constants.SQRT_TWO);
        }

        /// <summary>
        /// The tile under the mouse.
        /// </summary>
        public static Vector2Int MousePositionInt()
        {
            Vector2 tile = MousePositionFloat();
            return new Vector2Int((int)Math.Floor(tile.x), (int)Math.Floor(tile.y));
        }

        /// <summary>
        /// The offset from origin (a world point) to the screen point, in tile units: the y part is
        /// divided by √2.
        /// </summary>
        public static Vector2 DirectionFromMouse(Vector3 screenPosition, Vector3 origin)
        {
            Vector3 world = Camera.main.ScreenToWorldPoint(screenPosition);
            return new Vector2(world.x - origin.x, (world.y - origin.y) / Constants.SQRT_TWO);
        }

        /// <summary>
        /// The angle in degrees (0 = right, counter-clockwise) of the line from origin to target.
        /// </summary>
        public static float DirectionFrom(Vector2 target, Vector2 origin)
        {
            return AngleFromOffset(target - origin);
        }

        /// <summary>
        /// The angle in degrees (0 = right, counter-clockwise) of an offset.
        /// </summary>
        public static float AngleFromOffset(Vector2 offset)
        {
            return (float)(Math.Atan2(offset.y, offset.x) * 180.0 / Math.PI);
        }

        /// <summary>
        /// The angle in degrees from one world point to another, measured in tile units (the y
        /// part divided by √2), so a step of (cos, sin · √2) heads straight at the target.
        /// </summary>
        public static float Angle(Vector3 to, Vector3 from)
        {
            return AngleFromOffset(new Vector2(to.x - from.x, (to.y - from.y) / Constants.SQRT_TWO));
        }

        /// <summary>
        /// The world movement of one tile in the direction: one unit sideways, √2 units north or
        /// south.
        /// </summary>
        public static Vector3 OffsetFromDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.North:
                    return new Vector3(0f, Constants.SQRT_TWO, 0f);
                case Direction.South:
                    return new Vector3(0f, -Constants.SQRT_TWO, 0f);
                case Direction.East:
                    return new Vector3(1f, 0f, 0f);
                case Direction.West:
                    return new Vector3(-1f, 0f, 0f);
                default:
                    return Vector3.zero;
            }
        }

        /// <summary>
        /// Turns a right-facing sprite to face the direction (east 0°, north 90°, west 180°,
        /// south 270° about z).
        /// </summary>
        public static Quaternion RotationFromDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.North:
                    return Quaternion.Euler(0f, 0f, 90f);
                case Direction.South:
                    return Quaternion.Euler(0f, 0f, 270f);
                case Direction.West:
                    return Quaternion.Euler(0f, 0f, 180f);
                default:
                    return Quaternion.identity;
            }
        }

        /// <summary>
        /// The local scale of a sprite under RotationFromDirection that stretches world y by √2:
        /// facing north or south the sprite's x lies along world y.
        /// </summary>
        public static Vector3 ScaleFromDirection(Direction direction)
        {
            switch (direction)
            {
                case Direction.North:
                case Direction.South:
                    return new Vector3(Constants.SQRT_TWO, 1f, 1f);
                default:
                    return new Vector3(1f, Constants.SQRT_TWO, 1f);
            }
        }

        /// <summary>
        /// The enemies with a collider on the Enemy layer within radius of the position.
        /// </summary>
        public static List<EnemyAI> EnemyCast(Vector2 position, float radius)
        {
            return CircleFind<EnemyAI>(position, radius, LayerMask.GetMask("Enemy"));
        }

        /// <summary>
        /// The non-enemy AIs (NPCs, animals, pets) with a collider within radius of the position.
        /// </summary>
        public static List<AI> NPCCast(Vector2 position, float radius)
        {
            return CircleFind<AI>(position, radius, Physics2D.DefaultRaycastLayers & ~LayerMask.GetMask("Enemy"));
        }

        /// <summary>
        /// Each T whose collider on the masked layers overlaps the circle, once, nearest first.
        /// </summary>
        private static List<T> CircleFind<T>(Vector2 position, float radius, int layerMask) where T : Component
        {
            List<T> found = new List<T>();
            foreach (RaycastHit2D hit in Physics2D.CircleCastAll(position, radius, Vector2.zero, 0f, layerMask))
            {
                T component = hit.collider.GetComponentInParent<T>();
                if (component != null && !found.Contains(component))
                {
                    found.Add(component);
                }
            }
            return found;
        }

        /// <summary>
        /// Sweeps a box along direction for distance and tells whether it touches a collider on
        /// the masked layers. The swept box is drawn for debugging.
        /// </summary>
        public static bool BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            DrawBox(origin, size, angle, direction, distance);
            return Physics2D.BoxCast(origin, size, angle, direction, distance, layerMask);
        }

        /// <summary>
        /// Debug-draws a box of the given size turned by angle degrees at origin, and the same box
        /// moved distance along direction, with the corners joined.
        /// </summary>
        public static void DrawBox(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance)
        {
            Quaternion rotation = Quaternion.Euler(0f, 0f, angle);
            Vector2 half = size / 2f;
            Vector3[] start = new Vector3[4];
            Vector3[] end = new Vector3[4];
            Vector2[] corners = { new Vector2(-half.x, -half.y), new Vector2(-half.x, half.y), new Vector2(half.x, half.y), new Vector2(half.x, -half.y) };
            Vector2 travel = direction.normalized * distance;
            for (int i = 0; i < 4; i++)
            {
                start[i] = (Vector3)origin + rotation * (Vector3)corners[i];
                end[i] = start[i] + (Vector3)travel;
            }
            for (int i = 0; i < 4; i++)
            {
                int next = (i + 1) % 4;
                Debug.DrawLine(start[i], start[next]);
                Debug.DrawLine(end[i], end[next]);
                Debug.DrawLine(start[i], end[i]);
            }
        }

        /// <summary>
        /// The opening pop of a UI panel: it jumps to 90% of its scale and eases back out to it.
        /// </summary>
        public static void DOUIOpen(Transform transform)
        {
            transform.DOKill();
            transform.DOScale(transform.localScale * 0.9f, 0.15f).From().SetEase(Ease.OutBack);
        }
    }
}
