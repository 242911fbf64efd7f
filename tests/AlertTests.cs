/*
 * xUnit tests of the alert level context and its HUD views. xUnit builds a new instance for each
 * test, so every test starts from a fresh context at level 0. That context uses the default points
 * table, an empty selected-difficulty reference, a list of Easy and Hard, and a counter of update
 * callbacks.
 */
using System.Collections.Generic;
using Rentetor.MetalSlug.Alert;
using Rentetor.MetalSlug.Difficulty;
using Rentetor.Tools.ValueTarget;
using TMPro;
using UnityEngine;
using Xunit;
using static Assets;

public class AlertTests
{
    private readonly DifficultySetting _easy = Asset<DifficultySetting>("Easy"), _hard = Asset<DifficultySetting>("Hard");
    private readonly DifficultySettingReference _selected = Asset<DifficultySettingReference>("Selected");
    private readonly AlertLevelContext _context;
    private int _calls;

    public AlertTests()
    {
        _context = Asset<AlertLevelContext>("Alert").With("_pointsTable", Table()).With("_difficulty", _selected).With("_difficultyList", List(_easy, _hard));
        // Counts every update callback the context raises; tests assert on this count.
        _context.RegisterUpdateCallback(() => _calls++, true);
    }

    [Fact]
    public void ProgressionSpendsTheTablesPointsAndCallsBack()
    {
        // 4 points pass the 3 that level 1 costs and leave 1; level 2 then costs 5, so the second
        // level-up fails.
        _context.Add(4);
        Assert.True(_context.TryLevelUp());
        Assert.Equal((1, 1, 5, false), (_context.Level, _context.Points, _context.PointsToNextLevel, _context.IsMaxLevel));
        Assert.False(_context.TryLevelUp());
        // Removing 3 from 1 point stops at 0 rather than going negative.
        _context.Remove(3);
        Assert.Equal(0, _context.Points);
        // Add, the successful level-up and Remove each call back; the failed level-up does not.
        Assert.Equal(3, _calls);
    }

    [Fact]
    public void NoLevelPastTheTableAndDebugLevelsStayInIt()
    {
        // Forcing a level down at level 0 stays at 0, and two steps up reach level 2, the top of
        // the table.
        _context.DebugForceLevel(false);
        Assert.Equal(0, _context.Level);
        _context.DebugForceLevel(true);
        _context.DebugForceLevel(true);
        _context.Add(50);
        // A forced step at the top keeps level 2 and leaves 0 points, even after 50 were added.
        _context.DebugForceLevel(true);
        Assert.Equal((2, 0, true), (_context.Level, _context.Points, _context.IsMaxLevel));
        _context.Add(50);
        // At the top level, no amount of points allows a level-up.
        Assert.False(_context.TryLevelUp());
        _context.Clear();
        Assert.Equal((0, 0), (_context.Level, _context.Points));
    }

    [Fact]
    public void ConfigIsTheCurrentDifficultysTableElseTheDefault()
    {
        // This table makes level 1 cost 10 instead of 3, so the points needed show which table is
        // in use.
        var hardTable = Table(toLevel1: 10);
        var byDifficulty = Asset<AlertDifficultyTable>("ByDifficulty").With("_currentDifficulty", _selected)
            .With("_settings", new List<AlertDifficultySettings> { new AlertDifficultySettings { difficulty = _hard, pointsTable = hardTable } });
        var fallback = _context.Config;
        _context.With("_alertTableDifficulty", byDifficulty);
        // No difficulty is selected yet, and Easy has no entry, so in both cases the default table
        // stays in use.
        Assert.Same(fallback, _context.Config);
        _selected.SetObject(_easy);
        Assert.Same(fallback, _context.Config);
        _selected.SetObject(_hard);
        _context.Add(9);
        // With Hard selected, its table applies: 9 points fail where the default's 3 would pass,
        // and the tenth point succeeds.
        Assert.False(_context.TryLevelUp());
        _context.Add(1);
        Assert.True(_context.TryLevelUp());
    }

    [Fact]
    public void SaveAndLoadRestoreLevelPointsAndDifficulty()
    {
        _selected.SetObject(_hard);
        _context.Add(4);
        _context.TryLevelUp();
        var json = _context.Serialize();
        // The save holds the level, the points and the selected difficulty by asset name.
        Assert.Equal("{\"alertLevel\":1,\"alertPoints\":1,\"difficulty\":\"Hard\"}", json);
        _context.Clear();
        _selected.SetObject(null);
        _context.Deserialize(json);
        Assert.Equal((1, 1, _hard), (_context.Level, _context.Points, _selected.Object));
        // Three callbacks in total are expected from Add, the level-up, Clear and the load.
        Assert.Equal(3, _calls);
        _context.Deserialize("{\"alertLevel\":2,\"difficulty\":\"Nightmare\"}");
        // An unknown difficulty name selects Easy, the first entry of the context's difficulty
        // list.
        Assert.Same(_easy, _selected.Object);
    }

    [Fact]
    public void EnemyMixFollowsTheCurrentLevel()
    {
        _context.GetEnemiesCountPerLevel(5, out var level1, out var level2, out var level3);
        // At level 0 the table sends only level-1 enemies, so all 5 are level 1.
        Assert.Equal((5, 0, 0, 1, 1), (level1, level2, level3, _context.MinEnemyLevel(), _context.MaxEnemyLevel()));
        _context.DebugForceLevel(true);
        _context.DebugForceLevel(true);
        _context.GetEnemiesCountPerLevel(5, out level1, out level2, out level3);
        // Level 2 splits 50/50 between enemy levels 2 and 3, and for 5 enemies the expected split
        // is 2 and 3.
        Assert.Equal((0, 2, 3, 2, 3), (level1, level2, level3, _context.MinEnemyLevel(), _context.MaxEnemyLevel()));
        // Asked about level 7, which is past the table, the config answers 1 for both bounds.
        Assert.Equal((1, 1), (_context.Config.MinEnemyLevel(7), _context.Config.MaxEnemyLevel(7)));
    }

    [Fact]
    public void HudShowsTheContextWhileEnabled()
    {
        var hud = new GameObject("Hud");
        var text = hud.AddComponent<TextMeshProUGUI>();
        var points = new List<RectTransform> { new GameObject("1").AddComponent<RectTransform>(), new GameObject("2").AddComponent<RectTransform>() };
        var bar = hud.AddComponent<BoolTarget>();
        hud.AddComponent<AlertLevelView>().With("_context", _context).With("_elements", new List<AlertLevelUiElement>
        {
            hud.AddComponent<AlertLevelTextView>().With("_text", text),
            hud.AddComponent<AlertLevelPointsView>().With("_points", points),
            hud.AddComponent<AlertLevelBarView>().With("_level", 2).With("_target", bar),
        });
        hud.SetActive(true);
        _context.Add(1);
        // At level 0 with 1 point, the first marker is on and the bar is off.
        Assert.Equal(("0", true, false, false), (text.text, points[0].gameObject.activeSelf, points[1].gameObject.activeSelf, bar.Value));
        _context.Add(3);
        _context.TryLevelUp();
        // Levelling up with 4 points leaves level 1 with 1 point, so again only one marker is on.
        Assert.Equal(("1", true, false), (text.text, points[0].gameObject.activeSelf, bar.Value));
        _context.Add(1);
        // A second point at level 1 turns the bar on.
        Assert.True(bar.Value);
        hud.SetActive(false);
        _context.Remove(2);
        // Once the HUD is disabled, removing points leaves the markers as they were.
        Assert.True(points[1].gameObject.activeSelf);
    }
}
