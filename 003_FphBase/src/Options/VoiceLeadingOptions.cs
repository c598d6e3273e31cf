/*
 * Maps each listed voice-leading rule type to one fixed colour in a static table, built once when
 * the class is first used, so every place that looks up a rule's colour gets the same value.
 */
using Microsoft.Maui.Graphics;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FphBase.Options
{
    /// <summary>
    /// The colour each rule's errors are marked with (list boxes, note frames and lines).
    /// </summary>
    public static class VoiceLeadingOptions
    {
        /// <summary>
        /// Twenty-four rule types each get a distinct "#rrggbb" colour, parsed by Color.FromArgb
        /// with no alpha digits, so each is opaque. The collection initializer calls Add, so
        /// listing a key twice would throw while the type initializes. Reading the indexer with a
        /// rule type missing from this table throws KeyNotFoundException, so a new ErrorType needs
        /// an entry here or its callers need TryGetValue.
        /// </summary>
        public static Dictionary<ErrorType, Color> ErrorsColors { get; } = new()
        {
            { ErrorType.AugmentedInterval, Color.FromArgb("#e6194b") },
            { ErrorType.DoubleRoot, Color.FromArgb("#3cb44b") },
            { ErrorType.FirstInversionDimDoubling, Color.FromArgb("#ffe119") },
            { ErrorType.FirstInversionDoubling, Color.FromArgb("#4363d8") },
            { ErrorType.ParallelFifths, Color.FromArgb("#f58231") },
            { ErrorType.ParallelOctaves, Color.FromArgb("#911eb4") },
            { ErrorType.SecondarySeventh, Color.FromArgb("#46f0f0") },
            { ErrorType.SecondInversionDoubling, Color.FromArgb("#f032e6") },
            { ErrorType.SeventhGeneral, Color.FromArgb("#bcf60c") },
            { ErrorType.Spacing, Color.FromArgb("#fabebe") },
            { ErrorType.TriadBassMove2, Color.FromArgb("#008080") },
            { ErrorType.TriadBassMove36, Color.FromArgb("#e6beff") },
            { ErrorType.TriadBassMove45, Color.FromArgb("#9a6324") },
            { ErrorType.VoiceCrossing, Color.FromArgb("#800000") },
            { ErrorType.VoiceOutOfRange, Color.FromArgb("#aaffc3") },
            { ErrorType.SuccessiveRootPosition7th, Color.FromArgb("#808000") },
            { ErrorType.Consecutive1stInversionChords, Color.FromArgb("#ffd8b1") },
            { ErrorType.ApproachSevenChord, Color.FromArgb("#000075") },
            { ErrorType.LargeLeaps, Color.FromArgb("#808080") },
            { ErrorType.RepetitionOfTheBass, Color.FromArgb("#ff6f61") },
            { ErrorType.LeadingToneDoubled, Color.FromArgb("#6b8e23") },
            { ErrorType.V7toI, Color.FromArgb("#c71585") },
            { ErrorType.DimVII7, Color.FromArgb("#1e90ff") },
            { ErrorType.SuccessiveSecondarySevents, Color.FromArgb("#daa520") },
        };
    }
}
