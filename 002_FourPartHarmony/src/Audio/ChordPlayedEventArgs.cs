/*
 * Carries the index and the chord that ChordsPlayer has just started sounding to ChordPlayed
 * handlers.
 */
using MusicLib.Theory;

namespace FourPartHarmony.Audio;

public class ChordPlayedEventArgs : EventArgs
{
	public ChordPlayedEventArgs(int index, VoiceLeadingChord chord)
	{
		this.ChordIndex = index;
		this.Chord = chord;
	}

	public VoiceLeadingChord Chord { get; set; }
	public int ChordIndex { get; }
}
