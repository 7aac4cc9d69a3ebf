// Stand-in for Unity's data APIs: PlayerPrefs (in memory, kept in a file in
// Application.persistentDataPath), JsonUtility and Resources.Load (TextAsset and ScriptableObject
// from the game's Resources folder). Serialization follows Unity's rules (public and
// [SerializeField] fields) and hands the JSON work on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        /// <summary>
        /// Unity also writes PlayerPrefs to disk when the application quits; here only this call
        /// does.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, UnitySerialization.Settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, UnitySerialization.Settings);
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> loaded = new();

        /// <summary>Reads Resources/&lt;path&gt;.* next to the program; null when there is no such file.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (loaded.TryGetValue((typeof(T), path), out Object cached)) return (T)cached;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(full);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            Object asset;
            if (typeof(T) == typeof(TextAsset)) asset = new TextAsset(File.ReadAllText(file));
            else
            {
                // Every type other than TextAsset is built as a ScriptableObject and filled from
                // the file's JSON text, whereas Unity loads the asset as imported.
                asset = ScriptableObject.CreateInstance(typeof(T));
                JsonSerializer.Create(UnitySerialization.Settings).Populate(new JsonTextReader(new StringReader(File.ReadAllText(file))), asset);
            }
            asset.name = Path.GetFileName(path);
            return (T)(loaded[(typeof(T), path)] = asset);
        }
    }

    /// <summary>Unity's serialization rules on top of Newtonsoft.Json.</summary>
    internal sealed class UnitySerialization : DefaultContractResolver
    {
        public static readonly JsonSerializerSettings Settings = new()
        {
            ContractResolver = new UnitySerialization(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new PlaceholderAssetConverter() }
        };

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                members.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = property.Writable = true;
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(Type.EmptyTypes) == null)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }
    }

    /// <summary>Art named in data (sprites, clips) is not shipped: the name gives a blank placeholder.</summary>
    internal sealed class PlaceholderAssetConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) =>
            typeof(Object).IsAssignableFrom(objectType) && !typeof(ScriptableObject).IsAssignableFrom(objectType) && !typeof(Component).IsAssignableFrom(objectType);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null) return null;
            var asset = (Object)Activator.CreateInstance(objectType, true);
            asset.name = (string)reader.Value;
            return asset;
        }

        /// <summary>
        /// Unity's JsonUtility writes a reference to an engine object as its instance ID. Here the
        /// name is written instead, and it is read back as a new blank object with that name.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((Object)value)?.name);
    }
}
