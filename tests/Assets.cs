/*
 * Asset helpers that the test classes import with using static: named assets, a difficulty list
 * asset and a preset alert points table.
 */
using System.Collections.Generic;
using Rentetor.MetalSlug.Alert;
using Rentetor.MetalSlug.Difficulty;
using UnityEngine;

internal static class Assets
{
    /// <summary>
    /// Names matter because stats and saves refer to assets by name.
    /// </summary>
    public static T Asset<T>(string name) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    public static DifficultySettingsList List(params DifficultySetting[] settings) =>
        Asset<DifficultySettingsList>("List").With("_value", new List<DifficultySetting>(settings));

    // Levels 0 to 2; reaching level 1 takes 3 points, level 2 takes 5.
    public static AlertLevelPointsTable Table(int toLevel1 = 3)
    {
        var table = Asset<AlertLevelPointsTable>("Table");
        // The enemy columns give shares per level: all level 1 at level 0, half level 1 and half
        // level 2 at level 1, and half level 2 and half level 3 at level 2; fields left out stay
        // 0.
        JsonUtility.FromJsonOverwrite($"{{\"_entries\":[{{\"level\":0,\"enemiesLevel1\":100}},{{\"level\":1,\"requiredPoints\":{toLevel1},\"enemiesLevel1\":50,\"enemiesLevel2\":50}},{{\"level\":2,\"requiredPoints\":5,\"enemiesLevel2\":50,\"enemiesLevel3\":50}}]}}", table);
        return table;
    }
}
