/*
 * A ZeroFormatter record of a tree at integer x, y, with grown holding its TreeState.
 */
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class TreeData
    {
        [Index(0)] public virtual int x { get; set; }
        [Index(1)] public virtual int y { get; set; }
        [Index(2)] public virtual TreeState grown { get; set; }
    }
}
