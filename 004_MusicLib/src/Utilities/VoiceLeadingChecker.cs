/*
 * Runs the enabled voice-leading rules over a chord sequence on a background task and returns only
 * the results marked as errors. AutoStopWatch times the run.
 */
using Common.Diagnostics;
using MusicLib.Theory;
using MusicLib.Theory.VoiceLeading.Rules;

namespace MusicLib.Utilities;

public static class VoiceLeadingChecker
{
	public static Task<List<CheckResult>> CheckAsync(List<VoiceLeadingChord> chords, Dictionary<ErrorType, bool> options)
	{
		return Task.Run(() =>
		{
			var timer = AutoStopWatch.Start();

			var results = new List<CheckResult>();
			// A null list, an empty list, or a null first chord yields an empty result; null
			// chords after the first are passed to the rules unchanged.
			if (chords is null || !chords.Any() || chords[0] is null)
			{
				return results;
			}

			// Only options set to true are kept, so a disabled or missing error type runs no rule.
			var ruleCheckers = RulesCheckersFactory.GetChordRuleCheckers(
				options
				.Where(x => x.Value == true)
				.Select(x => x.Key)
				.ToList()
				);

			for (var i = 0; i < chords.Count; i++)
			{
				foreach (var rule in ruleCheckers)
				{
					// Each rule gets the whole sequence plus the current index, so it can inspect
					// neighbouring chords. Results come out grouped by chord index, then by rule
					// order, and null results are dropped.
					var result = rule.Check(chords, i);
					if (result?.IsError == true)
					{
						results.Add(result);
					}
				}
			}

			AutoStopWatch.Stop(timer, nameof(VoiceLeadingChecker));

			return results;
		});
	}

}
