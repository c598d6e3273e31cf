/*
 * Drives ChordProcessor.ApplyOperation on a staff list and a selected index kept in fields,
 * checking each edit and then that undo walks back through the edits. The empty staff is a list
 * holding one null slot. Each test clears the static undo buffer first.
 */
using Custom;
using Custom.DataClasses;
using MusicLib.Theory;
using MusicLib.Theory.VoiceLeading;
using MusicLib.Utilities;
using static Custom.DataClasses.Operation;

namespace FourPartHarmony.Tests;

/// <summary>
/// ChordProcessor's undo buffer is static: these tests share it and run alone.
/// </summary>
[CollectionDefinition(nameof(CustomChordProcessorTests), DisableParallelization = true)]
public class CustomChordProcessorCollection { }

[Collection(nameof(CustomChordProcessorTests))]
public sealed class CustomChordProcessorTests
{
    static readonly Scale CMajor = new(Key.CMaj);

    /// <summary>
    /// A root-position voicing of the scale's triad on the degree.
    /// </summary>
    internal static VoiceLeadingChord Voicing(Scale scale, int degree, Doubling doubling = Doubling.Root) =>
        VoiceLeadingChordsGenerator.GenerateChords(scale.Triads[degree - 1], doubling)[0];

    List<VoiceLeadingChord> _staff = [null!];
    int _index;

    /// <summary>
    /// The returned list replaces the staff and the ref index carries the new selection. The chord
    /// is passed on even when it is null, as it is for Delete and Undo.
    /// </summary>
    void Apply(Operation operation, VoiceLeadingChord? chord = null) =>
        _staff = ChordProcessor.ApplyOperation(_staff, operation, ref _index, chord!);

    [Fact]
    public void Put_insert_delete_down_to_the_empty_staff_and_undo_each()
    {
        ChordProcessor.ResetUndoBuffer();
        var (i, iv, v) = (Voicing(CMajor, 1), Voicing(CMajor, 4), Voicing(CMajor, 5));
        // Each step holds the operation, its chord, the slot selected before it, the staff after
        // it and the selection after it. For example, InsertBefore iv at slot 1 of [i, v] gives
        // [i, iv, v] with slot 1 selected, and ChangeInversion puts v into slot 0 in place of i.
        var steps = new List<(Operation, VoiceLeadingChord?, int, VoiceLeadingChord?[], int)>
        {
            (ChangeChord, i, 0, [i], 0),
            (InsertAfter, v, 0, [i, v], 1),
            (InsertBefore, iv, 1, [i, iv, v], 1),
            (ChangeInversion, v, 0, [v, iv, v], 0),
            (Delete, null, 1, [v, v], 1),
            (Delete, null, 0, [v], 0),
            (Delete, null, 0, [null], 0),
        };
        // states[s] is the staff before step s, which the undo loop compares against.
        var states = new List<(VoiceLeadingChord?[], int)> { ([null], 0) };
        foreach (var (operation, chord, at, expected, selected) in steps)
        {
            _index = at;
            Apply(operation, chord);
            Assert.Equal(expected, _staff);
            Assert.Equal(selected, _index);
            states.Add((expected, selected));
        }

        // Each undo gives back the staff before the step; undoing an insert or delete selects its slot.
        for (int s = steps.Count - 1; s >= 0; s--)
        {
            Apply(Undo);
            Assert.Equal(states[s].Item1, _staff);
            // Item3 is the slot the step was applied at.
            if (steps[s].Item1 != Replace)
                Assert.Equal(steps[s].Item3, _index);
        }
    }

    [Fact]
    public void An_empty_slot_beside_chords_is_not_the_empty_staff()
    {
        ChordProcessor.ResetUndoBuffer();
        var i = Voicing(CMajor, 1);
        _staff = [i];
        // Inserting without a chord adds a null slot; beside a chord these slots are undoable
        // edits and are not treated as the empty staff.
        Apply(InsertBefore);
        Apply(InsertAfter);
        Assert.Equal([null, null, i], _staff);
        Apply(Undo);
        Apply(Undo);
        Assert.Equal([i], _staff);
    }
}
