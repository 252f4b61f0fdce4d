namespace Wish
{
    /// <summary>
    /// Marks that a fixed outfit has been loaded onto the player in place of the character's own
    /// styles. While LoadedClothing is set, taking armor off keeps the loaded layers instead of
    /// going back to the character's styles.
    /// </summary>
    public class ClothingLoader : SingletonBehaviour<ClothingLoader>
    {
        public bool LoadedClothing;
    }
}
