namespace Custom.DataClasses;

/// <summary>
/// An edit of the progression that ChordProcessor applies. ChangeChord and ChangeInversion put a
/// new voicing in the selected slot, which is what Replace does, so they share its value.
/// </summary>
public enum Operation
{
    Replace,
    InsertBefore,
    InsertAfter,
    Delete,
    Undo,
    ChangeChord = Replace,
    ChangeInversion = Replace,
}
