namespace Wish
{
    /// <summary>
    /// The house item: places the player's house once confirmed, and marks the world as having a
    /// placed house, which the farm's quests and the next start read; counts the houses placed,
    /// whose last is the one LuciaCutscene2 leads into, and marks the character as having placed
    /// it, which that scene's trigger waits on.
    /// </summary>
    public class HousePlaceable : Placeable
    {
        protected override void PlaceDecoration()
        {
            base.PlaceDecoration();
            // The item is used up only when the house was built.
            if (!global::Wish.Player.Instance.Inventory.HasEnough(_itemData.id, 1))
            {
                GameSave.Instance.SetProgressBoolWorld("PlacedHouse", true);
                GameSave.Instance.SetProgressIntWorld("HousesPlaced", GameSave.Instance.GetProgressIntWorld("HousesPlaced") + 1);
                GameSave.Instance.SetProgressBoolCharacter("PlacedHouse", true);
            }
        }
    }
}
