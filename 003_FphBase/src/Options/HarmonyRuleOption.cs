using CommunityToolkit.Mvvm.ComponentModel;
using FphBase.Utilities;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FphBase.Options
{
    /// <summary>
    /// One harmony rule in the settings: On is the user's switch, Enabled whether the subscription
    /// allows it. Changed (sender: this option) is raised when On changes.
    /// </summary>
    public partial class HarmonyRuleOption : ObservableObject
    {
        [ObservableProperty]
        private bool on;

        [ObservableProperty]
        private bool enabled = true;

        public HarmonyRuleOption(ErrorType errorType)
        {
            ErrorType = errorType;
        }

        public event EventHandler? Changed;

        public ErrorType ErrorType { get; }

        /// <summary>
        /// Read when shown, after DynamicResources.InitializeInfo has loaded the texts.
        /// </summary>
        public string? Title => DynamicResources.GetErrorInfo(ErrorType)?.Title;

        partial void OnOnChanged(bool value)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
