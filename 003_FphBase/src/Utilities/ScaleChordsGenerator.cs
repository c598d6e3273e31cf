/*
 * Turns the chords built from a scale into display elements, each with its root, chord type,
 * voicing in the chosen inversion and a color from a fixed palette. GenerateScaleChords runs the
 * generation on the thread pool; both steps are timed with AutoStopWatch.
 */
using System.Collections.Generic;
using Common.Diagnostics;
using FphBase.DataClasses;
using Microsoft.Maui.Graphics;
using MusicLib.Common;
using MusicLib.Extensions;
using MusicLib.Theory;
using MusicLib.Theory.Chords;
using System.Threading.Tasks;
using System.Diagnostics;

namespace FphBase.Utilities;

public static class ScaleChordsGenerator
{
    /// <summary>
    /// Seven colors, picked by chord position: the first chord gets the first entry, the second the
    /// next, and so on.
    /// </summary>
    private static readonly Color[] _colors = new Color[]
    {
        Color.FromArgb("ff0000"),
        Color.FromArgb("ffb014"),
        Color.FromArgb("efe600"),
        Color.FromArgb("00d300"),
        Color.FromArgb("4800ff"),
        Color.FromArgb("b800e5"),
        Color.FromArgb("ff00cb"),
    };

    public static Task<List<ScaleChordElement>> GenerateScaleChords(Scale selectedScale, ChordProperties state)
    {
        return Task.Run(() =>
        {
            Stopwatch stopwatch = AutoStopWatch.Start();


            var ret = GetScaleChords(selectedScale.GenerateChords(state), state.Inversion);
            AutoStopWatch.Stop(stopwatch, nameof(GenerateScaleChords));
            return ret;
        });
    }

    public static List<ScaleChordElement> GetScaleChords(List<ScaleChord> chords, Inversion inversion)
    {
        Stopwatch stopwatch = AutoStopWatch.Start();
        List<ScaleChordElement> ret = new List<ScaleChordElement>(chords.Count);

        // Root and type come from the chord itself, while Chord holds the voicing for the
        // requested inversion.
        for (int i = 0; i < chords.Count; i++)
        {
            var el = new ScaleChordElement
            {
                Root = chords[i].Chord[ChordNoteDegree.Root],
                ChordType = chords[i].Chord.ChordType,
                Chord = chords[i].GetInversion(inversion),
                Color = _colors[i],
            };
            ret.Add(el);
        }

        AutoStopWatch.Stop(stopwatch, nameof(GetScaleChords));

        return ret;
    }
}
