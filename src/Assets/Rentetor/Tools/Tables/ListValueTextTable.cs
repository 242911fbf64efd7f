/*
 * Localized texts kept in parallel with a list asset: the text at index i belongs to the list's
 * item at index i.
 */
using System.Collections.Generic;
using Rentetor.Tools.Localization;
using UnityEngine;
using Values;

namespace Rentetor.Tools.Tables
{
    public abstract class ListValueTextTable<T, TList> : RentetorScriptableObject where TList : ListValue<T>
    {
        [SerializeField] private TList _list;
        [SerializeField] private List<LocalizedStringHandler> _texts;

        /// <summary>
        /// An item missing from the list gives index -1, which SafeGet turns into null, so the
        /// method returns false.
        /// </summary>
        public bool TryGetValue(T item, out LocalizedStringHandler text) => (text = _texts.SafeGet(_list.GetValue.IndexOf(item))) != null;
    }
}
