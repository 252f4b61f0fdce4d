// Stand-in for UnityEngine's Resources (engine absent): an in-memory registry of assets by path, filled by scenes, data or tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        // Path -> the assets under it, in registration order (one path may hold assets of several types).
        static readonly Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);

        static string Normalize(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }
            return path.Replace('\\', '/').Trim('/');
        }

        // Stand-in only (the engine packs the Resources folders at build time): makes asset loadable at
        // path, e.g. "Materials/Outline". An asset of the same type already at that path is replaced.
        public static void Register(string path, Object asset)
        {
            if (asset == null)
            {
                throw new ArgumentNullException(nameof(asset));
            }
            string key = Normalize(path);
            List<Object> list;
            if (!assets.TryGetValue(key, out list))
            {
                list = new List<Object>();
                assets[key] = list;
            }
            list.RemoveAll(o => o == null || o.GetType() == asset.GetType());
            list.Add(asset);
        }

        // The asset of type T at exactly this path, or null when none is there.
        public static T Load<T>(string path) where T : Object
        {
            List<Object> list;
            if (!assets.TryGetValue(Normalize(path), out list))
            {
                return null;
            }
            return list.OfType<T>().FirstOrDefault(o => o != null);
        }

        // Every asset of type T at the path or in the folders under it; "" means all.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Normalize(path);
            return assets
                .Where(pair => folder.Length == 0
                    || string.Equals(pair.Key, folder, StringComparison.OrdinalIgnoreCase)
                    || pair.Key.StartsWith(folder + "/", StringComparison.OrdinalIgnoreCase))
                .OrderBy(pair => pair.Key, StringComparer.OrdinalIgnoreCase)
                .SelectMany(pair => pair.Value.OfType<T>())
                .Where(o => o != null)
                .ToArray();
        }

        // Nothing is held that is not in use, so the operation is done at once.
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
