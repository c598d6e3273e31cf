using System;
using System.Collections.Generic;

using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using MusicLib.Theory;
using FourPartHarmony.ViewModels;
using Common.Extensions;

namespace FourPartHarmony.Controls;

/// <summary>
/// ViewModel for the key selector popup. It singletone
/// </summary>
public sealed partial class KeySelectorPopupViewModel : ObservableObject
{
    /// <summary>
    /// Private so the only instance is the one Instance hands out, and every popup shares the same
    /// segment list and selected key.
    /// </summary>
    private KeySelectorPopupViewModel()
    {
        this.selectedKey = Key.cMajor;
        // Index values do not follow list order. Each flat-side group counts downward (F is 11, Db
        // is 7; 1b is 35, 5b is 31), so look entries up by Index, not by position. Majors use
        // 0–11, minors 12–23 and signature choices 24–35; the signature entries carry no key.
        this.segmentInfo = new()
        {
            // Major keys
            new SegmentInfo(Index: (byte)0, label: "C", key: Key.cMajor),
            new SegmentInfo(Index: (byte)1, label: "G", key: Key.gMajor),
            new SegmentInfo(Index: (byte)2, label: "D", key: Key.dMajor),
            new SegmentInfo(Index: (byte)3, label: "A", key: Key.aMajor),
            new SegmentInfo(Index: (byte)4, label: "E", key: Key.eMajor),
            new SegmentInfo(Index: (byte)5, label: "B", key: Key.bMajor),
            new SegmentInfo(Index: (byte)6, label: "F#", key: Key.fsMajor),

            new SegmentInfo(Index: (byte)11, label: "F", key: Key.fMajor),
            new SegmentInfo(Index: (byte)10, label: "Bb", key: Key.bfMajor),
            new SegmentInfo(Index: (byte)9, label: "Eb", key: Key.efMajor),
            new SegmentInfo(Index: (byte)8, label: "Ab", key: Key.afMajor),
            new SegmentInfo(Index: (byte)7, label: "Db", key: Key.dfMajor),

            // Minor keys
            new SegmentInfo(Index: (byte)12, label: "Am",  key: Key.aMinor),
            new SegmentInfo(Index: (byte)13, label: "Em",  key: Key.eMinor),
            new SegmentInfo(Index: (byte)14, label: "Bm",  key: Key.bMinor),
            new SegmentInfo(Index: (byte)15, label: "F#m", key: Key.fsMinor),
            new SegmentInfo(Index: (byte)16, label: "C#m", key: Key.csMinor),
            new SegmentInfo(Index: (byte)17, label: "G#m", key: Key.gsMinor),
            new SegmentInfo(Index: (byte)18, label: "D#m", key: Key.dsMinor),

            new SegmentInfo(Index: (byte)23, label: "Dm", key: Key.dMinor ),
            new SegmentInfo(Index: (byte)22, label: "Gm", key: Key.gMinor ),
            new SegmentInfo(Index: (byte)21, label: "Cm", key: Key.cMinor ),
            new SegmentInfo(Index: (byte)20, label: "Fm", key: Key.fMinor ),
            new SegmentInfo(Index: (byte)19, label: "Bbm", key: Key.bfMinor),

            new SegmentInfo(Index: (byte)24, label: $"{Accidental.Natural.GetUnicode()}"),
            new SegmentInfo(Index: (byte)25, label: "1#"),
            new SegmentInfo(Index: (byte)26, label: "2#"),
            new SegmentInfo(Index: (byte)27, label: "3#"),
            new SegmentInfo(Index: (byte)28, label: "4#"),
            new SegmentInfo(Index: (byte)29, label: "5#"),
            new SegmentInfo(Index: (byte)30, label: "6#"),

            new SegmentInfo(Index: (byte)35, label: "1b"),
            new SegmentInfo(Index: (byte)34, label: "2b"),
            new SegmentInfo(Index: (byte)33, label: "3b"),
            new SegmentInfo(Index: (byte)32, label: "4b"),
            new SegmentInfo(Index: (byte)31, label: "5b"),
        };
    }

    private static KeySelectorPopupViewModel? _instance;
    public static KeySelectorPopupViewModel Instance
    {
        get
        {
            // Created on first read and reused afterwards, so SelectedKey keeps whatever was last
            // set for as long as the process runs.
            if (_instance == null)
            {
                _instance = new KeySelectorPopupViewModel();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The toolkit generates public SegmentInfo and SelectedKey properties from these fields,
    /// raising PropertyChanged when they are assigned.
    /// </summary>
    [ObservableProperty]
    private List<SegmentInfo> segmentInfo;
    [ObservableProperty]
    private Key selectedKey;
}
