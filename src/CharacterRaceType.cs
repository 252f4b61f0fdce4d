namespace Wish
{
    /// <summary>
    /// The races by the names the animation layers use. The values are those of the same races
    /// in Race, because both are compared with the one race byte a character saves: Dauun is
    /// Race.Elf, Canur Race.Amari, Nage Race.Naga and Cirnan Race.Elemental.
    /// </summary>
    public enum CharacterRaceType : byte
    {
        Dauun = Race.Elf,
        Canur = Race.Amari,
        Nage = Race.Naga,
        Cirnan = Race.Elemental
    }
}
