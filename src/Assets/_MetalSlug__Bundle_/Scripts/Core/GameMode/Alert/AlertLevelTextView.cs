/*
 * Writes the alert level as culture-formatted text, or passes null when there is no context.
 */
using Rentetor.Tools;
using TMPro;
using UnityEngine;

namespace Rentetor.MetalSlug.Alert
{
    internal class AlertLevelTextView : AlertLevelUiElement
    {
        [SerializeField] private TextMeshProUGUI _text;

        protected override void SetUp(AlertLevelContext instance) { _text.SafeSetText(instance?.Level.ToCulture()); }
    }
}
