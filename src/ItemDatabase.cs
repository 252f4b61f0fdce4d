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
    /// name; "name" is the asset's name.
    /// </summary>
    public static class ItemDatabase
    {
        private static Dictionary<int, ItemData> _items;
        private static Dictionary<string, int> _ids;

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
                        object value = field.FieldType.IsEnum
                            ? Enum.Parse(field.FieldType, property.Value.GetString())
                            : JsonSerializer.Deserialize(property.Value.GetRawText(), field.FieldType, new JsonSerializerOptions { IncludeFields = true });
                        field.SetValue(data, value);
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
            return data;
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
