/*
 * Tracks alert level and points in a save-only data object that is created lazily, written as JSON
 * together with the current difficulty's name, and restored on load. Add, Remove, TryLevelUp and
 * the debug setter all notify registered listeners after changing the data. Level requirements
 * come from the difficulty-specific points table when one resolves, otherwise from the default
 * table.
 */
using System;
using Rentetor.MetalSlug.Difficulty;
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.MetalSlug.Alert
{
    [CreateAssetMenu(fileName = "AlertLevelContext", menuName = "MetalSlug/Alert/AlertLevelContext")]
    public class AlertLevelContext : RentetorScriptableObject, ISaveable, IUpdateable
    {
        [Header("Alert Points Table")]
        [SerializeField] private AlertLevelPointsTable _pointsTable;
        [SerializeField] private AlertDifficultyTable _alertTableDifficulty;
        
        [Header("Difficulty")]
        [SerializeField] private DifficultySettingReference _difficulty;
        [SerializeField] private DifficultySettingsList _difficultyList;
        
        [Serializable] 
        private class Data
        {
            public int alertLevel;
            public int alertPoints;
            public string difficulty;
        }
        
        /// <summary>
        /// Not serialized with the asset, so progress exists only in memory and in Serialize
        /// output; SaveData creates it on first access.
        /// </summary>
        [NonSerialized] private Data _data = null;
        private Action _onUpdateCallback;
        
        private Data SaveData => _data ?? (_data = new Data());
        
        public int Level => SaveData.alertLevel;
        public bool IsMaxLevel => Level >= Config.MaxLevel;
        public int Points => SaveData.alertPoints;
        public int PointsToNextLevel => Config.GetRequiredPoints(SaveData.alertLevel);

        public AlertLevelPointsTable Config => !_alertTableDifficulty.IsNull() && _alertTableDifficulty.TryGet(out var table) ? table : _pointsTable;
        
        public void Add(int points) 
        {
            SaveData.alertPoints += points;
            CallUpdateCallback();
        }

        /// <summary>
        /// Uses the entry for the next level. A missing entry gives 0 and refuses the level-up,
        /// which is how the top level stops. Surplus carries over: level 2 with 7 points and 5
        /// required becomes level 3 with 2 points. At most one level is gained per call.
        /// </summary>
        public bool TryLevelUp()
        {
            var reqPoints = Config.GetRequiredPoints(SaveData.alertLevel);
            if (reqPoints <= 0 || SaveData.alertPoints < reqPoints)
                return false;
            SaveData.alertLevel += 1;
            SaveData.alertPoints -= reqPoints;
            CallUpdateCallback();
            return true;
        }

        /// <summary>
        /// Clamps at 0, whereas Add leaves the total unbounded.
        /// </summary>
        public void Remove(int points) {
            SaveData.alertPoints -= points;
            SaveData.alertPoints = Mathf.Max(0, SaveData.alertPoints);
            CallUpdateCallback();
        }

        public void RegisterUpdateCallback(Action callback, bool toggle)
        {
            if (toggle) _onUpdateCallback += callback;
            else _onUpdateCallback -= callback;
        }
        public void CallUpdateCallback() => _onUpdateCallback?.Invoke();
        
        public void DebugForceLevel(bool levelUp)
        {
            var value = levelUp ? 1 : -1;
            SaveData.alertLevel += value;
            SaveData.alertLevel = Mathf.Clamp(SaveData.alertLevel, Config.MinLevel, Config.MaxLevel);
            SaveData.alertPoints = 0;
            CallUpdateCallback();
        }
        
        /// <summary>
        /// Replaces the data without notifying listeners.
        /// </summary>
        public void Clear() => _data = new Data();
        
        public string Serialize()
        {
            SaveData.difficulty = _difficulty.Object.Safe()?.name;
            return JsonUtility.ToJson(SaveData);
        }

        /// <summary>
        /// The saved name goes through TryGetEntry, and its fallback is applied even when the name
        /// is unknown.
        /// </summary>
        public void Deserialize(string json)
        {
            _data = JsonUtility.FromJson<Data>(json);
			_difficultyList.TryGetEntry(SaveData.difficulty, out var setting);
			_difficulty.SetObject(setting);
            CallUpdateCallback();
        }
    }
}
