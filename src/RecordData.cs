using System;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// A record's item data: the music a record player plays from it.
    /// </summary>
    [Serializable]
    public class RecordData : ItemData
    {
        public AudioClip recordMusic;
    }
}
