// Stand-in for the game engine's PlayerPrefs and JsonUtility (UnityEngine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which writes preferences to disk only on Save or when the application quits,
    /// every Set, DeleteKey and DeleteAll call here also calls Save. Save writes the whole store to
    /// a temporary file and then moves it over prefs.json.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, float> floats = new(); public Dictionary<string, string> strings = new(); }
        static Store s;
        static string loadedFrom;
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");
        internal static void Reload() { s = null; }
        static Store S
        {
            get
            {
                var f = FilePath;
                // The store is read again whenever persistentDataPath points at another folder, so
                // changing GAME_DATA_PATH switches to that folder's prefs.json.
                if (s == null || loadedFrom != f)
                {
                    loadedFrom = f;
                    s = File.Exists(f) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(f)) ?? new Store() : new Store();
                }
                return s;
            }
        }
        static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
        public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); S.strings[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);
        public static void DeleteKey(string key) { Remove(key); Save(); }
        public static void DeleteAll() { s = new Store(); loadedFrom = FilePath; Save(); }
        public static void Save()
        {
            var f = FilePath; var tmp = f + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(S, Formatting.Indented));
            File.Move(tmp, f, true);
        }
    }

    /// <summary>
    /// Newtonsoft.Json does the work here, so unlike Unity's JsonUtility, this stub also writes and
    /// reads dictionaries and top-level arrays.
    /// </summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                var list = new List<MemberInfo>();
                for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(Object); bt = bt.BaseType)
                    list.InsertRange(0, bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && (f.Attributes & FieldAttributes.NotSerialized) == 0 && !f.IsInitOnly));
                return list;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = p.Writable = true;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type t)
            {
                var c = base.CreateObjectContract(t);
                if (c.DefaultCreator == null && !t.IsAbstract) c.DefaultCreator = () => Activator.CreateInstance(t, true) ?? System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                return c;
            }
        }
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
    }
}
