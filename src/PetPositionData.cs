using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// Saved pet state; unlike animals, relationship is a byte starting at 0 and hunger sits last
    /// in slot 7.
    /// </summary>
    [ZeroFormattable]
    public class PetPositionData
    {
        [Index(0)] public virtual ushort id { get; set; }         //what pet this is
        [Index(1)] public virtual float x { get; set; }           //x position
        [Index(2)] public virtual float y { get; set; }           //y position
        [Index(3)] public virtual short scene { get; set; }       //in what scene the pet is
        [Index(4)] public virtual string name { get; set; }       //pet name
        [Index(5)] public virtual byte relationship { get; set; } //player-pet relationship
        [Index(6)] public virtual int uniqueID { get; set; }      //unique id for pet
        [Index(7)] public virtual byte hunger { get; set; }       //how hungry the pet is. 0 = full
    }
}
