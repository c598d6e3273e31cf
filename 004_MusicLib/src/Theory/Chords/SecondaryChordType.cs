/*
 * Kinds of secondary chord, each except None labelled with a Roman numeral through its Description
 * attribute.
 */
using System.ComponentModel;

namespace MusicLib.Theory.Chords;

public enum SecondaryChordType
{
    None,
    [Description("V")]
    Dominant,
    [Description("vii°")]
    LeadingTone,
    [Description("IV")]
    Subdominant
}
