/*
 * Localized text chosen by the current UI language, plus a value target that holds one such text
 * for display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Rentetor.Tools.ValueTarget;

namespace Rentetor.Tools.Localization
{
    [Serializable]
    public class LocalizedStringHandler
    {
        [Serializable]
        public class Entry
        {
            public string language;
            public string text;
        }

        public List<Entry> entries;

        public bool IsEmpty => entries.IsNullOrEmpty();

        /// <summary>
        /// Picks the entry whose language equals the UI culture's two-letter code, so fr-FR matches
        /// "fr"; with no match it falls back to the first entry.
        /// </summary>
        public string GetLocalizedString() =>
            (entries.Find(e => e.language == CultureInfo.CurrentUICulture.TwoLetterISOLanguageName) ?? entries[0]).text;
    }

    public class LocalizeStringValueTarget : Target<LocalizedStringHandler> { }
}
