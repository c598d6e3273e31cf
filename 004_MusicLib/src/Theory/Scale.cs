/*
 * Models a scale as the tonic transposed up by each interval in a space-separated list, plus the
 * triads and the Chromatic built from it. The constructor fills the note list first and only then
 * builds Triads and Chroma, both of which receive the Scale itself. The indexer extends the note
 * list past either end by moving whole octaves. Equality and hashing both use the notes, Chroma,
 * Length and Tonic.
 */
using MusicLib.Common;
using MusicLib.Dictionaries;
using MusicLib.Extensions;
using MusicLib.Theory.Chords;

namespace MusicLib.Theory;

public class Scale
{
    private readonly List<Note> _notes;

    public Scale(Note tonic, ScaleInfo info)
    {
        ScaleInfo = info;
        Tonic = tonic;
        Intervals = info.Intervals.Split(' ');
        _notes = new List<Note>();
        // Each interval is measured from the tonic, not from the previous note, so the notes
        // follow the interval list's order.
        foreach (var interval in Intervals)
        {
            var note = Tonic.TransposeUp(interval);
            _notes.Add(note);
        }
        // Triads and Chroma come last so that, when they receive this, Notes is already complete.
        Triads = this.GenerateChords(ChordProperties.Triads);
        Chroma = new Chromatic(this);
    }

    public Scale(Note tonic, string type)
        : this(tonic, ScaleDictionary.Instance.GetScaleInfo(type))
    {
    }

    public Scale(Key key)
        : this(key.GetRoot(), key.GetScaleType())
    {
    }

    public Chromatic Chroma { get; }

    public string[] Intervals { get; }

    public int Length => _notes.Count;

    public IReadOnlyList<Note> Notes => _notes;

    public ScaleInfo ScaleInfo { get; }

    public Note Tonic { get; }

    /// <summary>
    /// Compares the last note with the tonic one octave up: at one semitone apart that note is
    /// returned, otherwise null. For example, a last note two semitones below the tonic yields
    /// null.
    /// </summary>
    public Note? LeadingTone
    {
        get
        {
            var octaveTonic = Tonic.OctaveUp();
            var interval = Interval.Identify(_notes[_notes.Count - 1], octaveTonic);

            return interval.Semitones != 1 ? null : _notes[_notes.Count - 1];
        }
    }

    public List<ScaleChord> Triads { get; init; }

    /// <summary>
    /// Wraps any index into the note list and shifts the octave once per wrap. With 7 notes, i = 9
    /// gives Notes[2] one octave up, and i = -1 gives Notes[6] one octave down. When no wrap
    /// happens, the stored note itself is returned.
    /// </summary>
    public Note this[int i]
    {
        get
        {
            var octaveChange = 0;

            while (i < 0)
            {
                i += Notes.Count;
                octaveChange--;
            }

            while (i >= Notes.Count)
            {
                i -= Notes.Count;
                octaveChange++;
            }

            var newOctave = Notes[i].Octave + octaveChange;
            return newOctave != Notes[i].Octave ? new Note(Notes[i].Pitch, newOctave, Notes[i].Accidental) : Notes[i];
        }
    }

    /// <summary>
    /// Matches on pitch and accidental only, so any octave of a scale note finds its zero-based
    /// degree. Returns -1 when no note matches.
    /// </summary>
    public int GetScaleDegree(Note note)
    {
        for (var i = 0; i < Length; i++)
        {
            if (Notes[i].Pitch == note.Pitch && Notes[i].Accidental == note.Accidental)
            {
                return i;
            }
        }

        return -1;
    }

    public override bool Equals(object? obj)
    {
        if (obj is not Scale scale || _notes.Count != scale._notes.Count)
        {
            return false;
        }

        var result = true;
        // Stops at the first unequal pair of notes.
        for (var i = 0; i < _notes.Count && result; i++)
        {
            result &= _notes[i] == scale._notes[i];
        }

        return obj is Scale && result && Chroma == scale.Chroma && Length == scale.Length && Tonic == scale.Tonic;
    }

    public override int GetHashCode()
    {
#pragma warning disable SA1129 // Do not use default value type constructor -- no, it needs the default initial value seed
        var hashCode = new HashCode();
#pragma warning restore SA1129 // Do not use default value type constructor
        // Adds the notes themselves, so two scales that Equals calls equal hash alike.
        foreach (var note in _notes)
        {
            hashCode.Add(note);
        }
        hashCode.Add(Chroma);
        hashCode.Add(Length);
        hashCode.Add(Tonic);
        return hashCode.ToHashCode();
    }

    /// <summary>
    /// EqualityComparer handles null operands itself before calling Equals, so two nulls compare
    /// equal.
    /// </summary>
    public static bool operator ==(Scale? left, Scale? right) => EqualityComparer<Scale>.Default.Equals(left, right);

    public static bool operator !=(Scale? left, Scale? right) => !(left == right);
}
