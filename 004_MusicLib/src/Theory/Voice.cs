/*
 * Holds one shared Voice each for bass, tenor, alto and soprano, each with an InstrumentRange
 * built from the active range table. Three preset tables exist: human voices, strings, and strings
 * with a double bass. The static constructor selects the human table. Each Set*Defaults method
 * swaps DefaultRanges and rebuilds all four Voice objects, which discards earlier SetRange
 * changes. References obtained before the swap keep their old ranges.
 */
using MusicLib.Common;

namespace MusicLib.Theory;

public sealed class Voice
{
    /// <summary>
    /// Ordered from bass up to soprano and exposed through VoiceKinds.
    /// </summary>
    private static readonly List<VoiceKind> _voiceKinds =
    [
        VoiceKind.Bass, VoiceKind.Tenor, VoiceKind.Alto, VoiceKind.Soprano,
    ];

    private static readonly InstrumentRangeDefinition _violins = new (
            Notes.G3,
            Notes.G3,
            Notes.E6,
            Notes.Cs7);

    private static readonly InstrumentRangeDefinition _viola = new (
            Notes.C3,
            Notes.C3,
            Notes.G5,
            Notes.Fs6);

    private static readonly InstrumentRangeDefinition _cello = new (
            Notes.C2,
            Notes.C2,
            Notes.G4,
            Notes.As5);

    private static readonly InstrumentRangeDefinition _bass = new (
            Notes.C1,
            Notes.E1,
            Notes.Fs3,
            Notes.Fs3);

    private static readonly Dictionary<VoiceKind, InstrumentRangeDefinition> _defaultHumanRanges = new ()
    {
        { VoiceKind.Soprano, new InstrumentRangeDefinition (Notes.B3, Notes.C4, Notes.G5, Notes.C6) },
        { VoiceKind.Alto, new InstrumentRangeDefinition (Notes.F3, Notes.G3, Notes.D5, Notes.F5) },
        { VoiceKind.Tenor, new InstrumentRangeDefinition (Notes.B2, Notes.C3, Notes.A4, Notes.C5) },
        { VoiceKind.Bass, new InstrumentRangeDefinition (Notes.C2, Notes.F2, Notes.C4, Notes.F4) },
    };

    /// <summary>
    /// Soprano and alto both use the same violin definition here.
    /// </summary>
    private static readonly Dictionary<VoiceKind, InstrumentRangeDefinition> _defaultStringRanges = new ()
    {
        { VoiceKind.Soprano, _violins },
        { VoiceKind.Alto, _violins },
        { VoiceKind.Tenor, _viola },
        { VoiceKind.Bass, _cello },
    };

    private static readonly Dictionary<VoiceKind, InstrumentRangeDefinition> _defaultStringWithBassRanges = new ()
    {
        { VoiceKind.Soprano, _violins },
        { VoiceKind.Alto, _viola },
        { VoiceKind.Tenor, _cello },
        { VoiceKind.Bass, _bass },
    };

    static Voice()
    {
        SetHumanDefaults();
    }

    private Voice(VoiceKind kind, InstrumentRange range)
    {
        Kind = kind;
        Range = range;
    }

    public static Voice Soprano
    {
        get; private set;
    }

    public static Voice Alto
    {
        get; private set;
    }

    public static Voice Tenor
    {
        get; private set;
    }

    public static Voice Bass
    {
        get; private set;
    }

    public static Dictionary<VoiceKind, InstrumentRangeDefinition> DefaultRanges
    {
        get; private set;
    }

    public static IEnumerable<VoiceKind> VoiceKinds => _voiceKinds;

    public VoiceKind Kind { get; }

    public InstrumentRange Range { get; }

    /// <summary>
    /// Any other kind, such as Undefined, throws ArgumentException.
    /// </summary>
    public static Voice Get(VoiceKind kind) =>
        kind switch
        {
            VoiceKind.Soprano => Soprano,
            VoiceKind.Alto => Alto,
            VoiceKind.Tenor => Tenor,
            VoiceKind.Bass => Bass,
            _ => throw new ArgumentException("VoiceKind")
        };

    public static void SetHumanDefaults()
    {
        DefaultRanges = _defaultHumanRanges;
        SetDefaultVoices();
    }

    /// <summary>
    /// Changes only the safe bounds of the current Voice's range. The change lasts until the next
    /// Set*Defaults call replaces that Voice.
    /// </summary>
    public static void SetRange(VoiceKind kind, Note low, Note high)
    {
        var voice = Get(kind);
        voice.Range.SafeLow = low;
        voice.Range.SafeHigh = high;
    }

    public static void SetStringsDefaults()
    {
        DefaultRanges = _defaultStringRanges;
        SetDefaultVoices();
    }

    public static void SetStringsWithBassDefaults()
    {
        DefaultRanges = _defaultStringWithBassRanges;
        SetDefaultVoices();
    }

    /// <summary>
    /// Each of the four kinds needs an entry in DefaultRanges, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    private static void SetDefaultVoices()
    {
        Bass = new Voice(VoiceKind.Bass, new InstrumentRange(DefaultRanges[VoiceKind.Bass]));
        Tenor = new Voice(VoiceKind.Tenor, new InstrumentRange(DefaultRanges[VoiceKind.Tenor]));
        Alto = new Voice(VoiceKind.Alto, new InstrumentRange(DefaultRanges[VoiceKind.Alto]));
        Soprano = new Voice(VoiceKind.Soprano, new InstrumentRange(DefaultRanges[VoiceKind.Soprano]));
    }
}
