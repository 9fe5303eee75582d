// Stand-in for Unity's Resources (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // The game's Resources folder is not here. Art loads as a blank placeholder named after the
    // asset (the file part of the path): a 4x4 clear Texture2D, a Sprite over one, a Material, an
    // AudioClip of length 0, a RuntimeAnimatorController. Prefabs (GameObject) and text files
    // (TextAsset) have no content here, so they load as null unless the host or a test registered
    // one with RegisterPrefab.
    // As in Unity, loading the same asset again gives the same object until it is unloaded.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        // Hook for the host and tests (not Unity's): makes Load(path) return this object (e.g. a
        // prefab GameObject built in code, or a TextAsset); null removes the registration.
        public static void RegisterPrefab(string path, Object prefab)
        {
            if (prefab == null)
            {
                s_Registered.Remove(path);
            }
            else
            {
                s_Registered[path] = prefab;
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || systemTypeInstance == null)
            {
                return null;
            }
            Object registered;
            if (s_Registered.TryGetValue(path, out registered) && registered != null
                && systemTypeInstance.IsInstanceOfType(registered))
            {
                return registered;
            }

            string key = systemTypeInstance.FullName + "|" + path;
            Object loaded;
            if (s_Loaded.TryGetValue(key, out loaded) && loaded != null)
            {
                return loaded;
            }
            loaded = CreatePlaceholder(path, systemTypeInstance);
            if (loaded != null)
            {
                s_Loaded[key] = loaded;
            }
            return loaded;
        }

        // The asset is forgotten; a later Load makes a new one.
        public static void UnloadAsset(Object assetToUnload)
        {
            if (ReferenceEquals(assetToUnload, null))
            {
                return;
            }
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Object> pair in s_Loaded)
            {
                if (ReferenceEquals(pair.Value, assetToUnload))
                {
                    keys.Add(pair.Key);
                }
            }
            foreach (string key in keys)
            {
                s_Loaded.Remove(key);
            }
        }

        // Forgets loaded assets that have been destroyed.
        public static AsyncOperation UnloadUnusedAssets()
        {
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, Object> pair in s_Loaded)
            {
                if (pair.Value == null)
                {
                    keys.Add(pair.Key);
                }
            }
            foreach (string key in keys)
            {
                s_Loaded.Remove(key);
            }
            return new AsyncOperation();
        }

        private static Object CreatePlaceholder(string path, Type type)
        {
            string assetName = path;
            int slash = path.LastIndexOf('/');
            if (slash >= 0)
            {
                assetName = path.Substring(slash + 1);
            }

            Object asset = null;
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                asset = new Texture2D(4, 4, TextureFormat.RGBA32, false);
            }
            else if (type == typeof(Sprite))
            {
                Texture2D texture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                texture.name = assetName;
                asset = Sprite.Create(texture, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Material))
            {
                asset = new Material(Shader.Find("Standard"));
            }
            else if (type == typeof(AudioClip))
            {
                asset = new AudioClip();
            }
            else if (type == typeof(RuntimeAnimatorController))
            {
                asset = new RuntimeAnimatorController();
            }
            if (asset != null)
            {
                asset.name = assetName;
            }
            return asset;
        }
    }
}
