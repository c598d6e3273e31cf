/*
 * Checks the settings against preferences and the static voices. A rule switched off stays off
 * across a restart, and each rule sits in exactly one group, with only the special group locked.
 * The special rules stay off without a valid subscription, a voice range change reaches Voice and
 * is kept, and the chord options exclude what a chord cannot have. A restart is a new Settings
 * that applies what is stored.
 */
using System.Collections.Concurrent;
using System.Reflection;
using FphBase.Options;
using FphBase.Utilities;
using FphBase.ViewModel;
using Microsoft.Maui.Storage;
using MusicLib.Dictionaries.Scales;
using MusicLib.Theory;
using MusicLib.Theory.VoiceLeading;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Tests;

/// <summary>
/// Settings and subscription state live in MAUI Preferences and the voices in static Voice: these
/// tests run alone, each on fresh in-memory preferences (the previous ones are put back after).
/// </summary>
[CollectionDefinition(nameof(FphBaseSettingsTests), DisableParallelization = true)]
public class FphBaseSettingsCollection { }

[Collection(nameof(FphBaseSettingsTests))]
public sealed class FphBaseSettingsTests : IDisposable
{
    /// <summary>
    /// Reflection reaches Preferences' non-public SetDefault and the static IPreferences field it
    /// sets, so each test can swap the store and put the old one back.
    /// </summary>
    static readonly MethodInfo SetDefault = typeof(Preferences).GetMethod("SetDefault", BindingFlags.NonPublic | BindingFlags.Static)!;
    static readonly FieldInfo Current = typeof(Preferences).GetFields(BindingFlags.NonPublic | BindingFlags.Static).First(f => f.FieldType == typeof(IPreferences));
    /// <summary>
    /// Field initializers run before the constructor body, so this keeps the store that was in
    /// place before the test's own is set.
    /// </summary>
    readonly object? _previous = Current.GetValue(null);

    public FphBaseSettingsTests() => SetDefault.Invoke(null, [new MemoryPreferences()]);

    public void Dispose()
    {
        // Voice ranges are static and the settings change them, so they are set back to the
        // defaults as well.
        SetDefault.Invoke(null, [_previous]);
        Voice.SetHumanDefaults();
    }

    static Settings Started()
    {
        var settings = new Settings();
        settings.ApplySettings();
        return settings;
    }

    /// <summary>
    /// Single throws if the type is in no group or in more than one.
    /// </summary>
    static HarmonyRuleOption Rule(Settings settings, ErrorType type) => settings.HarmonyRules.SelectMany(x => x.Rules).Single(x => x.ErrorType == type);

    static void Subscribe(bool verified, int days) => Subscribe(new SubscriptionOptions(), verified, days);

    /// <summary>
    /// The values go to the shared preferences, where a Settings started afterwards reads them; a
    /// negative day count puts the expiry in the past.
    /// </summary>
    static void Subscribe(SubscriptionOptions subscription, bool verified, int days)
    {
        subscription.HasPurchased = true;
        subscription.HasVerifiedPurchase = verified;
        subscription.ExpirationDate = DateTime.UtcNow.AddDays(days);
    }

    [Fact]
    public void SwitchedOffRuleStaysOffAfterRestartAndCanBeSwitchedOnAgain()
    {
        Rule(Started(), ErrorType.ParallelFifths).On = false;

        var settings = Started();
        var rule = Rule(settings, ErrorType.ParallelFifths);
        Assert.False(rule.On);
        // The rule stays enabled, so the user can switch it on again.
        Assert.True(rule.Enabled);
        Assert.False(settings.IsRuleOn(ErrorType.ParallelFifths));

        rule.On = true;
        Assert.True(settings.IsRuleOn(ErrorType.ParallelFifths));
        Assert.True(Rule(Started(), ErrorType.ParallelFifths).On);
    }

    [Fact]
    public void EveryRuleIsInExactlyOneGroupAndOnlyTheVipGroupIsLocked()
    {
        var settings = Started();
        var rules = settings.HarmonyRules.SelectMany(x => x.Rules).Select(x => x.ErrorType).ToList();
        // Sorting both lists makes a duplicate or a missing rule fail the comparison.
        Assert.Equal(Enum.GetValues<ErrorType>().Where(x => x != ErrorType.None).Order(), rules.Order());
        Assert.Equal(["Special rules"], settings.HarmonyRules.Where(x => x.VipVisible).Select(x => x.Name));
    }

    /// <summary>
    /// Both cases lack a valid subscription; the valid column keeps the assertions in one form.
    /// </summary>
    [Theory]
    [InlineData(false, 30, false)]   // bought, but the backend did not verify it
    [InlineData(true, -1, false)]    // expired
    public void VipRulesStayOffWithoutAValidSubscription(bool verified, int days, bool valid)
    {
        Subscribe(verified, days);
        var settings = Started();

        Assert.Equal(valid, settings.Subscription.IsValid);
        foreach (var type in new[] { ErrorType.V7toI, ErrorType.DimVII7 })
        {
            Assert.Equal(valid, settings.IsRuleOn(type));
            Assert.Equal(valid, Rule(settings, type).On);
            Assert.Equal(valid, Rule(settings, type).Enabled);
        }
        Assert.True(settings.IsRuleOn(ErrorType.ParallelOctaves));
    }

    [Fact]
    public void VoiceRangeChangeReachesVoiceAndIsKept()
    {
        var settings = Started();
        var changed = new List<string>();
        settings.Changed += (_, e) => changed.Add(e.SettingId);
        var soprano = settings.VoiceOptions.Single(x => x.VoiceKind == VoiceKind.Soprano);
        var low = soprano.FromRange[0];
        // FromRange[0] differs from the default low, so the assignment below is a real change.
        Assert.NotEqual(low, Voice.Soprano.Range.SafeLow);

        soprano.From = low;

        Assert.Equal(low, Voice.Soprano.Range.SafeLow);
        // The change raises Changed exactly once, with the id Voice.
        Assert.Equal(["Voice"], changed);
        Voice.SetHumanDefaults();
        // After the static voices are reset, a restart puts the stored range back.
        Started();
        Assert.Equal(low, Voice.Soprano.Range.SafeLow);
    }

    [Fact]
    public void ChordOptionsAreVipOnlyAndExcludeWhatTheChordCannotHave()
    {
        // Fresh preferences hold no subscription, so the VIP-only options are disabled.
        var locked = new ChordPropertiesPopupViewModel(new Settings());
        locked.SetBorrowedScales(new Scale(Key.CMaj));
        Assert.False(locked.Sus2Enabled || locked.No5Enabled || locked.BorrowedEnabled || locked.BorrowedMinorEnabled);
        Assert.True(locked.IsNotVip);

        // Without VIP the plain options still exclude what the chord cannot have.
        var vm = locked;
        vm.Doubling = Doubling.Fifth;
        vm.SevenSelected = true;
        vm.Inversion = MusicLib.Theory.Chords.Inversion.Third;
        // With a seventh in third inversion set, the triad is off, the doubling is back at root
        // and the root-doubling choice is disabled.
        Assert.False(vm.TriadSelected);
        Assert.Equal(Doubling.Root, vm.Doubling);
        Assert.False(vm.DoublingRootEnabled);

        // Switching back to a triad drops the third inversion.
        vm.TriadSelected = true;
        Assert.Equal(MusicLib.Theory.Chords.Inversion.None, vm.Inversion);
        var properties = vm.ChordProperties;
        Assert.True(properties.Triad && !properties.Seven);
    }

    sealed class MemoryPreferences : IPreferences
    {
        readonly ConcurrentDictionary<string, object?> _values = new();
        public bool ContainsKey(string key, string? sharedName = null) => _values.ContainsKey(key);
        public void Remove(string key, string? sharedName = null) => _values.TryRemove(key, out _);
        public void Clear(string? sharedName = null) => _values.Clear();
        public void Set<T>(string key, T value, string? sharedName = null) => _values[key] = value;
        /// <summary>
        /// The shared-store name is ignored, and a stored value of another type gives the default.
        /// </summary>
        public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
            _values.TryGetValue(key, out var value) && value is T t ? t : defaultValue;
    }
}
