// Does Unity's part for the three screens that Unity starts: creates the assets and objects, fills their serialized
// fields, activates them, sends alert changes and clicks, and prints what the views hold after each.
using System;
using System.Collections.Generic;
using Rentetor.MetalSlug.Alert;
using Rentetor.MetalSlug.Difficulty;
using Rentetor.Tools.GUI;
using Rentetor.Tools.Localization;
using Rentetor.Tools.Stats;
using Rentetor.Tools.ValueTarget;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

var (easy, normal, hard) = (Asset<DifficultySetting>("Easy"), Asset<DifficultySetting>("Normal"), Asset<DifficultySetting>("Hard"));
var all = Asset<DifficultySettingsList>("AllDifficulties").With("_value", new List<DifficultySetting> { easy, normal, hard });
// Only Easy and Normal are unlocked, so the carousel can reach Hard but should not allow
// validating it.
var unlocked = Asset<DifficultySettingsList>("UnlockedDifficulties").With("_value", new List<DifficultySetting> { easy, normal });
// The reference starts with no difficulty; the carousel's Awake picks one further down.
var selected = Asset<DifficultySettingReference>("SelectedDifficulty");

Console.WriteLine("== Alert HUD");
var table = Asset<AlertLevelPointsTable>("AlertLevelPointsTable");
// Level 0, then 3 points to reach level 1 and 4 more to reach level 2; fields left out of the JSON
// keep their defaults.
JsonUtility.FromJsonOverwrite("{\"_entries\":[{\"level\":0},{\"level\":1,\"requiredPoints\":3},{\"level\":2,\"requiredPoints\":4}]}", table);
var context = Asset<AlertLevelContext>("AlertLevelContext").With("_pointsTable", table).With("_difficulty", selected).With("_difficultyList", all);
var hud = new GameObject("AlertHud");
var text = hud.AddComponent<TextMeshProUGUI>();
var points = new List<RectTransform>();
// Each marker sits on its own object, which starts inactive, so a marker prints as "o" only once
// the points view turns its object on.
for (var i = 0; i < 4; i++) points.Add(new GameObject("Point").AddComponent<RectTransform>());
var bar = hud.AddComponent<BoolTarget>();
hud.AddComponent<AlertLevelView>().With("_context", context).With("_elements", new List<AlertLevelUiElement>
{
    hud.AddComponent<AlertLevelTextView>().With("_text", text),
    hud.AddComponent<AlertLevelPointsView>().With("_points", points),
    hud.AddComponent<AlertLevelBarView>().With("_level", 3).With("_target", bar),
});
// Activation sends Awake and then OnEnable to each component in the order added, and only from
// then on do the views follow the context.
hud.SetActive(true);
PrintHud("enabled");
context.Add(4);
PrintHud("Add(4)");
// With 4 points against the 3 that level 1 costs, the level-up should succeed; the alert test with
// the same cost expects 1 point left over.
Console.WriteLine($"TryLevelUp: {context.TryLevelUp()}");
PrintHud("after level up");

Console.WriteLine("== Difficulty carousel");
var carousel = new GameObject("DifficultyCarousel");
// Tuple order matters: the first button steps back and the second steps forward, as they are wired
// into _prevKit and _nextKit below.
var (previous, next, canValidate) = (carousel.AddComponent<LButton>(), carousel.AddComponent<LButton>(), carousel.AddComponent<BoolTarget>());
carousel.AddComponent<DifficultyCarousel>().With("_availableDifficulties", all).With("_unlockedDifficulties", unlocked)
    .With("_selected", selected).With("_canValidate", canValidate).With("_prevKit", previous).With("_nextKit", next);
carousel.SetActive(true);
PrintCarousel("Awake");
// Easy, Normal and Hard are in that order, so two forward clicks reach Hard. The third is dropped
// because LButton calls its listeners only while Interactable, and the carousel test shows that
// flag off at the last difficulty. The backward click returns to Normal.
foreach (var button in new[] { next, next, next, previous })
{
    // LButton ignores the event data, so an empty one is enough.
    button.OnPointerClick(new PointerEventData());
    PrintCarousel(button == next ? "click next" : "click previous");
}

Console.WriteLine("== Difficulty selector");
var stats = Asset<DifficultyStatTable>("DifficultyStatTable");
// Stats are keyed by asset name: Normal gets 4 wins, while the other difficulties find no entry
// and count 0.
stats.Deserialize("{\"entries\":[{\"item\":\"Normal\",\"statistic\":\"Wins\",\"value\":4}]}");
var texts = Asset<DifficultyLocalizedTextTable>("DifficultyTexts").With("_list", all);
// Texts follow the list by index, so only Easy (index 0) gets a description and Normal and Hard
// get none.
JsonUtility.FromJsonOverwrite("{\"_texts\":[{\"entries\":[{\"language\":\"en\",\"text\":\"For a first war\"}]}]}", texts);
var prefab = new GameObject("DifficultySelectorItem");
// Both IntTargets sit on the same object, and GetComponents returns them in the order added, so
// below targets[0] is the completion count and targets[1] is the index.
var (completions, index, description) = (prefab.AddComponent<IntTarget>(), prefab.AddComponent<IntTarget>(), prefab.AddComponent<LocalizeStringValueTarget>());
var ui = prefab.AddComponent<DifficultySettingUi>().With("_elements", new List<DifficultySettingUiElement>
{
    prefab.AddComponent<DifficultyCompletionsView>().With("_table", stats).With("_statistic", Asset<Statistic>("Wins")).With("_target", completions),
    prefab.AddComponent<DifficultyIndexView>().With("_allDifficulties", all).With("_indexOffset", 1).With("_target", index),
    prefab.AddComponent<DifficultyTextView>().With("_table", texts).With("_target", description),
});
// The "_pooler._prefab" path fills the prefab field inside the selector's pooler, and the selector
// clones this prefab for each difficulty.
var selector = new GameObject("DifficultySelector").AddComponent<DifficultySelector>()
    .With("_pooler._prefab", prefab.AddComponent<DifficultySelectorItem>().With("_ui", ui)).With("_selected", selected).With("_list", all);
// OnEnable takes one pooled item per difficulty, in list order, and sets each item up with its
// difficulty and the selector's click handler.
selector.gameObject.SetActive(true);
foreach (var item in selector.Read<List<DifficultySelectorItem>>("_items"))
{
    var targets = item.gameObject.GetComponents<IntTarget>();
    // Normal and Hard have no text entry, so Value is null and the description prints empty.
    var itemText = item.gameObject.GetComponents<LocalizeStringValueTarget>()[0].Value?.GetLocalizedString();
    // The index view adds an offset of 1, so Easy prints as #1.
    Console.WriteLine($"{item.Read<DifficultySetting>("_item").DisplayName}: #{targets[1].Value}, {targets[0].Value} wins, text: {itemText}");
    // Clicking an item writes its difficulty into the shared reference, so each line shows the
    // item just clicked.
    item.OnPointerClick(new PointerEventData());
    Console.WriteLine($"  clicked: selected {selected.Object}");
}

// A marker prints "o" when its object is active and "." otherwise.
void PrintHud(string step) => Console.WriteLine(
    $"{step}: level {text.text}, points [{string.Concat(points.ConvertAll(p => p.gameObject.activeSelf ? "o" : "."))}], bar at 3 full: {bar.Value}");

void PrintCarousel(string step) => Console.WriteLine(
    $"{step}: selected {selected.Object}, previous on: {previous.Interactable}, next on: {next.Interactable}, can validate: {canValidate.Value}");

// Creates the asset through ScriptableObject.CreateInstance and names it; the name matters because
// stats and saves use names as keys.
static T Asset<T>(string name) where T : ScriptableObject, new()
{
    var asset = ScriptableObject.CreateInstance<T>();
    asset.name = name;
    return asset;
}
