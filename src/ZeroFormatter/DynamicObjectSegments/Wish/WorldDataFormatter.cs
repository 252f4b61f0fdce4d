/*
 * Writes WorldData into ZeroFormatter's object layout and wraps stored bytes back into
 * WorldDataObjectSegment. Serialize hands segment instances to their own Serialize and writes -1
 * for null. Any other instance gets a header followed by its members, taken from its properties.
 * Deserialize reads the size prefix and either returns null for -1 or wraps the range without
 * copying it.
 */
using System;
using System.Collections.Generic;
using ZeroFormatter.Internal;
using ZeroFormatter.Formatters;
using ZeroFormatter.Segments;
using Wish;


namespace ZeroFormatter.DynamicObjectSegments.Wish
{

    public class WorldDataFormatter<TTypeResolver> : global::ZeroFormatter.Formatters.Formatter<TTypeResolver, global::Wish.WorldData>
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {

        /// <summary>
        /// null because the length depends on the dictionaries and lists inside.
        /// </summary>
        public override int? GetLength()
        {
            return null;
        }

        public override int Serialize(ref byte[] bytes, int offset, global::Wish.WorldData value)
        {
            var zeroFormatterSegment = value as IZeroFormatterSegment;
            if (zeroFormatterSegment != null)
            {
                // A segment from an earlier Deserialize serializes itself, which lets an unchanged
                // one copy its source bytes.
                return zeroFormatterSegment.Serialize(ref bytes, offset);
            }
            else if (value == null)
            {
                // -1 in the size slot marks null; it takes 4 bytes, which is the value returned.
                BinaryUtil.WriteInt32(ref bytes, offset, -1);
                return 4;
            }
            else
            {
                var writeTo = offset;
                // 60-byte header: 4 for the size, 4 for the last index and 13 offsets for indices
                // 0 to 12 (8 + 13 × 4 = 60).
                offset += 60;
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.DateTime>(ref bytes, writeTo, offset, 0, value.time);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, writeTo, offset, 1, value.day);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, writeTo, offset, 2, value.coins);
                // Index 3 gets no member written; the header still reserves a slot for it because
                // the count runs to 12.
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>>>(ref bytes, writeTo, offset, 4, value.tileInfo);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort, sbyte>, global::Wish.DecorationPositionData>>>(ref bytes, writeTo, offset, 5, value.decorations);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<short, System.Collections.Generic.Dictionary<KeyTuple<ushort, ushort>, byte>>>(ref bytes, writeTo, offset, 6, value.farmingInfo);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<int, byte[]>>(ref bytes, writeTo, offset, 7, value.progress);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.Dictionary<int, global::Wish.SerializedVector2>>(ref bytes, writeTo, offset, 8, value.housePortalSpots);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.IList<global::Wish.AnimalPositionData>>(ref bytes, writeTo, offset, 9, value.animals);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, System.Collections.Generic.IList<global::Wish.PetPositionData>>(ref bytes, writeTo, offset, 10, value.pets);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, writeTo, offset, 11, value.orbs);
                offset += ObjectSegmentHelper.SerializeFromFormatter<TTypeResolver, int>(ref bytes, writeTo, offset, 12, value.tickets);
                // Last index 12 must match the final member written and the 60-byte header.
                return ObjectSegmentHelper.WriteSize(ref bytes, writeTo, offset, 12);
            }
        }

        public override global::Wish.WorldData Deserialize(ref byte[] bytes, int offset, DirtyTracker tracker, out int byteSize)
        {
            // A -1 size means null; byteSize then becomes 4 so the caller skips only the marker.
            byteSize = BinaryUtil.ReadInt32(ref bytes, offset);
            if (byteSize == -1)
            {
                byteSize = 4;
                return null;
            }
            // Wraps the caller's array over this object's range without copying, so the buffer
            // must outlive the returned object.
            return new WorldDataObjectSegment<TTypeResolver>(tracker, new System.ArraySegment<byte>(bytes, offset, byteSize));
        }
    }
}
