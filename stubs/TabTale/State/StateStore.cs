// Replacement for the publisher framework's local state database (the framework is not available here).
using System.IO;
using LitJson;
using UnityEngine;

namespace TabTale
{
    /// <summary>
    /// The local store of every state model: one JSON object in persistentDataPath/DB/game.db whose
    /// members are the states, keyed by their state name. Each read and write goes to the file, so
    /// models made at different times (or after the file was deleted) see the same store.
    /// </summary>
    internal static class StateStore
    {
        public static string FilePath
        {
            get { return Application.persistentDataPath + "/DB/game.db"; }
        }

        /// <summary>The state's JSON, or null when the store has no state of that name.</summary>
        public static string Read(string stateName)
        {
            JsonData root = ReadRoot();
            if (root == null || !root.ContainsKey(stateName))
            {
                return null;
            }
            JsonData state = root[stateName];
            return state == null ? null : state.ToJson();
        }

        public static void Write(string stateName, string json)
        {
            JsonData root = ReadRoot();
            if (root == null)
            {
                root = new JsonData();
                root.SetJsonType(JsonType.Object);
            }
            root[stateName] = JsonMapper.ToObject(json);

            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, root.ToJson());
        }

        private static JsonData ReadRoot()
        {
            string path = FilePath;
            if (!File.Exists(path))
            {
                return null;
            }
            string text = File.ReadAllText(path);
            if (string.IsNullOrEmpty(text.Trim()))
            {
                return null;
            }
            try
            {
                JsonData root = JsonMapper.ToObject(text);
                return root.IsObject ? root : null;
            }
            catch (JsonException e)
            {
                Debug.LogError("[StateStore] " + path + " is not a JSON object, starting from an empty store: " + e.Message);
                return null;
            }
        }
    }
}
