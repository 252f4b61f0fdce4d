using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// Position is duplicated in the key of WorldData.Decorations; keep both in step when moving a
    /// decoration.
    /// </summary>
    [ZeroFormattable]
    public class DecorationPositionData
    {
        [Index(0)] public virtual ushort x { get; set; }       // X position
        [Index(1)] public virtual ushort y { get; set; }       // Y position
        [Index(2)] public virtual sbyte z { get; set; }        // Z position
        [Index(3)] public virtual int id { get; set; }         // ID
        [Index(4)] public virtual short sceneID { get; set; }  // World scene ID
        /// <summary>
        /// Stored by reference, so the caller's array is kept, not copied.
        /// </summary>
        [Index(5)] public virtual byte[] meta { get; set; }    // Additional data, like interactions
    }
}
