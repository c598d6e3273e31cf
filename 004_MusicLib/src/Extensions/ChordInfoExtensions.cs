/*
 * Builds a chord's notes by splitting its space-separated interval list and transposing the given
 * root up by each interval, in the listed order.
 */
using MusicLib.Dictionaries;
using MusicLib.Theory;
using System;

namespace MusicLib.Extensions;

public static class ChordInfoExtensions
{
    public static Note[] GetChordNotes(this ChordInfo chordInfo, Note root)
    {
        string[] intervalStrings = chordInfo.Intervals.Split(' ');
        Note[] noteIntervals = new Note[intervalStrings.Length];

        for (int i = 0; i < intervalStrings.Length; ++i)
        {
            noteIntervals[i] = root.TransposeUp(intervalStrings[i]);
        }

        return noteIntervals;
    }
}
