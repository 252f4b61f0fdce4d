/*
 * Base for spell items: Using reports Casting, and SpellEvent forwards to the player's static
 * event for its slot.
 */
using UnityEngine;

namespace Wish
{
    public class SpellUseItem : Weapon
    {
        [SerializeField]
        protected float manaCost;
        public bool Casting { get; protected set; }
        public byte SpellSlot { get; set; }
        
        public override bool Using => Casting;

        protected void SpellEvent(Vector2 offset, byte[] meta = null)
        {
            // Only slots 1 and 2 raise an event; any other SpellSlot, including the default 0,
            // raises none.
            switch (SpellSlot)
            {
                case 1:
                    Player.spell1Event?.Invoke(offset, meta);
                    break;
                case 2:
                    Player.spell2Event?.Invoke(offset, meta);
                    break;
            }
        }
    }
}
