using TMPro;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// One recipe's row in a crafting table's interface: the item it makes, each input with the
    /// amount needed, and a craft button that queues one craft at the table while the player's
    /// inventory holds enough.
    /// </summary>
    public class CraftingPanel : MonoBehaviour
    {
        [SerializeField] private ItemImage _outputImage;
        [SerializeField] private TextMeshProUGUI _outputName;
        [SerializeField] private ItemImage _inputImagePrefab;
        [SerializeField] private Transform _inputContainer;
        [SerializeField] private UnityEngine.UI.Button _craftButton;

        /// <summary>
        /// Shows the recipe and wires the craft button to this table. Called again whenever the
        /// inventory changes, so it rebuilds what it shows.
        /// </summary>
        public void Initialize(CraftingTable craftingTable, Recipe recipe)
        {
            _outputImage.Initialize(recipe.output.item.GenerateItem());
            _outputImage.SetAmount(recipe.output.amount > 1 ? recipe.output.amount.ToString() : "", recipe.output.amount);
            _outputName.text = recipe.output.item.name;

            foreach (Transform child in _inputContainer)
            {
                Destroy(child.gameObject);
            }
            foreach (ItemInfo input in recipe.input)
            {
                ItemImage inputImage = Instantiate(_inputImagePrefab, _inputContainer);
                inputImage.Initialize(input.item.GenerateItem());
                inputImage.SetAmount(input.amount.ToString(), input.amount);
            }

            _craftButton.interactable = craftingTable.CanCraft(recipe, 1, Player.Instance.Inventory);
            _craftButton.onClick.RemoveAllListeners();
            _craftButton.onClick.AddListener(() => craftingTable.Craft(recipe, 1));
        }
    }
}
