using System;

namespace Wish
{
    /// <summary>
    /// Item data of a pet; its items are PetItems, which carry the pet's own data.
    /// </summary>
    [Serializable]
    public class PetData : ItemData
    {
    }
}
