using MusicLib.Theory;

namespace Custom.DataClasses;

/// <summary>
/// One entry of ChordProcessor's undo buffer: the operation, the slot it worked on and the chord it
/// took out of that slot, if any.
/// </summary>
public class UndoInfo
{
    public Operation Operation { get; set; }
    public int Index { get; set; }
    public VoiceLeadingChord? Chord { get; set; }
}
