namespace Wish
{
    /// <summary>
    /// State of a farm tile as sent with TileManager.onFarm, cast to a byte; the values match
    /// FarmingTileInfo.
    /// </summary>
    public enum FarmTileType : byte
    {
        Blank,
        Farmable,
        Hoed,
        Watered
    }
}
