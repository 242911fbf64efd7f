/*
 * Null-tolerant helpers for Unity objects, lists, text and activation, plus the base asset class
 * and the save interface used across the game's scripts.
 */
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;

namespace Rentetor
{
    public static class ComponentExtensions
    {
        public static void SafeSetGameobjectActive(this Component component, bool active)
        {
            if (component != null) component.gameObject.SetActive(active);
        }
    }
}

namespace Rentetor.Tools
{
    public abstract class RentetorScriptableObject : ScriptableObject { }

    public interface ISaveable
    {
        string Serialize();
        void Deserialize(string json);
        void Clear();
    }

    public static class Extensions
    {
        /// <summary>
        /// Object here is UnityEngine.Object, whose == also treats a destroyed object as null.
        /// </summary>
        public static bool IsNull(this Object obj) => obj == null;
        public static bool IsNotNull(this Object obj) => obj != null;
        public static T Safe<T>(this T obj) where T : Object => obj.IsNull() ? null : obj;

        public static T SafeGet<T>(this IList<T> list, int index = 0) =>
            list != null && index >= 0 && index < list.Count ? list[index] : default;

        /// <summary>
        /// An empty or null list gives index -1, so the result is the default value.
        /// </summary>
        public static T Last<T>(this IList<T> list) => list.SafeGet((list?.Count ?? 0) - 1);
        public static bool IsNullOrEmpty<T>(this IList<T> list) => list == null || list.Count == 0;

        /// <summary>
        /// Steps one place with wrap-around. With 3 items and the item at index 2, forward gives
        /// (2+1)%3 = 0 and backward gives (2+2)%3 = 1. An item not in the list (index -1) gives
        /// index 0 forward and 1 backward.
        /// </summary>
        public static T Cycle<T>(this IList<T> list, T item, bool backward) =>
            list[(list.IndexOf(item) + (backward ? list.Count - 1 : 1)) % list.Count];

        public static string ToCulture(this int value) => value.ToString(CultureInfo.CurrentCulture);

        public static void SafeSetText(this TextMeshProUGUI text, string value)
        {
            if (text.IsNotNull()) text.text = value;
        }
    }
}
