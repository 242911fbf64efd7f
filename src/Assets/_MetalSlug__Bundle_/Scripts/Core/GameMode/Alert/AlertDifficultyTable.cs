/*
 * Alert settings per difficulty, where each difficulty entry adds an alert points table.
 */
using System;
using Rentetor.MetalSlug.Difficulty;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.MetalSlug.Alert
{
    [Serializable]
    public class AlertDifficultySettings : GameplayDifficultySettings
    {
        public AlertLevelPointsTable pointsTable;
    }

    [CreateAssetMenu(fileName = "AlertDifficultyTable", menuName = "MetalSlug/Alert/AlertDifficultyTable")]
    public class AlertDifficultyTable : DifficultyTable<AlertDifficultySettings>
    {
        public bool TryGet(out AlertLevelPointsTable table)
        {
            // Returns false both when no settings are found and when the settings found have no
            // points table.
            table = TryGetSettings(out var settings) ? settings.pointsTable : null;
            return table.IsNotNull();
        }
    }
}
