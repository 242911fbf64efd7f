/*
 * Maps each alert level to the points needed to reach it and to the percentage of enemies spawned
 * at tiers 1 to 3. Lookups scan for a matching level field, so list position does not matter
 * there, but MinLevel and MaxLevel read the first and last entries and so expect ascending order.
 * The extensions use the table chosen by an alert context at its current level to derive the enemy
 * tier range and to split an enemy count across tiers.
 */
using System;
using System.Collections.Generic;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.MetalSlug.Alert
{
    [CreateAssetMenu(fileName = "AlertLevelPointsTable", menuName = "MetalSlug/Alert/AlertLevelPointsTable")]
    public class AlertLevelPointsTable : RentetorScriptableObject 
    {
        [Serializable]
        private class AlertLevelEntry
        {
            public int level;
            public int requiredPoints;

            public int enemiesLevel1;
            public int enemiesLevel2;
            public int enemiesLevel3;
        }

        [SerializeField] private List<AlertLevelEntry> _entries;

        /// <summary>
        /// Like GetRequiredPoints, reads the entry for currentLevel + 1; with no such entry,
        /// levelling up is impossible.
        /// </summary>
        internal bool CanLevelUp(int currentLevel, int xp)
        {
            for (int i = 0, c = _entries.Count; i < c; i++)
            {
                var entry = _entries[i];
                if (entry.level == currentLevel + 1)
                    return xp >= entry.requiredPoints;
            }
            return false;
        }

        internal int GetRequiredPoints(int currentLevel)
        {
            for (int i = 0, c = _entries.Count; i < c; i++)
            {
                var entry = _entries[i];
                if (entry.level == currentLevel + 1)
                    return entry.requiredPoints;
            }
            return 0;
        }
        
        /// <summary>
        /// Reads the entry for the current level itself; an unknown level puts every enemy at tier
        /// 1 (100/0/0).
        /// </summary>
        internal void GetEnemiesLevel(int currentLevel, out int level1Ratio, out int level2Ratio, out int level3Ratio)
        {
            for (int i = 0, c = _entries.Count; i < c; i++)
            {
                var entry = _entries[i];
                if (entry.level == currentLevel)
                {
                    level1Ratio = entry.enemiesLevel1;
                    level2Ratio = entry.enemiesLevel2;
                    level3Ratio = entry.enemiesLevel3;
                    return;
                }
            }
            
            level1Ratio = 100;
            level2Ratio = 0;
            level3Ratio = 0;
        }

        internal int MaxLevel => _entries.Last().level;
        
        internal int MinLevel => _entries[0].level;
    }

    public static class AlertLevelExtensions
    {
        /// <summary>
        /// Returns the highest tier with a non-zero share; MinEnemyLevel below returns the lowest.
        /// </summary>
        public static int MaxEnemyLevel(this AlertLevelPointsTable table, int currentLevel)
        {
            table.GetEnemiesLevel(currentLevel, out _, out var lvl2Value, out var lvl3Value);
            if (lvl3Value > 0) return 3;
            if (lvl2Value > 0) return 2;
            return 1;
        }
        
        public static int MaxEnemyLevel(this AlertLevelContext context) => MaxEnemyLevel(context.Config, context.Level);

        public static int MinEnemyLevel(this AlertLevelPointsTable table, int currentLevel)
        {
            table.GetEnemiesLevel(currentLevel, out var lvl1Value, out var lvl2Value, out _);
            if (lvl1Value > 0) return 1;
            if (lvl2Value > 0) return 2;
            return 3;
        }
        
        public static int MinEnemyLevel(this AlertLevelContext context) => MinEnemyLevel(context.Config, context.Level);
        
        /// <summary> Returns the enemies ratio per level.</summary>
        public static void GetEnemiesLevel(this AlertLevelContext context, out int level1Ratio, out int level2Ratio, out int level3Ratio)
        {
            context.Config.GetEnemiesLevel(context.Level, out level1Ratio, out level2Ratio, out level3Ratio);
        }
        
        /// <summary>
        /// Tier 3 is rounded up, tier 1 rounded down, and tier 2 takes the remainder, so the counts
        /// always sum to enemiesCount. For 7 enemies at 50/30/20, tier 3 is ceil(1.4)=2, tier 1 is
        /// floor(3.5)=3 and tier 2 is 2. When tier 2's share is 0, tier 1 absorbs the remainder
        /// instead.
        /// </summary>
        public static void GetEnemiesCountPerLevel(this AlertLevelContext alertLevel, int enemiesCount, out int lvl1Count, out int lvl2Count, out int lvl3Count)
        {
            alertLevel.GetEnemiesLevel(out var lvl1Ratio, out var lvl2Ratio, out var lvl3Ratio);
            lvl3Count = Mathf.CeilToInt(enemiesCount * (lvl3Ratio / 100f));
            lvl1Count = Mathf.FloorToInt(enemiesCount * (lvl1Ratio / 100f));
            if (lvl2Ratio > 0) lvl2Count = enemiesCount- lvl3Count - lvl1Count;
            else
            {
                lvl2Count = 0;
                lvl1Count = enemiesCount - lvl3Count;
            }
        }
    }
}
