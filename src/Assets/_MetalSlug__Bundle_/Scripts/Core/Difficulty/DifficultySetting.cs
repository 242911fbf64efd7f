/*
 * Difficulty levels are assets known by their asset name, grouped in list assets and held as the
 * current choice in reference assets. Menus change that choice through a carousel that steps
 * through the available list, or through a pooled selector. View elements render one difficulty as
 * a completion count, a list position or a localized text. Gameplay tables keep one settings entry
 * per difficulty and resolve the entry for whatever the shared reference currently holds.
 */
using System;
using System.Collections.Generic;
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using Rentetor.Tools.Stats;
using Rentetor.Tools.ValueTarget;
using TMPro;
using UnityEngine;
using Values;

namespace Rentetor.MetalSlug.Difficulty
{
    [CreateAssetMenu(fileName = "DifficultySetting", menuName = "MetalSlug/Difficulty/DifficultySetting")]
    public class DifficultySetting : RentetorScriptableObject, ISelectable
    {
        [SerializeField] private Tools.Localization.LocalizedStringHandler _displayName;

        public string UniqueId => name;
        /// <summary>
        /// Keeps only the text before the first dot of the asset name, so a name without a dot
        /// comes back whole; DisplayName falls back to this when no localized string is set.
        /// </summary>
        public override string ToString() => name.Split('.')[0];
        
        public Sprite Sprite => null;
        public string DisplayName => !_displayName.IsEmpty ? _displayName.GetLocalizedString() : ToString();

        /// <summary>
        /// Stores no callback, so listeners registered here are never notified.
        /// </summary>
        public void RegisterUpdateCallback(Action callback, bool toggle) { }
    }

    [CreateAssetMenu(fileName = "DifficultySettingReference", menuName = "MetalSlug/Difficulty/DifficultySettingReference")]
    public class DifficultySettingReference : Reference<DifficultySetting>
    {
    }

    [CreateAssetMenu(fileName = "DifficultySettingsList", menuName = "MetalSlug/Difficulty/DifficultySettingsList")]
    public class DifficultySettingsList : ListValue<DifficultySetting>
    {
        /// <summary>
        /// Matches on the full asset name (UniqueId), not the trimmed ToString form. On a miss the
        /// out value is still filled from SafeGet(0), so a caller that ignores the result, as
        /// AlertLevelContext.Deserialize does, receives that fallback instead of an unknown name.
        /// </summary>
        public bool TryGetEntry(string id, out DifficultySetting setting)
        {
            foreach (var difficultySetting in GetValue)
            {
                if (difficultySetting.name == id)
                {
                    setting = difficultySetting;
                    return true;
                }
            }

            setting = GetValue.SafeGet(0);
            return false;
        }
    }

    [CreateAssetMenu(fileName = "DifficultyStatTable", menuName = "MetalSlug/Difficulty/DifficultyStatTable")]
    public class DifficultyStatTable : SaveableIntStatTableAsset<DifficultySetting> { }

    public abstract class GameplayDifficultySettings
    {
        public DifficultySetting difficulty;
    }
    
    public abstract class DifficultyTable : RentetorScriptableObject
    {
        public virtual string EditorLabel => name;
    }
    
    public abstract class DifficultyTable<TSetting> : DifficultyTable where TSetting : GameplayDifficultySettings
    {
        [SerializeField] protected DifficultySettingReference _currentDifficulty;
        [SerializeField] protected List<TSetting> _settings;
        
        /// <summary>
        /// Fails when the reference holds no difficulty or when no entry in _settings points at it.
        /// Entries are compared by reference and the first match wins, so a second entry for the
        /// same difficulty is never reached.
        /// </summary>
        protected bool TryGetSettings(out TSetting settings)
        {
            var difficulty = _currentDifficulty.SafeGetObject();
            if(difficulty.IsNull()) {
                settings = default;
                return false;
            }

            foreach (var setting in _settings)
            {
                if (setting.difficulty == difficulty)
                {
                    settings = setting;
                    return true;
                }
            }

            settings = default;
            return false;
        }
    }

    internal class DifficultyCarousel : MonoBehaviour
    {
        [Header("Selection")]
        [SerializeField] private DifficultySettingsList _availableDifficulties;
        [SerializeField] private DifficultySettingsList _unlockedDifficulties;
        [SerializeField] private DifficultySettingReference _selected;
        [SerializeField] private BoolTarget _canValidate;
        
        [Header("Navigation")]
        [SerializeField] private LButton _prevKit;
        [SerializeField] private LButton _nextKit;

        /// <summary>
        /// Created once and cached so one delegate instance is reused for both registering and
        /// unregistering, with no new allocation per call.
        /// </summary>
        private Action _onPrevious;
        private Action _onNext;

        private Action OnPrevious => _onPrevious ?? (_onPrevious = Previous);
        private Action OnNext => _onNext ?? (_onNext = Next);

        /// <summary>
        /// Listeners are attached first, then the stored selection is repaired. With no selection,
        /// the available list supplies a default; with one outside the available list, the last
        /// unlocked difficulty replaces it. SetUp then syncs the buttons and validation.
        /// </summary>
        private void Awake()
        {
            Register(true);
            
            if (_selected.Object.IsNull())
            {
                _selected.SetObject(_availableDifficulties.GetValue.SafeGet());
            }
            else if (!_availableDifficulties.Contains(_selected.Object))
            {
                _selected.SetObject(_unlockedDifficulties.GetValue.Last());
            }
            
            SetUp();
        }
        
        private void OnDestroy() => Register(false);
        
        private void Register(bool toggle)
        {
            _prevKit.Listen(OnPrevious, toggle);
            _nextKit.Listen(OnNext, toggle);
        }
        
        private void Previous() => Cycle(false);
        private void Next() => Cycle(true);
        /// <summary>
        /// Lets the list's Cycle pick the neighbour of the current selection; when it returns the
        /// same difficulty, the reference is left alone and SetUp is skipped.
        /// </summary>
        private void Cycle(bool next)
        {
            var selected = _selected.Object;
            var newSelected = _availableDifficulties.GetValue.Cycle(selected, !next);
            if (selected == newSelected) return;
            _selected.SetObject(newSelected);
            SetUp();
        }
        
        /// <summary>
        /// Previous is interactable only past index 0 and next only before the last index; with
        /// three difficulties, index 0 gives previous off and next on, and index 2 gives the
        /// reverse. A selection missing from the list has index -1, so previous is off.
        /// _canValidate is true only for unlocked difficulties, so a locked one can be shown
        /// without being confirmable.
        /// </summary>
        private void SetUp()
        {
            var selected = _selected.Object;
            var list = _availableDifficulties.GetValue;
            var index = list.IndexOf(selected);
            _prevKit.SafeSetInteractable(index > 0);
            _nextKit.SafeSetInteractable(index < list.Count - 1);
            
            var unlocked = _unlockedDifficulties.Contains(selected);
            _canValidate.SafeSetValueIfChange(unlocked);
        }
    }

    [CreateAssetMenu(fileName = "DifficultyLocalizedTextTable", menuName = "MetalSlug/Difficulty/DifficultyLocalizedTextTable")]
    public class DifficultyLocalizedTextTable : Tools.Tables.ListValueTextTable<DifficultySetting, DifficultySettingsList> { }

    /// <summary>
    /// Plugs the difficulty list, the shared selection reference and a pooler of item views into
    /// the generic selector.
    /// </summary>
    public class DifficultySelector : Selector<DifficultySetting, DifficultySelectorItem>
    {
        [SerializeField] private DifficultySelectorItemPooler _pooler;
        [SerializeField] private DifficultySettingReference _selected;
        [SerializeField] private DifficultySettingsList _list;
        
        protected override ListValue<DifficultySetting> DataSource => _list;
        protected override Reference<DifficultySetting> SelectedItem => _selected;
        protected override Pooler<DifficultySelectorItem> Pooler => _pooler;

        [Serializable] private class DifficultySelectorItemPooler : BehaviourPooler<DifficultySelectorItem> { private DifficultySelectorItemPooler(int count) : base(count) { } }
    }

    public class DifficultySelectorItem : SelectorItem<DifficultySetting>
    {
        [SerializeField] private DifficultySettingUi _ui;

        /// <summary>
        /// Pushes each updated item to the nested UI; a missing UI is skipped.
        /// </summary>
        protected override void OnUpdated() { base.OnUpdated(); if (_ui.IsNotNull()) _ui.SetInstance(_item); }
    }
    
    public class DifficultySettingUi : SelectableUI<DifficultySetting, DifficultySettingReference, DifficultySettingUiElement> { }
    
    public abstract class DifficultySettingUiElement : SelectableUiElement<DifficultySetting> { }
    
    internal class DifficultyCompletionsView : DifficultySettingUiElement
    {
        [SerializeField] private DifficultyStatTable _table;
        [SerializeField] private Statistic _statistic;
        [SerializeField] private IntTarget _target;

        /// <summary>
        /// Shows the stat stored for this difficulty under _statistic, or 0 when there is no
        /// difficulty or the table has no such stat.
        /// </summary>
        protected override void SetUp(DifficultySetting instance) 
        {
            if (instance.IsNull() || !_table.TryGetStat(instance, _statistic, out var warCount))
            {
                _target.SafeSetValueIfChange(0);
                return;
            }
            _target.SafeSetValueIfChange(warCount);
        }
    }
    
    internal class DifficultyIndexView : DifficultySettingUiElement
    {
        [SerializeField] private DifficultySettingsList _allDifficulties;
        [SerializeField] private int _indexOffset;
        [SerializeField] private IntTarget _target;

        /// <summary>
        /// Shows the position in _allDifficulties plus _indexOffset, so offset 1 turns the first
        /// entry into 1. A difficulty not in the list yields -1 plus the offset, while a null
        /// difficulty or a missing or empty list shows 0.
        /// </summary>
        protected override void SetUp(DifficultySetting instance) 
        {
            if (instance.IsNull() || _allDifficulties.IsNull() || _allDifficulties.GetValue.IsNullOrEmpty()) 
            {
                _target.SafeSetValueIfChange(0);
                return;
            }
            int index = _allDifficulties.GetValue.IndexOf(instance);
            index += _indexOffset;
            _target.SafeSetValueIfChange(index);
        }
    }
    
    internal class DifficultyTextView : DifficultySettingUiElement
    {
        [SerializeField] private DifficultyLocalizedTextTable _table;
        [SerializeField] private Tools.Localization.LocalizeStringValueTarget _target;

        /// <summary>
        /// Sends the localized entry for this difficulty, or null when there is no difficulty or no
        /// entry for it.
        /// </summary>
        protected override void SetUp(DifficultySetting instance)
        {
            if (instance.IsNull() || !_table.TryGetValue(instance, out var loc))
            {
                _target.SafeSetValue(null);
                return;
            }
            _target.SafeSetValue(loc);
        }
    }
}
