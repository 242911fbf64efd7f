/*
 * An asset holding one shared value, read through Object and replaced with SetObject;
 * SafeGetObject gives the default when the asset itself is null.
 */
namespace Rentetor.Tools.References
{
    public class Reference<T> : RentetorScriptableObject
    {
        [UnityEngine.SerializeField] private T _object;

        public T Object => _object;

        public void SetObject(T value) => _object = value;
    }

    public static class ReferenceExtensions
    {
        public static T SafeGetObject<T>(this Reference<T> reference) => reference.IsNull() ? default : reference.Object;
    }
}
