using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace Wish
{
    /// <summary>
    /// Every item's data by id, built once from the item table (Data/Items.json, shipped inside
    /// the assembly). Each entry names its data class in "type" and sets that class's fields by
    /// name; "name" is the asset's name. A field holding an asset (the held-item prefab, art)
    /// names its Resources path and is loaded from there when the data is read; an item without
    /// an icon gets a blank one.
    /// </summary>
    public static class ItemDatabase
    {
        private static Dictionary<int, ItemData> _items;
        private static Dictionary<string, int> _ids;
        private static Dictionary<ItemData, List<KeyValuePair<FieldInfo, string>>> _assetPaths;
        private static Sprite _blankIcon;

        private static Dictionary<int, ItemData> Items
        {
            get
            {
                if (_items == null)
                {
                    ConstructDatabase();
                }
                return _items;
            }
        }

        public static void ConstructDatabase()
        {
            _items = new Dictionary<int, ItemData>();
            _ids = new Dictionary<string, int>();
            _assetPaths = new Dictionary<ItemData, List<KeyValuePair<FieldInfo, string>>>();
            if (!_blankIcon)
            {
                _blankIcon = Sprite.Create(new Texture2D(24, 24), new Rect(0, 0, 24, 24), new Vector2(0.5f, 0.5f));
            }
            Assembly assembly = typeof(ItemDatabase).Assembly;
            using (Stream stream = assembly.GetManifestResourceStream("Wish.Data.Items.json"))
            using (JsonDocument table = JsonDocument.Parse(stream))
            {
                foreach (JsonElement entry in table.RootElement.EnumerateArray())
                {
                    Type type = assembly.GetType("Wish." + entry.GetProperty("type").GetString(), true);
                    ItemData data = (ItemData)ScriptableObject.CreateInstance(type);
                    foreach (JsonProperty property in entry.EnumerateObject())
                    {
                        if (property.Name == "type")
                        {
                            continue;
                        }
                        if (property.Name == "name")
                        {
                            data.name = property.Value.GetString();
                            continue;
                        }
                        FieldInfo field = type.GetField(property.Name, BindingFlags.Public | BindingFlags.Instance);
                        if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                        {
                            if (!_assetPaths.ContainsKey(data))
                            {
                                _assetPaths[data] = new List<KeyValuePair<FieldInfo, string>>();
                            }
                            _assetPaths[data].Add(new KeyValuePair<FieldInfo, string>(field, property.Value.GetString()));
                            continue;
                        }
                        object value = field.FieldType.IsEnum
                            ? Enum.Parse(field.FieldType, property.Value.GetString())
                            : JsonSerializer.Deserialize(property.Value.GetRawText(), field.FieldType, new JsonSerializerOptions { IncludeFields = true });
                        field.SetValue(data, value);
                    }
                    if (!data.icon)
                    {
                        data.icon = _blankIcon;
                    }
                    _items[data.id] = data;
                    _ids[data.name] = data.id;
                }
            }
        }

        public static bool ValidID(int id)
        {
            return Items.ContainsKey(id);
        }

        /// <summary>
        /// The id of the item with that name, or -1.
        /// </summary>
        public static int GetID(string name)
        {
            if (_ids == null)
            {
                ConstructDatabase();
            }
            return _ids.TryGetValue(name, out int id) ? id : -1;
        }

        /// <summary>
        /// Null for an id that is not in the table.
        /// </summary>
        public static ItemData GetItemData(int id)
        {
            Items.TryGetValue(id, out ItemData data);
            if (data != null)
            {
                LoadAssets(data);
            }
            return data;
        }

        /// <summary>
        /// Loads each named asset that is not loaded yet (or was destroyed with its scene).
        /// </summary>
        private static void LoadAssets(ItemData data)
        {
            if (!_assetPaths.TryGetValue(data, out List<KeyValuePair<FieldInfo, string>> paths))
            {
                return;
            }
            foreach (KeyValuePair<FieldInfo, string> path in paths)
            {
                if ((UnityEngine.Object)path.Key.GetValue(data) == null)
                {
                    foreach (UnityEngine.Object asset in Resources.LoadAll<UnityEngine.Object>(path.Value))
                    {
                        if (path.Key.FieldType.IsInstanceOfType(asset))
                        {
                            path.Key.SetValue(data, asset);
                            break;
                        }
                    }
                }
            }
        }

        public static ItemData GetItemData(Item item)
        {
            return GetItemData(item.ID());
        }

        public static T GetItemData<T>(int id) where T : ItemData
        {
            return GetItemData(id) as T;
        }

        public static T GetItemData<T>(Item item) where T : ItemData
        {
            return GetItemData(item.ID()) as T;
        }
    }
}
