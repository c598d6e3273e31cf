/*
 * Applies chord edits (replace, insert before or after, delete, undo) to a list of voice-leading
 * chords, returning the edited list and moving the caller's cursor index. Each applied edit pushes
 * a record onto a static stack shared by every caller, and Undo pops the newest record and
 * reverses it. An empty staff is a list holding one null chord: inserts fill that slot, and
 * deleting the last chord puts it back. ResetUndoBuffer discards all history.
 */
using MusicLib;
using MusicLib.Common;
using MusicLib.Dictionaries.Scales;
using MusicLib.Theory;

using Common;


namespace Custom;

using DataClasses;

using MusicLib.Theory.Chords;

using static DataClasses.Operation;

public static class ChordProcessor
{
    /// <summary>
    /// Newest edit on top; static, so every list edited through this class shares one history.
    /// </summary>
    private static Stack<UndoInfo> _undoBuffer = new();

    public static List<VoiceLeadingChord> ApplyOperation( List<VoiceLeadingChord> list, Operation operation, ref int index, VoiceLeadingChord chord )
    {
        // Edits go to this copy so the caller's list is not changed.
        List<VoiceLeadingChord> chords = new (list);

        // An empty list gives Count - 1 = -1, so every index is rejected; nothing is pushed and
        // index stays as it was.
        if ( index < 0 || index > chords.Count -1 ) return list;

        var newIndex = index;
        // Holds the index before newIndex moves, which is where undo must act.
        var undoInfo = new UndoInfo {  Operation = operation, Index = index };

        if ( operation == Undo && _undoBuffer.Count > 0 )
        {
            chords = UndoOperation( chords, ref newIndex );
            index = newIndex;
            return chords;
        }

        // The empty staff holds one null placeholder, so an insert fills that slot instead of
        // growing the list.
        if ( operation == Replace || ((operation == InsertAfter || operation == InsertBefore ) && (list.Count == 1 && list[0] == null) ) )
        {
            // Keeps the overwritten chord (null for the placeholder) so undo can put it back.
            undoInfo.Chord = chords[ index ];
            chords[ index ] = chord;
        }
        else if ( operation == InsertBefore )
        {
            chords.Insert(index, chord);
        }
        else if ( operation == InsertAfter )
        {
            // The cursor follows the new chord: index 2 in a 4-chord list inserts at 3 and returns
            // 3.
            newIndex = index + 1;
            chords.Insert( newIndex, chord );
        }
        else if ( operation == Delete && chords.Count == 1 )
        {
            // Deleting the only chord leaves the null placeholder, so the list never becomes
            // empty.
            undoInfo.Chord = chords[0];
            chords[0] = null;
        }
        else if ( operation == Delete )
        {
            undoInfo.Chord = chords[ index ];
            chords.RemoveAt( index );
        }

        _undoBuffer.Push( undoInfo );

        // Keeps the cursor inside the list: deleting index 2 of 3 chords leaves 2 chords and a
        // cursor of 1.
        index = newIndex.Clamp( 0, chords.Count - 1 );

        return chords;
    }

    public static void ResetUndoBuffer()
    {
        _undoBuffer = new();
    }

    /// <summary>
    /// Pops the newest record and reverses it on the given list in place, setting newIndex to where
    /// the edit happened.
    /// </summary>
    static List<VoiceLeadingChord> UndoOperation( List<VoiceLeadingChord> list, ref int newIndex )
    {
        UndoInfo undoInfo = _undoBuffer.Pop();
        if ( undoInfo.Operation == Replace ) 
        {
            list[ undoInfo.Index ] = undoInfo.Chord;
        }
        else if ( undoInfo.Operation == InsertAfter )
        {
            if ( list.Count == 1 )
                // Set in ApplyOperation call to 0 - if we remove we are left with 1 item and can't remove.
                list[0] = null;
            else
                list.RemoveAt( undoInfo.Index + 1 );

            newIndex = undoInfo.Index;
        }
        else if ( undoInfo.Operation == InsertBefore )
        {
            if ( list.Count == 1 )
                // Set in ApplyOperation call to 0 - if we remove we are left with 1 item and can't remove.
                list[0] = null;
            else
                list.RemoveAt( undoInfo.Index );

            newIndex = undoInfo.Index;
        }
        else if ( undoInfo.Operation == Delete )
        {
            if ( list[0] == null )
            {
                // Was the last item, replace fake item with what we deleted
                list[0] = undoInfo.Chord;
            }
            else
            {
                // Reinserts at the recorded position, shifting later chords one place right.
                list.Insert( undoInfo.Index, undoInfo.Chord );
            }

            newIndex = undoInfo.Index;
        }

        return list;
    }
}
