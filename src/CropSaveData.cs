/*
 * Crop state stored in decoration meta; each Index fixes that field's slot in the ZeroFormatter
 * layout.
 */
using ZeroFormatter;

namespace Wish
{
    [ZeroFormattable]
    public class CropSaveData
    {
        [Index(0)] public virtual int dayPlanted { get; set; }
        [Index(2)] public virtual int stage { get; set; }
        [Index(3)] public virtual FertilizerType fertilizerType { get; set; }
        [Index(4)] public virtual bool watered { get; set; }
    }
}
