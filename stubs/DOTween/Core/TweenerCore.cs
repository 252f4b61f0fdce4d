// Stand-in for DOTween's TweenerCore and getter/setter delegates (plug-in absent): a tween of one value read and written through delegates.
using DG.Tweening.Plugins;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    // T1 is the type of the tweened property, T2 the type the start and end are kept in.
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal T2 startValue;
        internal T2 endValue;
        internal T2 changeValue;
        internal TPlugOptions plugOptions;

        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal ValuePlugin<T1, T2, TPlugOptions> plugin;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, ValuePlugin<T1, T2, TPlugOptions> plugin)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
            this.plugin = plugin;
        }

        protected override void Startup()
        {
            startValue = plugin.Read(this, getter());
            if (isRelative)
            {
                endValue = plugin.Add(startValue, endValue);
            }
            changeValue = plugin.Change(this, startValue, endValue);
        }

        internal override void Apply(float eased)
        {
            setter(plugin.Evaluate(this, startValue, changeValue, eased));
        }

        internal override void ApplyFrom(bool relative)
        {
            if (startedUp)
            {
                return;
            }
            T2 current = plugin.Read(this, getter());
            T2 from = relative ? plugin.Add(current, endValue) : endValue;
            SetFromTo(from, current);
        }

        // Fixes both ends now (instead of reading the start when play begins) and shows the start.
        internal void SetFromTo(T2 from, T2 to)
        {
            startValue = from;
            endValue = to;
            changeValue = plugin.Change(this, from, to);
            isRelative = false;
            startedUp = true;
            setter(plugin.Evaluate(this, startValue, changeValue, 0f));
        }
    }
}
