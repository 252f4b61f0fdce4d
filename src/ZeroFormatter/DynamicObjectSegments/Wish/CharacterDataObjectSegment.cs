/*
 * Gives a CharacterData whose members come from a serialized byte range instead of populated
 * fields. The constructor reads the header and builds one CacheSegment for each variable-length
 * member over that member's byte range. It decodes pet at once and leaves the fixed-size members
 * (male, sceneID, race) to be read and written through ObjectSegmentHelper by member index on
 * every access. Setters hand values to the cache segments or the helper, which share the child
 * DirtyTracker made in the constructor; pet's setter marks that tracker dirty itself. Serialize
 * checks the tracker: while it is clean and no extra fixed bytes exist, the original bytes are
 * copied unchanged, and otherwise the whole object is rewritten member by member.
 */
using System;
using System.Collections.Generic;
using ZeroFormatter;
using ZeroFormatter.Internal;
using ZeroFormatter.Formatters;
using ZeroFormatter.Segments;
using Wish;

namespace ZeroFormatter.DynamicObjectSegments.Wish
{
    /// <summary>
    /// Derives from CharacterData so it can stand wherever one is expected, and is generic over the
    /// type resolver so every member is encoded with TTypeResolver's formatters.
    /// </summary>
    public class CharacterDataObjectSegment<TTypeResolver> : global::Wish.CharacterData, IZeroFormatterSegment
        where TTypeResolver : global::ZeroFormatter.Formatters.ITypeResolver, new()
    {
        /// <summary>
        /// The whole stored object, header included; fixed members are read from it and an
        /// unchanged object is copied back from it verbatim.
        /// </summary>
        readonly System.ArraySegment<byte> __originalBytes;
        /// <summary>
        /// Child tracker shared by every cache segment and fixed-member call of this object; once
        /// it is dirty, Serialize stops copying the original bytes.
        /// </summary>
        readonly DirtyTracker __tracker;
        /// <summary>
        /// Highest member index present in the stored bytes, read from the header's second int.
        /// </summary>
        readonly int __binaryLastIndex;
        /// <summary>
        /// Holds fixed-size members whose index lies above __binaryLastIndex; when it is not null,
        /// Serialize rewrites the object instead of copying the original bytes.
        /// </summary>
        readonly byte[] __extraFixedBytes;
        /// <summary>
        /// One cache segment per variable-length member; the fixed-size indices 3, 5 and 8 have no
        /// field, and pet (index 14) is held as a plain object.
        /// </summary>
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, string> _characterName;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<byte, string>> _styleData;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, global::Wish.InventoryItemData>> _items;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::Wish.SerializedVector2> _position;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, int>> _foodStats;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, byte[]>> _progress;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, float>> _relationships;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<global::Wish.ProfessionType, global::Wish.Profession>> _professions;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, byte[]>>> _questData;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<global::Wish.StatType, float>> _statBonuses;
        global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, global::Wish.MailData>> _mail;
        /// <summary>
        /// Decoded in the constructor rather than wrapped in a cache segment, so nothing tracks
        /// changes to it except the explicit Dirty call in its setter.
        /// </summary>
        global::Wish.PetItem _pet;
        public override string characterName
        {
            get
            {
                return _characterName.Value;
            }
            set
            {
                _characterName.Value = value;
            }

        }
        public override System.Collections.Generic.Dictionary<byte, string> styleData
        {
            get
            {
                return _styleData.Value;
            }
            set
            {
                _styleData.Value = value;
            }

        }
        public override System.Collections.Generic.Dictionary<short, global::Wish.InventoryItemData> items
        {
            get
            {
                return _items.Value;
            }
            set
            {
                _items.Value = value;
            }

        }
        /// <summary>
        /// Member index 3, 1 byte wide per __elementSizes; there is no cached copy, so each get and
        /// set goes through the helper.
        /// </summary>
        public override bool male
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, bool>(__originalBytes, 3, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, bool>(__originalBytes, 3, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override global::Wish.SerializedVector2 position
        {
            get
            {
                return _position.Value;
            }
            set
            {
                _position.Value = value;
            }

        }
        /// <summary>
        /// Member index 5, 4 bytes wide; the index must stay in step with __elementSizes and the
        /// Serialize call for index 5.
        /// </summary>
        public override int sceneID
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, int>(__originalBytes, 5, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, int>(__originalBytes, 5, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override System.Collections.Generic.Dictionary<int, int> foodStats
        {
            get
            {
                return _foodStats.Value;
            }
            set
            {
                _foodStats.Value = value;
            }

        }
        public override System.Collections.Generic.Dictionary<int, byte[]> progress
        {
            get
            {
                return _progress.Value;
            }
            set
            {
                _progress.Value = value;
            }

        }
        /// <summary>
        /// Member index 8, 1 byte wide.
        /// </summary>
        public override byte race
        {
            get
            {
                return ObjectSegmentHelper.GetFixedProperty<TTypeResolver, byte>(__originalBytes, 8, __binaryLastIndex, __extraFixedBytes, __tracker);
            }
            set
            {
                ObjectSegmentHelper.SetFixedProperty<TTypeResolver, byte>(__originalBytes, 8, __binaryLastIndex, __extraFixedBytes, value, __tracker);
            }
        }
        public override System.Collections.Generic.Dictionary<string, float> relationships
        {
            get
            {
                return _relationships.Value;
            }
            set
            {
                _relationships.Value = value;
            }

        }
        public override System.Collections.Generic.Dictionary<global::Wish.ProfessionType, global::Wish.Profession> professions
        {
            get
            {
                return _professions.Value;
            }
            set
            {
                _professions.Value = value;
            }

        }
        public override System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, byte[]>> questData
        {
            get
            {
                return _questData.Value;
            }
            set
            {
                _questData.Value = value;
            }

        }
        public override System.Collections.Generic.Dictionary<global::Wish.StatType, float> statBonuses
        {
            get
            {
                return _statBonuses.Value;
            }
            set
            {
                _statBonuses.Value = value;
            }

        }
        public override System.Collections.Generic.Dictionary<string, global::Wish.MailData> mail
        {
            get
            {
                return _mail.Value;
            }
            set
            {
                _mail.Value = value;
            }

        }
        public override global::Wish.PetItem pet
        {
            get
            {
                return _pet;
            }
            set
            {
                // Without this call a newly assigned pet would be lost, because Serialize would
                // see a clean tracker and copy the old bytes.
                __tracker.Dirty();
                _pet = value;
            }

        }

        /// <summary>
        /// Byte width per member index 0 to 14, with 0 for variable-length members; here index 3
        /// (bool) is 1, index 5 (int) is 4 and index 8 (byte) is 1.
        /// </summary>
        static readonly int[] __elementSizes = new int[] { 0, 0, 0, 1, 0, 4, 0, 0, 1, 0, 0, 0, 0, 0, 0 };
        public CharacterDataObjectSegment(DirtyTracker dirtyTracker, System.ArraySegment<byte> originalBytes)
        {
            byte[] bytes = originalBytes.Array;
            __originalBytes = originalBytes;
            // The child tracker confines dirtiness to this object; the parameter is reassigned as
            // well but is not read again.
            this.__tracker = dirtyTracker = dirtyTracker.CreateChild();
            // The header holds the total byte size at +0 and the last member index at +4.
            __binaryLastIndex = BinaryUtil.ReadInt32(ref bytes, originalBytes.Offset + 4);
            // 14 is the last member index this type knows; the helper weighs it against the stored
            // last index to decide on storage for fixed members absent from the data.
            __extraFixedBytes = ObjectSegmentHelper.CreateExtraFixedBytes(__binaryLastIndex, 14, __elementSizes);
            // Each cache segment gets its member's byte range by index; indices 3, 5 and 8 are
            // skipped because those members are fixed-size.
            _characterName = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, string>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 0, __binaryLastIndex, __tracker));
            _styleData = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<byte, string>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 1, __binaryLastIndex, __tracker));
            _items = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, global::Wish.InventoryItemData>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 2, __binaryLastIndex, __tracker));
            _position = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, global::Wish.SerializedVector2>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 4, __binaryLastIndex, __tracker));
            _foodStats = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, int>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 6, __binaryLastIndex, __tracker));
            _progress = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, byte[]>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 7, __binaryLastIndex, __tracker));
            _relationships = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, float>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 9, __binaryLastIndex, __tracker));
            _professions = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<global::Wish.ProfessionType, global::Wish.Profession>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 10, __binaryLastIndex, __tracker));
            _questData = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, byte[]>>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 11, __binaryLastIndex, __tracker));
            _statBonuses = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<global::Wish.StatType, float>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 12, __binaryLastIndex, __tracker));
            _mail = new global::ZeroFormatter.Segments.CacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, global::Wish.MailData>>(__tracker, ObjectSegmentHelper.GetSegment(originalBytes, 13, __binaryLastIndex, __tracker));
            // Unlike the cache segments, pet is decoded here, during construction.
            _pet = ObjectSegmentHelper.DeserializeSegment<TTypeResolver, global::Wish.PetItem>(originalBytes, 14, __binaryLastIndex, __tracker);
        }
        /// <summary>
        /// True while no change has been recorded on this object's tracker.
        /// </summary>
        public bool CanDirectCopy()
        {
            return !__tracker.IsDirty;
        }
        /// <summary>
        /// Returns the original range, header included, without copying, so callers see the same
        /// underlying array.
        /// </summary>
        public System.ArraySegment<byte> GetBufferReference()
        {
            return __originalBytes;
        }
        public int Serialize(ref byte[] targetBytes, int offset)
        {
            // Rewrite when a change was recorded or when fixed members live outside the original
            // bytes; otherwise the stored bytes are still a valid encoding.
            if (__extraFixedBytes != null || __tracker.IsDirty)
            {
                var writeTo = offset;
                // The body starts 68 bytes after writeTo: 4 for the size, 4 for the last index and
                // 4 for each of the 15 member offsets (8 + 15 × 4 = 68).
                offset += 68;
                // Each call writes one member at offset, records its place in header slot i at
                // writeTo and returns its length, so members must go in ascending index order.
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, string>(ref targetBytes, writeTo, offset, 0, ref _characterName);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<byte, string>>(ref targetBytes, writeTo, offset, 1, ref _styleData);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<short, global::Wish.InventoryItemData>>(ref targetBytes, writeTo, offset, 2, ref _items);
                // The helper gets both __originalBytes and __extraFixedBytes because a fixed
                // member has no cache segment of its own to write from.
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, bool>(ref targetBytes, writeTo, offset, 3, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, global::Wish.SerializedVector2>(ref targetBytes, writeTo, offset, 4, ref _position);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, int>(ref targetBytes, writeTo, offset, 5, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, int>>(ref targetBytes, writeTo, offset, 6, ref _foodStats);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<int, byte[]>>(ref targetBytes, writeTo, offset, 7, ref _progress);
                offset += ObjectSegmentHelper.SerializeFixedLength<TTypeResolver, byte>(ref targetBytes, writeTo, offset, 8, __binaryLastIndex, __originalBytes, __extraFixedBytes, __tracker);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, float>>(ref targetBytes, writeTo, offset, 9, ref _relationships);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<global::Wish.ProfessionType, global::Wish.Profession>>(ref targetBytes, writeTo, offset, 10, ref _professions);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, byte[]>>>(ref targetBytes, writeTo, offset, 11, ref _questData);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<global::Wish.StatType, float>>(ref targetBytes, writeTo, offset, 12, ref _statBonuses);
                offset += ObjectSegmentHelper.SerializeCacheSegment<TTypeResolver, System.Collections.Generic.Dictionary<string, global::Wish.MailData>>(ref targetBytes, writeTo, offset, 13, ref _mail);
                // pet is written straight from the field, whether it was decoded in the
                // constructor or assigned later.
                offset += ObjectSegmentHelper.SerializeSegment<TTypeResolver, global::Wish.PetItem>(ref targetBytes, writeTo, offset, 14, _pet);
                // Fills in the total size and last index 14 at writeTo and returns the number of
                // bytes written, which the caller uses to advance.
                return ObjectSegmentHelper.WriteSize(ref targetBytes, writeTo, offset, 14);
            }
            else
            {
                // Clean path: the original bytes, header included, are copied to targetBytes at
                // offset and their length is returned.
                return ObjectSegmentHelper.DirectCopyAll(__originalBytes, ref targetBytes, offset);
            }
        }
    }
}
