/*
 * An asset holding a serialized list; GetValue returns that list itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Values
{
    public class ListValue<T> : ScriptableObject
    {
        [SerializeField] private List<T> _value;

        public List<T> GetValue => _value;

        public bool Contains(T item) => _value.Contains(item);
    }
}
