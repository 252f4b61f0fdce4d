using Sirenix.OdinInspector;
using UnityEngine;

/// <summary>
/// Identifies shop stock categories by vendor and size, numbered explicitly from 0 to 13 so stored
/// values stay stable.
/// </summary>
public enum SaleType
{
    GeneralStoreSeeds = 0,
    GeneralStoreSmall = 1,
    GeneralStoreMedium = 2,
    GeneralStoreLarge = 3,
    PetStore = 4,
    WithergatePetStore = 5,
    RomanceWagon = 6,
    MountStands = 7,
    WithergateSeeds = 8,
    WithergateSmall = 9,
    WithergateLarge = 10,
    NelvariElvenFurniture = 11,
    NelvariSmallItems = 12,
    Anne = 13        
}
