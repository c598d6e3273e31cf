/*
 * A single shared view model for the key selector popup holds the segments the popup shows and the
 * key currently selected. The private constructor fills the segment list once and sets the
 * starting key. Instance creates that object on first access, so every caller reads and changes
 * the same list and selection. Both values are observable properties, so bound views are notified
 * when either is replaced.
 */
using System;
using System.Collections.Generic;

using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using MusicLib.Theory;
using Common.Extensions;

namespace FourPartHarmony.Controls;

/// <summary>
/// ViewModel for the key selector popup. It singletone
/// </summary>
public sealed partial class KeySelectorPopupViewModel : ObservableObject
{
    /// <summary>
    /// Private, so the only way to get an object is through Instance, which calls this once.
    /// </summary>
    private KeySelectorPopupViewModel()
    {
        // The selection starts on C major, which is also segment 0 in the list below.
        this.selectedKey = Key.CMaj;
        // Segment numbers do not follow list order. Each flat-side group counts downward (F is 11, Db
        // is 7; 1b is 35, 5b is 31), so look entries up by SegmentNo, not by position. Majors use
        // 0–11, minors 12–23 and signature choices 24–35; the signature entries carry no key.
        this.segmentInfo = new()
        {
            // Major keys
            new SegmentInfo(segmentNo: 0, text: "C", key: Key.CMaj),
            new SegmentInfo(segmentNo: 1, text: "G", key: Key.GMaj),
            new SegmentInfo(segmentNo: 2, text: "D", key: Key.DMaj),
            new SegmentInfo(segmentNo: 3, text: "A", key: Key.AMaj),
            new SegmentInfo(segmentNo: 4, text: "E", key: Key.EMaj),
            new SegmentInfo(segmentNo: 5, text: "B", key: Key.BMaj),
            new SegmentInfo(segmentNo: 6, text: "F#", key: Key.FsMaj),

            new SegmentInfo(segmentNo: 11, text: "F", key: Key.FMaj),
            new SegmentInfo(segmentNo: 10, text: "Bb", key: Key.BbMaj),
            new SegmentInfo(segmentNo: 9, text: "Eb", key: Key.EbMaj),
            new SegmentInfo(segmentNo: 8, text: "Ab", key: Key.AbMaj),
            new SegmentInfo(segmentNo: 7, text: "Db", key: Key.DbMaj),

            // Minor keys
            new SegmentInfo(segmentNo: 12, text: "Am",  key: Key.AMin),
            new SegmentInfo(segmentNo: 13, text: "Em",  key: Key.EMin),
            new SegmentInfo(segmentNo: 14, text: "Bm",  key: Key.BMin),
            new SegmentInfo(segmentNo: 15, text: "F#m", key: Key.FsMin),
            new SegmentInfo(segmentNo: 16, text: "C#m", key: Key.CsMin),
            new SegmentInfo(segmentNo: 17, text: "G#m", key: Key.GsMin),
            new SegmentInfo(segmentNo: 18, text: "D#m", key: Key.DsMin),

            new SegmentInfo(segmentNo: 23, text: "Dm", key: Key.DMin ),
            new SegmentInfo(segmentNo: 22, text: "Gm", key: Key.GMin ),
            new SegmentInfo(segmentNo: 21, text: "Cm", key: Key.CMin ),
            new SegmentInfo(segmentNo: 20, text: "Fm", key: Key.FMin ),
            new SegmentInfo(segmentNo: 19, text: "Bbm", key: Key.BbMin),

            new SegmentInfo(segmentNo: 24, text: $"{Accidental.Natural.GetUnicode()}"),
            new SegmentInfo(segmentNo: 25, text: "1#"),
            new SegmentInfo(segmentNo: 26, text: "2#"),
            new SegmentInfo(segmentNo: 27, text: "3#"),
            new SegmentInfo(segmentNo: 28, text: "4#"),
            new SegmentInfo(segmentNo: 29, text: "5#"),
            new SegmentInfo(segmentNo: 30, text: "6#"),

            new SegmentInfo(segmentNo: 35, text: "1b"),
            new SegmentInfo(segmentNo: 34, text: "2b"),
            new SegmentInfo(segmentNo: 33, text: "3b"),
            new SegmentInfo(segmentNo: 32, text: "4b"),
            new SegmentInfo(segmentNo: 31, text: "5b"),
        };
    }

    /// <summary>
    /// Stays null until Instance is first read; after that it holds the one shared object.
    /// </summary>
    private static KeySelectorPopupViewModel? _instance;
    /// <summary>
    /// The first read builds the object and stores it in _instance. Every later read returns that
    /// same stored object, so a key chosen through one caller is visible to all the others.
    /// </summary>
    public static KeySelectorPopupViewModel Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new KeySelectorPopupViewModel();
            }
            return _instance;
        }
    }

    /// <summary>
    /// The toolkit generates a public SegmentInfo property from this field. Replacing the whole
    /// list raises PropertyChanged, but adding or removing items in the existing list does not.
    /// </summary>
    [ObservableProperty]
    private List<SegmentInfo> segmentInfo;
    /// <summary>
    /// The generated SelectedKey property raises PropertyChanged only when a different key is
    /// assigned.
    /// </summary>
    [ObservableProperty]
    private Key selectedKey;
}
