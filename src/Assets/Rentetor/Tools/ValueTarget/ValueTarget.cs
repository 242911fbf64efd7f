/*
 * Components that hold a value for other scripts to display, with setters that do nothing when the
 * target is missing.
 */
using UnityEngine;

namespace Rentetor.Tools.ValueTarget
{
    public abstract class Target<T> : MonoBehaviour
    {
        public T Value { get; set; }
    }

    public class BoolTarget : Target<bool> { }

    public class IntTarget : Target<int> { }

    public static class TargetExtensions
    {
        public static void SafeSetValue<T>(this Target<T> target, T value)
        {
            if (target.IsNotNull()) target.Value = value;
        }

        public static void SafeSetValueIfChange<T>(this Target<T> target, T value)
        {
            // Assigns only when the value differs by Equals, so an equal value leaves the target
            // untouched.
            if (target.IsNotNull() && !Equals(target.Value, value)) target.Value = value;
        }
    }
}
