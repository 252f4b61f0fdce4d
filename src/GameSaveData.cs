/*
 * The root of a save, pairing the character state with the world state.
 */
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class GameSaveData
    {
        [Index(0)] public virtual CharacterData characterData { get; set; }
        [Index(1)] public virtual WorldData worldData { get; set; }
    }
}
