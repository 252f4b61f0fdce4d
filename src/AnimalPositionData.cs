using ZeroFormatter;

namespace Wish
{
    /// <summary>
    /// Saved animal state; Index numbers must not change or be reused.
    /// </summary>
    [ZeroFormattable]
    public class AnimalPositionData
    {
        [Index(0)] public virtual ushort id { get; set; }         //what animal this is
        [Index(1)] public virtual float x { get; set; }           //x position
        [Index(2)] public virtual float y { get; set; }           //y position
        [Index(3)] public virtual short scene { get; set; }       //in what scene the animal is
        [Index(4)] public virtual string name { get; set; }       //animal name
        [Index(5)] public virtual byte hunger { get; set; }       //how hungry the animal is. 0 = full
        /// <summary>
        /// New animals start at 4 rather than 0.
        /// </summary>
        [Index(6)] public virtual float relationship { get; set; } = 4f;  //player-animal relationship
        [Index(7)] public virtual bool droppedItem { get; set; }  //if the animal has dropped its item already. 
        /// <summary>
        /// Separates animals sharing the same id (species).
        /// </summary>
        [Index(8)] public virtual int uniqueID { get; set; }      //unique id for animal
    }
}
