using System;
using UnityEngine;
using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// Base of every held item. It lives under the player holding it, who calls UseDown1, Use1
    /// (each frame while held) and UseUp1 for the owner and ReceiveUseEvent to replay another
    /// player's use. The base item does nothing when used.
    /// </summary>
    public class UseItem : MonoBehaviour
    {
        private Player _player;

        /// <summary>
        /// The player holding this item: the nearest Player above it.
        /// </summary>
        protected Player player
        {
            get
            {
                if (!_player)
                {
                    _player = GetComponentInParent<Player>();
                }
                return _player;
            }
        }

        /// <summary>
        /// True while a use is under way, such as a swing or a cast.
        /// </summary>
        public virtual bool Using => false;

        /// <summary>
        /// Consumed by right-clicking it in the inventory.
        /// </summary>
        public virtual bool HasConsume => false;

        /// <summary>
        /// Used by right-clicking it in the action bar with the inventory closed.
        /// </summary>
        public virtual bool HasConsumeInActionBar => false;

        public virtual void UseDown1()
        {
        }

        public virtual void Use1()
        {
        }

        public virtual void UseUp1()
        {
        }

        /// <summary>
        /// Consumes the item in inventory slot slot; only items with HasConsume are asked.
        /// </summary>
        public virtual void Consume(int slot)
        {
        }

        /// <summary>
        /// Replays a use sent by another player: offset is where they aimed, meta any extra data.
        /// </summary>
        public virtual void ReceiveUseEvent(Vector2 offset, byte[] meta)
        {
        }

        /// <summary>
        /// Reads use-event data. False, with value left default, when meta is empty or unreadable.
        /// </summary>
        public static bool DeserializeMeta<T>(byte[] meta, out T value)
        {
            value = default(T);
            if (meta == null || meta.Length == 0)
            {
                return false;
            }
            try
            {
                value = ZeroFormatterSerializer.Deserialize<T>(meta);
            }
            catch (Exception e)
            {
                Debug.Log(e);
                value = default(T);
                return false;
            }
            return value != null;
        }
    }
}
