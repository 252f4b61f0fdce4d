// Stand-in for DOTween's value plug-ins (plug-in absent): how each kind of value is read, added and blended.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins
{
    internal abstract class ValuePlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        internal abstract T2 Read(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        internal abstract T2 Add(T2 a, T2 b);

        internal abstract T2 Change(TweenerCore<T1, T2, TPlugOptions> t, T2 start, T2 end);

        internal abstract T1 Evaluate(TweenerCore<T1, T2, TPlugOptions> t, T2 start, T2 change, float eased);
    }

    internal sealed class FloatPlugin : ValuePlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        internal override float Read(TweenerCore<float, float, FloatOptions> t, float value)
        {
            return value;
        }

        internal override float Add(float a, float b)
        {
            return a + b;
        }

        internal override float Change(TweenerCore<float, float, FloatOptions> t, float start, float end)
        {
            return end - start;
        }

        /// <summary>
        /// Snapping to whole numbers, which DOTween's float plug-in does when its options ask for
        /// it, is not applied in this stub.
        /// </summary>
        internal override float Evaluate(TweenerCore<float, float, FloatOptions> t, float start, float change, float eased)
        {
            return start + change * eased;
        }
    }

    /// <summary>
    /// Vector2Plugin and Vector3Plugin ignore their VectorOptions in this stub, whereas DOTween
    /// applies an axis constraint or snapping set there.
    /// </summary>
    internal sealed class Vector2Plugin : ValuePlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();

        internal override Vector2 Read(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value)
        {
            return value;
        }

        internal override Vector2 Add(Vector2 a, Vector2 b)
        {
            return a + b;
        }

        internal override Vector2 Change(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 start, Vector2 end)
        {
            return end - start;
        }

        internal override Vector2 Evaluate(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 start, Vector2 change, float eased)
        {
            return start + change * eased;
        }
    }

    internal sealed class Vector3Plugin : ValuePlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        internal override Vector3 Read(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        internal override Vector3 Add(Vector3 a, Vector3 b)
        {
            return a + b;
        }

        internal override Vector3 Change(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 start, Vector3 end)
        {
            return end - start;
        }

        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 start, Vector3 change, float eased)
        {
            return start + change * eased;
        }
    }

    // Colours blend channel by channel; with alphaOnly only the alpha moves and the other channels are
    // whatever the getter gives at each step.
    internal sealed class ColorPlugin : ValuePlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin Instance = new ColorPlugin();

        internal override Color Read(TweenerCore<Color, Color, ColorOptions> t, Color value)
        {
            return value;
        }

        internal override Color Add(Color a, Color b)
        {
            return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        }

        internal override Color Change(TweenerCore<Color, Color, ColorOptions> t, Color start, Color end)
        {
            return new Color(end.r - start.r, end.g - start.g, end.b - start.b, end.a - start.a);
        }

        internal override Color Evaluate(TweenerCore<Color, Color, ColorOptions> t, Color start, Color change, float eased)
        {
            float alpha = start.a + change.a * eased;
            if (t.plugOptions.alphaOnly)
            {
                Color current = t.getter();
                return new Color(current.r, current.g, current.b, alpha);
            }
            return new Color(start.r + change.r * eased, start.g + change.g * eased, start.b + change.b * eased, alpha);
        }
    }

    // Rotations are kept as Euler angles in degrees and written as quaternions.
    internal sealed class RotationPlugin : ValuePlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly RotationPlugin Instance = new RotationPlugin();

        internal override Vector3 Read(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value)
        {
            return value.eulerAngles;
        }

        internal override Vector3 Add(Vector3 a, Vector3 b)
        {
            return a + b;
        }

        internal override Vector3 Change(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Vector3 start, Vector3 end)
        {
            Vector3 change = end - start;
            // Only Fast is shortened here, axis by axis, and every other mode uses the raw
            // difference; DOTween treats WorldAxisAdd and LocalAxisAdd as rotations added about an
            // axis.
            if (t.plugOptions.rotateMode == RotateMode.Fast)
            {
                change = new Vector3(ShortWay(change.x), ShortWay(change.y), ShortWay(change.z));
            }
            return change;
        }

        internal override Quaternion Evaluate(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Vector3 start, Vector3 change, float eased)
        {
            return Quaternion.Euler(start + change * eased);
        }

        // The same turn as `degrees`, taken in the range -180..180.
        static float ShortWay(float degrees)
        {
            float d = degrees % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }
    }
}
