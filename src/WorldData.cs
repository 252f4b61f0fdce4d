/*
 * Holds the world state of a save: clock, day, currency, per-scene tile, farming and decoration
 * tables, progress blobs, portal spots, and the animal and pet lists. Capitalized [IgnoreFormat]
 * accessors create null backing dictionaries on first read. UpdateMeta edits the meta of one
 * existing decoration in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class WorldData
    {
        /// <summary>
        /// ToUniversalTime leaves a Utc-kind value unchanged, so the stored default is exactly the
        /// constructed 06:00 UTC value.
        /// </summary>
        [Index(0)] public virtual DateTime time { get; set; } = new DateTime(1, 2, 1, 6, 0, 0, DateTimeKind.Utc).ToUniversalTime();
        [Index(1)] public virtual int day { get; set; } = 1;
        [Index(2)] public virtual int coins { get; set; } = 100;
        
        [IgnoreFormat]
        public Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>> TileInfo => tileInfo ?? (tileInfo = new Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>>());
        [Index(4)] public virtual Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>> tileInfo { get; set; } = new Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>>();
        
        [IgnoreFormat]
        public Dictionary<short, Dictionary<KeyTuple<ushort, ushort, sbyte>, DecorationPositionData>> Decorations => decorations ?? (decorations = new Dictionary<short, Dictionary<KeyTuple<ushort, ushort, sbyte>, DecorationPositionData>>());
        /// <summary>
        /// The outer key is the scene id, and the inner key is the decoration's x, y and z,
        /// matching the types UpdateMeta builds its key from.
        /// </summary>
        [Index(5)]public virtual Dictionary<short, Dictionary<KeyTuple<ushort, ushort, sbyte>, DecorationPositionData>> decorations { get; set; } = new Dictionary<short, Dictionary<KeyTuple<ushort, ushort, sbyte>, DecorationPositionData>>();

        public void UpdateMeta(int scene, int x, int y, int z, byte[] meta)
        {
            // The int scene is narrowed to ushort and then to short. Values from 0 to 32767 keep
            // their value, so scene 5 looks up key 5.
            ushort trueSceneID = (ushort)scene;

            if (!Decorations.ContainsKey((short)trueSceneID))
                return;

            // The casts truncate, so out-of-range input looks up a different key; for example, z
            // 200 becomes sbyte -56.
            KeyTuple<ushort, ushort, sbyte> keyTuple = new KeyTuple<ushort, ushort, sbyte>((ushort)x, (ushort)y, (sbyte)z);
            if (Decorations[(short)trueSceneID].ContainsKey(keyTuple))
            {
                // This replaces the array reference. The stored object changes because
                // DecorationPositionData is a class.
                Decorations[(short)trueSceneID][keyTuple].meta = meta;
            }
        }

        [IgnoreFormat]
        public Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>> FarmingInfo => farmingInfo ?? (farmingInfo = new Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>>());
        [Index(6)] public virtual Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>> farmingInfo { get; set; } = new Dictionary<short, Dictionary<KeyTuple<ushort, ushort>, byte>>();
        
        [IgnoreFormat]
        public Dictionary<int, byte[]> Progress => progress ?? (progress = new Dictionary<int, byte[]>());
        [Index(7)] public virtual Dictionary<int, byte[]> progress { get; set; } = new Dictionary<int, byte[]>();

        [IgnoreFormat]
        public Dictionary<int, SerializedVector2> HousePortalSpots => housePortalSpots ?? (housePortalSpots = new Dictionary<int, SerializedVector2>());
        [Index(8)] public virtual Dictionary<int, SerializedVector2> housePortalSpots { get; set; } = new Dictionary<int, SerializedVector2>();

        /// <summary>
        /// No lazy accessor guards these lists, unlike the dictionaries above.
        /// </summary>
        [Index(9)] public virtual IList<AnimalPositionData> animals { get; set; } = new List<AnimalPositionData>();
        [Index(10)] public virtual IList<PetPositionData> pets { get; set; } = new List<PetPositionData>();

        [Index(11)] public virtual int orbs { get; set; }

        [Index(12)] public virtual int tickets { get; set; } 
    }
}
