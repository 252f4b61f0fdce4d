/*
 * Builds crafting recipes and a crafting table prefab entirely in code. Recipes are created lazily
 * as ScriptableObject instances and cached in static fields, so every table built shares the same
 * Recipe objects. CraftingTablePrefab assembles the table, its world UI and panel UI, and builds
 * the panel and bubble prefabs. It injects them into private fields through SceneFields.Set, which
 * binds by name, so each string must match a field on the target component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Wish
{
    /// <summary>
    /// The recipes and the crafting table prefab: the table with its animator, its world sliders
    /// and finished-item bubbles, and its panel (recipe rows, queue images, cancel and close).
    /// </summary>
    public static class CraftingScene
    {
        /// <summary>
        /// The character progress flag that unlocks the bread recipe.
        /// </summary>
        public const string BakingFlag = "LearnedBaking";

        /// <summary>
        /// Cached recipes, null until first read through their properties.
        /// </summary>
        private static Recipe _planks;
        private static Recipe _bread;

        /// <summary>
        /// Two logs make one wood plank in six minutes of game time (0.1 h).
        /// </summary>
        public static Recipe Planks
        {
            get
            {
                // The first read creates the recipe and later reads return the same instance, so
                // any edit to it is seen by every holder.
                if (_planks == null)
                {
                    _planks = NewRecipe("WoodPlankRecipe", 2003, 1, 0.1f, new List<ItemInfo> { Info(2002, 2) });
                }
                return _planks;
            }
        }

        /// <summary>
        /// Three wheat make one bread, a meal, in half an hour, once baking is learned.
        /// </summary>
        public static Recipe Bread
        {
            get
            {
                if (_bread == null)
                {
                    // A new Progress instance is made here with BakingFlag as both its name and
                    // its id, rather than being loaded from an asset.
                    _bread = NewRecipe("BreadRecipe", 3032, 1, 0.5f, new List<ItemInfo> { Info(11000, 3) });
                    _bread.isMeal = true;
                    Progress baking = ScriptableObject.CreateInstance<Progress>();
                    baking.name = BakingFlag;
                    baking.progressID = BakingFlag;
                    _bread.characterProgressTokens.Add(baking);
                }
                return _bread;
            }
        }

        private static Recipe NewRecipe(string name, int output, int amount, float hours, List<ItemInfo> input)
        {
            // The input list is stored by reference, not copied, and hoursToCraft is taken as
            // given.
            Recipe recipe = ScriptableObject.CreateInstance<Recipe>();
            recipe.name = name;
            recipe.output = Info(output, amount);
            recipe.input = input;
            recipe.hoursToCraft = hours;
            return recipe;
        }

        private static ItemInfo Info(int id, int amount)
        {
            // Resolves the item data by id and keeps the requested amount alongside it.
            return new ItemInfo { item = ItemDatabase.GetItemData(id), amount = amount };
        }

        /// <summary>
        /// One recipe row: output image and name, a container of input images, a craft button.
        /// </summary>
        public static CraftingPanel CraftingPanelPrefab(ItemImage itemImagePrefab)
        {
            // The one ItemImage prefab serves both as the instantiated output image and as the
            // template stored in _inputImagePrefab for the input images.
            GameObject root = Engine.Prefab("CraftingPanel");
            // The RectTransform is added before any children, so the children sit under a UI
            // transform.
            root.AddComponent<RectTransform>();
            CraftingPanel panel = root.AddComponent<CraftingPanel>();
            ItemImage output = Object.Instantiate(itemImagePrefab, root.transform);
            output.name = "Output";
            SceneFields.Set(panel, "_outputImage", output);
            SceneFields.Set(panel, "_outputName", SceneFields.Text("OutputName", root.transform));
            SceneFields.Set(panel, "_inputImagePrefab", itemImagePrefab);
            SceneFields.Set(panel, "_inputContainer", SceneFields.Child("Inputs", root.transform).transform);
            SceneFields.Set(panel, "_craftButton", SceneFields.Button("Craft", root.transform));
            return panel;
        }

        public static CraftingNotificationBubble BubblePrefab()
        {
            GameObject root = Engine.Prefab("CraftingBubble");
            root.AddComponent<RectTransform>();
            CraftingNotificationBubble bubble = root.AddComponent<CraftingNotificationBubble>();
            bubble.notificationImage = SceneFields.Image("Icon", root.transform);
            bubble.notificationText = SceneFields.Text("Count", root.transform);
            return bubble;
        }

        /// <summary>
        /// The crafting table making planks and bread.
        /// </summary>
        public static CraftingTable CraftingTablePrefab()
        {
            // Size and placement size are both 12x6, and the footprint is built from size.
            GameObject root = Engine.Prefab("CraftingTable");
            root.AddComponent<Animator>();
            CraftingTable table = root.AddComponent<CraftingTable>();
            table.size = new Vector2Int(12, 6);
            table.placementSize = new Vector2Int(12, 6);
            // Passing false keeps the Graphics child's default local transform under the root.
            new GameObject("Graphics", typeof(SpriteRenderer)).transform.SetParent(root.transform, false);
            SceneFields.Footprint(root, table.size);

            GameObject world = SceneFields.Child("WorldUI", root.transform);
            GameObject ui = SceneFields.Child("CraftingPanelUI", root.transform);
            CraftingUI craftingUI = ui.AddComponent<CraftingUI>();
            craftingUI.notificationContainer = SceneFields.Child("Bubbles", world.transform).transform;
            craftingUI.worldProgressSlider = SceneFields.Child("WorldProgress", world.transform).AddComponent<Slider>();
            craftingUI.screenProgressSlider = SceneFields.Child("Progress", ui.transform).AddComponent<Slider>();
            craftingUI.craftingPane = SceneFields.Child("Recipes", ui.transform).transform;
            craftingUI.cancelButton = SceneFields.Button("Cancel", ui.transform);
            craftingUI.closeButton = SceneFields.Button("Close", ui.transform);
            // One ItemImage template is shared by the queue images and the recipe panel prefab.
            ItemImage itemImagePrefab = SceneFields.ItemImagePrefab();
            craftingUI.craftingQueueImages = new List<ItemImage>();
            GameObject queue = SceneFields.Child("Queue", ui.transform);
            // Builds four queue slots, held in craftingQueueImages in order from Queued0 to
            // Queued3.
            for (int i = 0; i < 4; i++)
            {
                ItemImage image = Object.Instantiate(itemImagePrefab, queue.transform);
                image.name = "Queued" + i;
                craftingUI.craftingQueueImages.Add(image);
            }

            SceneFields.Set(table, "ui", ui);
            SceneFields.Set(table, "craftingUI", craftingUI);
            SceneFields.Set(table, "_craftingPanelPrefab", CraftingPanelPrefab(itemImagePrefab));
            SceneFields.Set(table, "_notificationBubblePrefab", BubblePrefab());
            // Reading both properties here creates the recipes when the first table is built.
            SceneFields.Set(table, "_craftingRecipes", new List<Recipe> { Planks, Bread });
            return table;
        }
    }
}
