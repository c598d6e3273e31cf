/*
 * Carries the outcome of one rule check: the error type, the one or two chords examined, and the
 * voice pairs found at fault. An empty Voices list means the rule passed, so IsError becomes true
 * only once a rule adds a pair.
 */
namespace MusicLib.Theory.VoiceLeading.Rules;

public class CheckResult
{
    /// <summary>
    /// Shares, rather than copies, the Voices and Chords lists of the given result.
    /// </summary>
    protected CheckResult(CheckResult result)
    {
        ErrorType = result.ErrorType;
        Voices = result.Voices;
        Chords = result.Chords;
    }

    public CheckResult(VoiceLeadingChord chord, ErrorType errorType)
    {
        ErrorType = errorType;
        Voices = [];
        Chords = [chord];
    }

    public CheckResult(VoiceLeadingChord first, VoiceLeadingChord second, ErrorType errorType)
    {
        ErrorType = errorType;
        Voices = [];
        Chords = [first, second];
    }

    public ErrorType ErrorType { get; }

    public List<VoiceLeadingChord> Chords { get; set; }

    public bool IsError => Voices.Any();

    public List<(VoiceKind, VoiceKind)> Voices { get; set; }
}
