using System;

namespace Wish
{
    /// <summary>
    /// Item data of a farm animal; its items are AnimalItems, which carry the animal's own data.
    /// </summary>
    [Serializable]
    public class AnimalData : ItemData
    {
    }
}
