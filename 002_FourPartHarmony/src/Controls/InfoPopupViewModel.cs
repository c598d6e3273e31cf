using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using FphBase.Interfaces;
using FphBase.Utilities;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Controls
{
    public partial class InfoPopupViewModel : ObservableObject
	{
        private readonly ErrorType _errorType;
        private readonly ISettings _settings;

        [ObservableProperty]
        private string description;

        [ObservableProperty]
        private bool isEnabled;

        [ObservableProperty]
        private bool isToggled;

        [ObservableProperty]
        private string onOff = "Off";

        [ObservableProperty]
        private string title;

        public InfoPopupViewModel(ErrorType errorType, ISettings settings)
		{
            _errorType = errorType;
            _settings = settings;

            var errorInfo = DynamicResources.ErrorInfo[errorType];
            // A null entry leaves Title and Description null.
            Title = errorInfo?.Title;
            Description = errorInfo?.Description;

            // Setting IsToggled to on here also runs OnPropertyChanged, which sets OnOff and writes
            // the same value back to the rule, so _settings must be assigned first. A rule that is
            // off leaves IsToggled unchanged and OnOff at its initial "Off".
            IsToggled = _settings.IsRuleOn(errorType);
            IsEnabled = _settings.IsRuleEnabled(errorType);
		}

        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.PropertyName == "IsToggled")
            {
                OnOff = IsToggled ? "On" : "Off";

                // First throws if no rule in any group has this error type.
                _settings.HarmonyRules.SelectMany(x => x.Rules).First(x => x.ErrorType == _errorType).On = IsToggled;
            }
        }
    }
}
