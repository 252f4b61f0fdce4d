// Stand-in for ZeroFormatter's DirtyTracker (library absent): records that a lazily read object was changed, up the parent chain.
namespace ZeroFormatter
{
    public class DirtyTracker
    {
        readonly DirtyTracker parent;
        bool isDirty;

        public DirtyTracker()
        {
        }

        DirtyTracker(DirtyTracker parent)
        {
            this.parent = parent;
        }

        public bool IsDirty
        {
            get { return isDirty; }
        }

        // A child tracker for a nested object: marking the child dirty marks every ancestor dirty too,
        // so an enclosing object never copies its stale bytes.
        public DirtyTracker CreateChild()
        {
            return new DirtyTracker(this);
        }

        public void Dirty()
        {
            var tracker = this;
            while (tracker != null && !tracker.isDirty)
            {
                tracker.isDirty = true;
                tracker = tracker.parent;
            }
        }
    }
}
