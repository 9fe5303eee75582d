// Stand-in for Unity's PlayerPrefs (engine not available here).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The preferences store, kept in the real file $GAME_DATA_PATH/playerprefs.json (a JSON object
    /// of key to value), loaded on first use.
    /// </summary>
    public class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_Values;
        private static string s_LoadedFrom;

        private static string filePath
        {
            get { return Path.Combine(Application.dataRoot, "playerprefs.json"); }
        }

        private static Dictionary<string, JsonElement> values
        {
            get
            {
                string path = filePath;
                if (s_Values == null || s_LoadedFrom != path)
                {
                    s_LoadedFrom = path;
                    s_Values = Load(path);
                }
                return s_Values;
            }
        }

        // The next use reads the file again.
        internal static void DropCache()
        {
            s_Values = null;
            s_LoadedFrom = null;
        }

        private static Dictionary<string, JsonElement> Load(string path)
        {
            Dictionary<string, JsonElement> result = new Dictionary<string, JsonElement>();
            if (!File.Exists(path))
            {
                return result;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty property in document.RootElement.EnumerateObject())
                    {
                        result[property.Name] = property.Value.Clone();
                    }
                }
            }
            catch (JsonException e)
            {
                Debug.LogWarning("PlayerPrefs: " + path + " could not be read (" + e.Message + "); starting empty.");
            }
            return result;
        }

        /// <summary>The int stored under key, or defaultValue when there is none (or it is not an int).</summary>
        public static int GetInt(string key, int defaultValue)
        {
            JsonElement value;
            int result;
            if (key != null && values.TryGetValue(key, out value) && value.ValueKind == JsonValueKind.Number
                && value.TryGetInt32(out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>Stores the int and writes the file at once (Unity writes at exit; here every change is kept).</summary>
        public static void SetInt(string key, int value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        /// <summary>Removes every key, and the file's content with them.</summary>
        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        /// <summary>Writes the store to its file.</summary>
        public static void Save()
        {
            Dictionary<string, JsonElement> current = values;
            string path = filePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, JsonElement> pair in current)
                {
                    writer.WritePropertyName(pair.Key);
                    pair.Value.WriteTo(writer);
                }
                writer.WriteEndObject();
            }
        }
    }
}
