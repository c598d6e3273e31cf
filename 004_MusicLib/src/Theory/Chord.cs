/*
 * Builds chords from notes tagged with a degree, moves them between inversions and names their
 * type from the intervals of their root position. The constructor splits the notes into two lists.
 * The voiced list alone feeds Chroma, Equals and the degree indexer. OriginalNotes holds the notes
 * tagged OriginalThird or OriginalFifth. ChordType calls IdentifyTriad or IdentifySeventh, and
 * each of those first calls GetInversion(None), so naming a chord builds a root-position copy;
 * that copy is handed the same OriginalNotes list, so those notes can stand in for the voiced
 * third and fifth.
 */
using MusicLib.Extensions;
using MusicLib.Theory.Chords;

namespace MusicLib.Theory;

/// <summary>
///     Chord represents a chord with its notes and properties.
/// </summary>
public class Chord
{
    /// <summary>
    /// Voiced notes in the order given; the inversion methods pass the new bass degree first, and
    /// Equals and GetHashCode depend on this order.
    /// </summary>
    private readonly List<ChordNote> notes;
    /// <summary>
    /// Notes tagged OriginalThird or OriginalFifth, kept out of the voiced list and Chroma; public
    /// and writable, and GetInversion assigns this same list instance to the chord it returns.
    /// </summary>
    public List<ChordNote> OriginalNotes;

    /// <summary>
    /// Throws ArgumentException on a null or empty array or on any null note; one pass splits the
    /// notes and keeps the given order within each list.
    /// </summary>
    public Chord(ChordProperties properties, params ChordNote[] notes)
    {
        // A new ChordProperties is built from the argument, so the instance held here is not the
        // caller's; the inversion methods do the same before setting Inversion.
        Properties = new ChordProperties(properties);
        this.notes = new List<ChordNote>();
        OriginalNotes = [];
        if (notes == null || !notes.Any())
        {
            throw new ArgumentException("Chord has to have notes.");
        }

        foreach (ChordNote item in notes)
        {
            if (item == null)
            {
                throw new ArgumentException("Chord _note cannot be null.");
            }

            // Only these two degrees are diverted; Root, Third, Fifth, Seventh and any other
            // degree go to the voiced list and so into Chroma.
            if (item.Degree == ChordNoteDegree.OriginalThird ||
                item.Degree == ChordNoteDegree.OriginalFifth)
            {
                OriginalNotes.Add(item);
            }
            else
            {
                this.notes.Add(item);
            }
        }

        // Built once from the voiced notes only, so original notes never appear in the bitset.
        Chroma = new Chromatic(this.notes);
    }

    /// <summary>
    /// Recomputed on every read: a triad flag sends it to IdentifyTriad, anything else to
    /// IdentifySeventh.
    /// </summary>
    public virtual ChordType ChordType
    {
        get
        {
            return Properties.Triad
                ? IdentifyTriad()
                : IdentifySeventh();
        }
    }

    public Chromatic Chroma { get; }

    public IReadOnlyList<ChordNote> Notes
    {
        get { return notes; }
    }

    public ChordProperties Properties { get; }

    /// <summary>
    /// Returns the first voiced note with that degree; First throws InvalidOperationException when
    /// none matches, which includes OriginalThird and OriginalFifth and asking a triad for Seventh.
    /// </summary>
    public ChordNote this[ChordNoteDegree degree]
    {
        get { return Notes.First(x => x.Degree == degree); }
    }

    /// <summary>
    /// Passes the notes tagged Root, Third, Fifth, Seventh in that order, so the chord is voiced in
    /// root position; null properties fall back to ChordProperties.Sevenths.
    /// </summary>
    public static Chord CreateSeven(Note root, Note third, Note fifth, Note seventh, ChordProperties properties = null)
    {
        return new Chord(properties ?? ChordProperties.Sevenths,
                         new ChordNote(root, ChordNoteDegree.Root),
                         new ChordNote(third, ChordNoteDegree.Third),
                         new ChordNote(fifth, ChordNoteDegree.Fifth),
                         new ChordNote(seventh, ChordNoteDegree.Seventh));
    }

    /// <summary>
    /// Same as CreateSeven with three notes; null properties fall back to ChordProperties.Triads.
    /// </summary>
    public static Chord CreateTriad(Note root, Note third, Note fifth, ChordProperties properties = null)
    {
        return new Chord(properties ?? ChordProperties.Triads,
                         new ChordNote(root, ChordNoteDegree.Root),
                         new ChordNote(third, ChordNoteDegree.Third),
                         new ChordNote(fifth, ChordNoteDegree.Fifth));
    }

    public static bool operator !=(Chord? left, Chord? right)
    {
        return !(left == right);
    }

    /// <summary>
    /// EqualityComparer's default handles nulls before calling Equals, so two null chords are equal
    /// and a null against a chord is not.
    /// </summary>
    public static bool operator ==(Chord? left, Chord? right)
    {
        return EqualityComparer<Chord>.Default.Equals(left, right);
    }

    /// <summary>
    /// Chords are equal when their voiced notes match pairwise in the same order and their Chroma
    /// bitsets match; Properties and OriginalNotes take no part.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        // obj is typed object here, so this is a reference check, not the Chord operator.
        if (this == obj)
        {
            return true;
        }

        if (obj is not Chord chord || chord == null || chord.Notes.Count != notes.Count)
        {
            return false;
        }
        bool value = true;
        for (int i = 0; i < notes.Count && value; i++)
        {
            value &= notes[i] == chord.notes[i];
        }

        return value && Chroma == chord.Chroma;
    }

    public override int GetHashCode()
    {
        // Combines the notes; Chroma is built from them, so chords equal by Equals hash alike.
        var hashCode = new HashCode();
        foreach (var note in notes)
        {
            hashCode.Add(note);
        }
        return hashCode.ToHashCode();
    }

    /// <summary>
    /// Picks the seventh or triad table by Properties.Seven, then gives the result this chord's
    /// OriginalNotes list itself, so both chords share one list and identification in the copy
    /// still sees the original third and fifth.
    /// </summary>
    public Chord GetInversion(Inversion inversion)
    {
        Chord result = Properties.Seven ? GetSevenInversion(inversion) : GetTriadInversion(inversion);
        result.OriginalNotes = OriginalNotes;
        return result;
    }

    /// <summary>
    /// Shifts notes by octave from the current Properties.Inversion to the target, listing the new
    /// bass first, and each table undoes earlier shifts. From root position C E G B, First gives E
    /// G B with C an octave up; asking that chord for None lowers the root back, giving C E G B
    /// again. A target outside None to Third throws ArgumentException, and all four degrees must be
    /// in the voiced list or the indexer throws.
    /// </summary>
    public Chord GetSevenInversion(Inversion inversion)
    {
        ChordNote root = this[ChordNoteDegree.Root];
        ChordNote third = this[ChordNoteDegree.Third];
        ChordNote fifth = this[ChordNoteDegree.Fifth];
        ChordNote seventh = this[ChordNoteDegree.Seventh];
        // The copy carries the target inversion, so the returned chord knows its own inversion for
        // the next call.
        ChordProperties properties = new ChordProperties(Properties) { Inversion = inversion };
        if (Properties.Inversion == Inversion.None)
        {
            return inversion switch
            {
                Inversion.None   => new Chord(properties, root, third, fifth, seventh),
                Inversion.First  => new Chord(properties, third, fifth, seventh, root.OctaveUp()),
                Inversion.Second => new Chord(properties, fifth, seventh, root.OctaveUp(), third.OctaveUp()),
                Inversion.Third  => new Chord(properties, seventh, root.OctaveUp(), third.OctaveUp(), fifth.OctaveUp()),
                _                => throw new ArgumentException("inversion"),
            };
        }
        if (Properties.Inversion == Inversion.First)
        {
            return inversion switch
            {
                Inversion.None   => new Chord(properties, root.OctaveDown(), third, fifth, seventh),
                Inversion.First  => new Chord(properties, third, fifth, seventh, root),
                Inversion.Second => new Chord(properties, fifth, seventh, root, third.OctaveUp()),
                Inversion.Third  => new Chord(properties, seventh, root, third.OctaveUp(), fifth.OctaveUp()),
                _                => throw new ArgumentException("inversion"),
            };
        }
        if (Properties.Inversion == Inversion.Second)
        {
            return inversion switch
            {
                Inversion.None   => new Chord(properties, root.OctaveDown(), third.OctaveDown(), fifth, seventh),
                Inversion.First  => new Chord(properties, third.OctaveDown(), fifth, seventh, root),
                Inversion.Second => new Chord(properties, fifth, seventh, root, third),
                Inversion.Third  => new Chord(properties, seventh, root, third, fifth.OctaveUp()),
                _                => throw new ArgumentException("Inversion"),
            };
        }
        if (Properties.Inversion == Inversion.Third)
        {
            return inversion switch
            {
                Inversion.None   => new Chord(properties, root.OctaveDown(), third.OctaveDown(), fifth.OctaveDown(), seventh),
                Inversion.First  => new Chord(properties, third.OctaveDown(), fifth.OctaveDown(), seventh, root),
                Inversion.Second => new Chord(properties, fifth.OctaveDown(), seventh, root, third),
                Inversion.Third  => new Chord(properties, seventh, root, third, fifth),
                _                => throw new ArgumentException("inversion"),
            };
        }
        throw new ArgumentException("Inversion");
    }

    /// <summary>
    /// Same scheme as GetSevenInversion with three degrees: from second inversion G C E, None
    /// lowers root and third, giving C E G; a Third target throws ArgumentException.
    /// </summary>
    public Chord GetTriadInversion(Inversion inversion)
    {
        ChordNote root = this[ChordNoteDegree.Root];
        ChordNote third = this[ChordNoteDegree.Third];
        ChordNote fifth = this[ChordNoteDegree.Fifth];
        ChordProperties properties = new ChordProperties(Properties) { Inversion = inversion };
        if (Properties.Inversion == Inversion.None)
        {
            return inversion switch
            {
                Inversion.None   => new Chord(properties, root, third, fifth),
                Inversion.First  => new Chord(properties, third, fifth, root.OctaveUp()),
                Inversion.Second => new Chord(properties, fifth, root.OctaveUp(), third.OctaveUp()),
                _                => throw new ArgumentException("inversion"),
            };
        }
        if (Properties.Inversion == Inversion.First)
        {
            return inversion switch
            {
                Inversion.None   => new Chord(properties, root.OctaveDown(), third, fifth),
                Inversion.First  => new Chord(properties, third, fifth, root),
                Inversion.Second => new Chord(properties, fifth, root, third.OctaveUp()),
                _                => throw new ArgumentException("inversion"),
            };
        }
        if (Properties.Inversion == Inversion.Second)
        {
            return inversion switch
            {
                Inversion.None   => new Chord(properties, root.OctaveDown(), third.OctaveDown(), fifth),
                Inversion.First  => new Chord(properties, third.OctaveDown(), fifth, root),
                Inversion.Second => new Chord(properties, fifth, root, third),
                _                => throw new ArgumentException("inversion"),
            };
        }
        // Reached when the current inversion is not None, First or Second, for example Third.
        throw new ArgumentException("Inversion");
    }

    /// <summary>
    /// Measures three stacked intervals in root position: root to third, third to fifth and fifth
    /// to seventh. Only Quality is compared, so each case is a sequence of three qualities; Major,
    /// Minor, Minor returns DominantSeventh, and any sequence not listed returns Unknown.
    /// </summary>
    private ChordType IdentifySeventh()
    {
        Chord rootPosition = GetInversion(Inversion.None);
        // An OriginalThird from the shared list, when present, replaces the voiced third in the
        // measurement.
        ChordNote third = rootPosition.OriginalNotes.FirstOrDefault(x => x.Degree == ChordNoteDegree.OriginalThird);
        if (third is null)
        {
            third = rootPosition[ChordNoteDegree.Third];
        }

        ChordNote? fifth = rootPosition.OriginalNotes.FirstOrDefault(x => x.Degree == ChordNoteDegree.OriginalFifth);
        if (fifth is null)
        {
            fifth = rootPosition[ChordNoteDegree.Fifth];
        }

        // Interval.Identify orders each pair itself, so these intervals do not depend on which
        // note is lower in the voicing.
        Interval t3 = Interval.Identify(rootPosition[ChordNoteDegree.Root], third);
        Interval t5 = Interval.Identify(third, fifth);
        Interval ts = Interval.Identify(fifth, rootPosition[ChordNoteDegree.Seventh]);
        if (t3.Quality == IntervalQuality.Major && t5.Quality == IntervalQuality.Minor && ts.Quality == IntervalQuality.Major)
        {
            return ChordType.MajorSeventh;
        }
        if (t3.Quality == IntervalQuality.Minor && t5.Quality == IntervalQuality.Major && ts.Quality == IntervalQuality.Minor)
        {
            return ChordType.MinorSeventh;
        }
        if (t3.Quality == IntervalQuality.Major && t5.Quality == IntervalQuality.Minor && ts.Quality == IntervalQuality.Minor)
        {
            return ChordType.DominantSeventh;
        }
        if (t3.Quality == IntervalQuality.Minor && t5.Quality == IntervalQuality.Minor && ts.Quality == IntervalQuality.Minor)
        {
            return ChordType.DiminishedSeventh;
        }
        if (t3.Quality == IntervalQuality.Minor && t5.Quality == IntervalQuality.Minor && ts.Quality == IntervalQuality.Major)
        {
            return ChordType.HalfDiminishedSeventh;
        }
        if (t3.Quality == IntervalQuality.Minor && t5.Quality == IntervalQuality.Major && ts.Quality == IntervalQuality.Major)
        {
            return ChordType.MinorMajorSeventh;
        }
        if (t3.Quality == IntervalQuality.Major && t5.Quality == IntervalQuality.Major && ts.Quality == IntervalQuality.Minor)
        {
            return ChordType.AugmentedMajorSeventh;
        }
        if (t3.Quality == IntervalQuality.Major && t5.Quality == IntervalQuality.Major && ts.Quality == IntervalQuality.Diminished)
        {
            return ChordType.AugmentedSeventh;
        }
        if (t3.Quality == IntervalQuality.Minor && t5.Quality == IntervalQuality.Minor && ts.Quality == IntervalQuality.Augmented)
        {
            return ChordType.DiminishedMajorSeventh;
        }
        if (t3.Quality == IntervalQuality.Major && t5.Quality == IntervalQuality.Diminished && ts.Quality == IntervalQuality.Major)
        {
            return ChordType.DominantSeventhFlatFive;
        }
        return ChordType.Unknown;
    }

    /// <summary>
    /// Measures the third and the fifth both from the root, unlike IdentifySeventh's stacked
    /// intervals, and checks Number as well as Quality. A major third with a perfect fifth gives
    /// MajorTriad, a minor third with a diminished fifth gives DiminishedTriad, and any other pair
    /// stays Unknown.
    /// </summary>
    private ChordType IdentifyTriad()
    {
        ChordType chordType = ChordType.Unknown;
        Chord rootPosition = GetInversion(Inversion.None);
        ChordNote third = rootPosition.OriginalNotes.FirstOrDefault(x => x.Degree == ChordNoteDegree.OriginalThird);
        if (third is null)
        {
            third = rootPosition[ChordNoteDegree.Third];
        }

        ChordNote? fifth = rootPosition.OriginalNotes.FirstOrDefault(x => x.Degree == ChordNoteDegree.OriginalFifth);
        if (fifth is null)
        {
            fifth = rootPosition[ChordNoteDegree.Fifth];
        }

        Interval t3 = Interval.Identify(rootPosition[ChordNoteDegree.Root], third);
        Interval t5 = Interval.Identify(rootPosition[ChordNoteDegree.Root], fifth);
        if (t3.Quality == IntervalQuality.Major && t3.Number == 3)
        {
            if (t5.Quality == IntervalQuality.Perfect && t5.Number == 5)
            {
                chordType = ChordType.MajorTriad;
            }
            else if (t5.Quality == IntervalQuality.Augmented && t5.Number == 5)
            {
                chordType = ChordType.AugmentedTriad;
            }
        }
        else if (t3.Quality == IntervalQuality.Minor && t3.Number == 3)
        {
            if (t5.Quality == IntervalQuality.Perfect && t5.Number == 5)
            {
                chordType = ChordType.MinorTriad;
            }
            else if (t5.Quality == IntervalQuality.Diminished && t5.Number == 5)
            {
                chordType = ChordType.DiminishedTriad;
            }
        }

        return chordType;
    }
}
