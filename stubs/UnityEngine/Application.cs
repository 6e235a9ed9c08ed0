// Stand-in for the Unity engine's application services: Application, Screen, SleepTimeout, SystemInfo, Resources,
// PlayerPrefs (kept in memory) and JsonUtility (Newtonsoft.Json with Unity's field rules).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        // The build number; the game int.Parses it.
        public static string version => "100";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        /// <summary>
        /// Always true in this stub, unlike Unity, where it turns false while the player window
        /// lacks focus.
        /// </summary>
        public static bool isFocused => true;
        public static string absoluteURL { get; private set; } = "";

        public static event Action<string> deepLinkActivated;

        // Nothing is opened: Engine.UrlOpened hears it; the sign-in page (SignInPage, InAppBrowser.cs) answers.
        public static void OpenURL(string url)
        {
            Engine.OpenUrl(url);
            SignInPage.Open(url, false);
        }

        internal static void ActivateDeepLink(string url)
        {
            absoluteURL = url;
            deepLinkActivated?.Invoke(url);
        }

        internal static void Reset()
        {
            deepLinkActivated = null;
            absoluteURL = "";
            targetFrameRate = -1;
            runInBackground = true;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        public static string operatingSystem => RuntimeInformation.OSDescription;
        /// <summary>
        /// A fixed model here, and the type below is always Desktop, whereas Unity reports the
        /// running device's own model and type.
        /// </summary>
        public static string deviceModel => "PC";
        public static DeviceType deviceType => DeviceType.Desktop;
    }

    public static class Resources
    {
        // Every path holds a blank asset (no art here).
        public static T Load<T>(string path) where T : Object => (T)Engine.NewAsset(typeof(T), path);

        /// <summary>
        /// Returns an operation that is already done, with progress 1; Unity actually unloads
        /// unused assets and reports done only once that work finishes.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        internal static void DeleteAll() => prefs.Clear();
    }

    // Unity's rules: public and [SerializeField] fields (no properties) of plain data; missing fields keep their
    // defaults, but a [Serializable] class, array or list is never left null; a null string is written as "" and a
    // null array or list as [].
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            NullValueHandling = NullValueHandling.Include,
        };

        static readonly JsonSerializerSettings reading = new JsonSerializerSettings
        {
            ContractResolver = settings.ContractResolver,
            NullValueHandling = NullValueHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);

        public static T FromJson<T>(string json)
        {
            T value = JsonConvert.DeserializeObject<T>(json, reading);
            if (value != null) Engine.FillData(value, 0);
            return value;
        }

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                => Engine.SerializedFields(objectType).Where(f => Engine.IsData(f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                property.ValueProvider = new NotNull(property.ValueProvider, property.PropertyType);
                return property;
            }
        }

        sealed class NotNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public NotNull(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

            public object GetValue(object target)
            {
                object value = inner.GetValue(target);
                if (value != null) return value;
                if (type == typeof(string)) return "";
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? Activator.CreateInstance(type) : null;
            }

            public void SetValue(object target, object value) => inner.SetValue(target, value);
        }
    }
}
