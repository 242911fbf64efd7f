// Stand-in for the Unity engine (UnityEngine, UnityEngine.EventSystems, TMPro), not Unity itself: only the members that the
// game's scripts, the example and the tests call, so that they run under .NET. A GameObject starts inactive, as an object of
// a scene that is not loaded yet; SetActive(true) sends Awake once, then OnEnable; SetActive(false) sends OnDisable.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    /// <summary>
    /// Unlike Unity, this Object has no == overload, so a null check catches only real null
    /// references, not destroyed objects.
    /// </summary>
    public class Object
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public string name { get; set; }

        /// <summary>
        /// The clone is always inactive here and gets no Awake, whereas Unity's clone of an active
        /// original is active and awakened. Nested serializable objects end up shared between
        /// original and copy here, while Unity copies them.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Component
        {
            var copy = new GameObject(original.gameObject.name + "(Clone)");
            var map = new Dictionary<object, object> { [original.gameObject] = copy };
            foreach (var component in original.gameObject.GetComponents<Component>())
                map[component] = copy.Add((Component)component.MemberwiseClone());
            foreach (var component in copy.GetComponents<Component>())
                foreach (var field in Fields(component.GetType()))
                {
                    var value = field.GetValue(component);
                    if (value is IList list && value.GetType().IsGenericType)
                    {
                        var items = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) items.Add(item != null && map.TryGetValue(item, out var mapped) ? mapped : item);
                        field.SetValue(component, items);
                    }
                    else if (value != null && map.TryGetValue(value, out var mapped)) field.SetValue(component, mapped);
                }
            return (T)map[original];
        }

        internal static IEnumerable<FieldInfo> Fields(Type type) =>
            type == null ? Enumerable.Empty<FieldInfo>() : type.GetFields(Declared).Concat(Fields(type.BaseType));

        internal static FieldInfo Field(Type type, string name) => Fields(type).First(field => field.Name == name);

        internal static void Send(object target, string message)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, Declared, Type.EmptyTypes);
                if (method == null) continue;
                method.Invoke(target, null);
                return;
            }
        }

        internal static T Fill<T>(T target)
        {
            foreach (var field in Fields(target.GetType()))
            {
                var type = field.FieldType;
                if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsDefined(typeof(NonSerializedAttribute))
                    && field.GetValue(target) == null && type != typeof(string) && !type.IsSubclassOf(typeof(Object))
                    && type.IsDefined(typeof(SerializableAttribute), false))
                    field.SetValue(target, Fill(type.IsGenericType ? Activator.CreateInstance(type) : RuntimeHelpers.GetUninitializedObject(type)));
            }
            return target;
        }
    }

    /// <summary>What Unity's scene and asset loading does with serialized fields; "a.b" reaches into a nested one.</summary>
    public static class SerializedFields
    {
        public static T With<T>(this T target, string path, object value)
        {
            var dot = path.LastIndexOf('.');
            var owner = dot < 0 ? target : target.Read<object>(path[..dot]);
            Object.Field(owner.GetType(), path[(dot + 1)..]).SetValue(owner, value);
            return target;
        }

        public static T Read<T>(this object target, string path) =>
            (T)path.Split('.').Aggregate(target, (owner, name) => Object.Field(owner.GetType(), name).GetValue(owner));
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unlike Unity, creating an asset here sends neither Awake nor OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => Fill(new T());
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _awoken;

        /// <summary>
        /// Unity's new GameObject starts active.
        /// </summary>
        public GameObject(string name) => this.name = name;

        public bool activeSelf { get; private set; }

        public T AddComponent<T>() where T : Component, new() => (T)Add(Fill(new T()));

        internal Component Add(Component component)
        {
            component.gameObject = this;
            _components.Add(component);
            return component;
        }

        public List<T> GetComponents<T>() => _components.OfType<T>().ToList();

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            activeSelf = value;
            var awake = value && !_awoken;
            _awoken = true;
            foreach (var component in _components.ToList())
            {
                if (awake) Send(component, "Awake");
                Send(component, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class MonoBehaviour : Component { }
    public class RectTransform : Component { }
    public class Sprite : Object { }

    public static class Mathf
    {
        public static int Max(int a, int b) => Math.Max(a, b);
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static int CeilToInt(float value) => (int)Math.Ceiling(value);
        public static int FloorToInt(float value) => (int)Math.Floor(value);
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), Options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, Options);

        public static void FromJsonOverwrite(string json, object target)
        {
            foreach (var property in JsonDocument.Parse(json).RootElement.EnumerateObject())
            {
                var field = Object.Field(target.GetType(), property.Name);
                // A JSON key with no matching field throws here, while Unity's FromJsonOverwrite
                // skips it.
                field.SetValue(target, property.Value.Deserialize(field.FieldType, Options));
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour { public string text { get; set; } }
}
