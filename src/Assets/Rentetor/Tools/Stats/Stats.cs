/*
 * A statistic is an asset identified by its name. The table keeps integer counts per item and
 * statistic, which are loaded, saved and cleared as JSON through the saveable interface.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.Stats
{
    public class Statistic : RentetorScriptableObject { }

    public abstract class SaveableIntStatTableAsset<T> : RentetorScriptableObject, ISaveable where T : UnityEngine.Object
    {
        [Serializable]
        private class Entry
        {
            public string item;
            public string statistic;
            public int value;
        }

        [Serializable]
        private class Data
        {
            public List<Entry> entries = new List<Entry>();
        }

        [NonSerialized] private Data _data = new Data();

        public bool TryGetStat(T item, Statistic statistic, out int value)
        {
            // Items and statistics are matched by asset name, not by reference, so saved counts
            // still apply to reloaded assets.
            var entry = _data.entries.Find(e => e.item == item.Safe()?.name && e.statistic == statistic.Safe()?.name);
            // With no matching entry, the count is 0 and the method returns false.
            value = entry?.value ?? 0;
            return entry != null;
        }

        public string Serialize() => JsonUtility.ToJson(_data);
        public void Deserialize(string json) => _data = JsonUtility.FromJson<Data>(json);
        public void Clear() => _data = new Data();
    }
}
