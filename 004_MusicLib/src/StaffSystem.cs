/*
 * Staff interfaces: a grand staff exposes an F staff and a G staff, and a single staff exposes its
 * clef and key signature.
 */
using Common.Attributes;
using MusicLib.Theory;

namespace MusicLib;

public interface IGrandStaff : IStaff
{
    ISingleStaff FStaff { get; }
    ISingleStaff GStaff { get; }
}
public interface ISingleStaff : IStaff
{
    Clef Clef { get; }
    KeySignature KeySignature { get; }
}
