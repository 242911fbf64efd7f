/*
 * xUnit tests of the difficulty carousel, the pooled selector, the per-difficulty views, display
 * names and the stat table. Hard is named "Hard.v2" so the display-name rule has a dot to cut at.
 * Each test starts with 3 wins recorded for Normal, and the difficulty list holds Easy, Normal and
 * Hard in that order.
 */
using System.Collections.Generic;
using System.Globalization;
using Rentetor.MetalSlug.Difficulty;
using Rentetor.Tools.GUI;
using Rentetor.Tools.Localization;
using Rentetor.Tools.Stats;
using Rentetor.Tools.ValueTarget;
using UnityEngine;
using Xunit;
using static Assets;

public class DifficultyTests
{
    private readonly DifficultySetting _easy = Asset<DifficultySetting>("Easy"), _normal = Asset<DifficultySetting>("Normal"), _hard = Asset<DifficultySetting>("Hard.v2");
    private readonly DifficultySettingReference _selected = Asset<DifficultySettingReference>("Selected");
    private readonly Statistic _wins = Asset<Statistic>("Wins");
    private readonly DifficultyStatTable _stats = Asset<DifficultyStatTable>("Stats");
    private readonly DifficultySettingsList _all;

    public DifficultyTests()
    {
        _all = List(_easy, _normal, _hard);
        _stats.Deserialize("{\"entries\":[{\"item\":\"Normal\",\"statistic\":\"Wins\",\"value\":3}]}");
    }

    /// <summary>
    /// Sets the selection before activation so the carousel's Awake sees it, with only Easy and
    /// Normal unlocked; every call builds a new carousel over the same selection reference.
    /// </summary>
    private (LButton, LButton, BoolTarget) Carousel(DifficultySetting selected)
    {
        _selected.SetObject(selected);
        var carousel = new GameObject("Carousel");
        var (previous, next, canValidate) = (carousel.AddComponent<LButton>(), carousel.AddComponent<LButton>(), carousel.AddComponent<BoolTarget>());
        carousel.AddComponent<DifficultyCarousel>().With("_availableDifficulties", _all).With("_unlockedDifficulties", List(_easy, _normal))
            .With("_selected", _selected).With("_canValidate", canValidate).With("_prevKit", previous).With("_nextKit", next);
        carousel.SetActive(true);
        return (previous, next, canValidate);
    }

    [Fact]
    public void CarouselMovesAlongTheAvailableDifficulties()
    {
        var (previous, next, canValidate) = Carousel(null);
        // An empty selection becomes Easy, the first available difficulty, and at the first entry
        // the previous button is off.
        Assert.Equal((_easy, false, true, true), (_selected.Object, previous.Interactable, next.Interactable, canValidate.Value));
        next.OnPointerClick(null);
        next.OnPointerClick(null);
        // Hard is available but not unlocked, so validation is off, and as the last entry it
        // disables the next button.
        Assert.Equal((_hard, true, false, false), (_selected.Object, previous.Interactable, next.Interactable, canValidate.Value));
        // The disabled next button ignores the click, so the selection stays Hard.
        next.OnPointerClick(null);
        Assert.Same(_hard, _selected.Object);
        previous.OnPointerClick(null);
        Assert.Same(_normal, _selected.Object);
    }

    [Fact]
    public void CarouselKeepsAnAvailableSelectionElseTakesTheLastUnlocked()
    {
        // Hard is available, so a preselected Hard is kept even though it is locked.
        Carousel(_hard);
        Assert.Same(_hard, _selected.Object);
        // Extreme is not in the available list, so the selection falls back to Normal, the last
        // unlocked difficulty.
        Carousel(Asset<DifficultySetting>("Extreme"));
        Assert.Same(_normal, _selected.Object);
    }

    [Fact]
    public void SelectorListsPooledItemsAndSelectsTheClickedOne()
    {
        var prefab = new GameObject("Item");
        var index = prefab.AddComponent<IntTarget>();
        var ui = prefab.AddComponent<DifficultySettingUi>().With("_elements", new List<DifficultySettingUiElement>
            { prefab.AddComponent<DifficultyIndexView>().With("_allDifficulties", _all).With("_target", index) });
        var selector = new GameObject("Selector").AddComponent<DifficultySelector>()
            .With("_pooler._prefab", prefab.AddComponent<DifficultySelectorItem>().With("_ui", ui)).With("_selected", _selected).With("_list", _all);
        selector.gameObject.SetActive(true);
        // This is the selector's own list, so after each re-enable it shows the new items.
        var items = selector.Read<List<DifficultySelectorItem>>("_items");
        var first = items[0];
        // Disabling releases every item to the pool, which deactivates it.
        selector.gameObject.SetActive(false);
        Assert.False(first.gameObject.activeSelf);
        selector.gameObject.SetActive(true);
        // Pooled objects come back in reverse order, yet SetUp gives each the difficulty at its
        // position, so with no offset the indexes read 0, 1, 2.
        Assert.Equal(new[] { 0, 1, 2 }, items.ConvertAll(item => item.gameObject.GetComponents<IntTarget>()[0].Value));
        // Clicking the third item selects Hard.
        items[2].OnPointerClick(null);
        Assert.Same(_hard, _selected.Object);
    }

    [Fact]
    public void ViewsShowTheStatIndexAndTextOfTheDifficulty()
    {
        var ui = new GameObject("Ui");
        var (completions, index, text) = (ui.AddComponent<IntTarget>(), ui.AddComponent<IntTarget>(), ui.AddComponent<LocalizeStringValueTarget>());
        var texts = Asset<DifficultyLocalizedTextTable>("Texts").With("_list", _all);
        // Only index 0, Easy, has a text, and as the single entry it is used whatever the UI
        // language.
        JsonUtility.FromJsonOverwrite("{\"_texts\":[{\"entries\":[{\"language\":\"en\",\"text\":\"Calm\"}]}]}", texts);
        var view = ui.AddComponent<DifficultySettingUi>().With("_elements", new List<DifficultySettingUiElement>
        {
            ui.AddComponent<DifficultyCompletionsView>().With("_table", _stats).With("_statistic", _wins).With("_target", completions),
            ui.AddComponent<DifficultyIndexView>().With("_allDifficulties", _all).With("_indexOffset", 1).With("_target", index),
            ui.AddComponent<DifficultyTextView>().With("_table", texts).With("_target", text),
        });
        view.SetInstance(_easy);
        // Easy has no stat entry, so it shows 0 wins, and its index 0 plus the offset of 1 shows
        // 1.
        Assert.Equal((0, 1, "Calm"), (completions.Value, index.Value, text.Value.GetLocalizedString()));
        view.SetInstance(_normal);
        // Normal shows 3 wins and index 2, and it has no text entry at index 1, so the text target
        // holds null.
        Assert.Equal((3, 2, (LocalizedStringHandler)null), (completions.Value, index.Value, text.Value));
        view.SetInstance(null);
        // With no difficulty, both number views show 0.
        Assert.Equal((0, 0), (completions.Value, index.Value));
    }

    [Fact]
    public void DisplayNameIsTheLocalizedNameElseTheAssetNameBeforeItsDot()
    {
        // Without a localized name, the display name is the asset name up to the dot, while
        // UniqueId keeps the whole name.
        Assert.Equal(("Hard", "Hard.v2"), (_hard.DisplayName, _hard.UniqueId));
        JsonUtility.FromJsonOverwrite("{\"_displayName\":{\"entries\":[{\"language\":\"en\",\"text\":\"Tough\"},{\"language\":\"fr\",\"text\":\"Difficile\"}]}}", _hard);
        // The French UI culture selects the "fr" entry of the localized name.
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        Assert.Equal("Difficile", _hard.DisplayName);
    }

    [Fact]
    public void StatTableLoadsGivesBackAndClearsItsCounts()
    {
        // A lookup succeeds only when both the item name and the statistic name match.
        Assert.True(_stats.TryGetStat(_normal, _wins, out var wins));
        Assert.Equal(3, wins);
        Assert.False(_stats.TryGetStat(_easy, _wins, out _));
        Assert.False(_stats.TryGetStat(_normal, Asset<Statistic>("Deaths"), out _));
        var json = _stats.Serialize();
        // Clear empties the counts, and loading the earlier JSON brings them back.
        _stats.Clear();
        Assert.False(_stats.TryGetStat(_normal, _wins, out _));
        _stats.Deserialize(json);
        Assert.True(_stats.TryGetStat(_normal, _wins, out _));
    }
}
