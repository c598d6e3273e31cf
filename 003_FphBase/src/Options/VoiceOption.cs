using CommunityToolkit.Mvvm.ComponentModel;
using MusicLib.Theory;

namespace FphBase.Options
{
    /// <summary>
    /// One voice's range in the settings: From and To are picked from FromRange and ToRange.
    /// A change of From or To raises Changed (sender: this option) with null args, which Settings
    /// takes as a user's change to persist, apply and announce.
    /// </summary>
    public partial class VoiceOption : ObservableObject
    {
        [ObservableProperty]
        private Note from;

        [ObservableProperty]
        private Note to;

        public event EventHandler? Changed;

        public List<Note> FromRange { get; set; }

        public string Name { get; set; }

        public List<Note> ToRange { get; set; }

        public VoiceKind VoiceKind { get; set; }

        partial void OnFromChanged(Note value) => Changed?.Invoke(this, null!);

        partial void OnToChanged(Note value) => Changed?.Invoke(this, null!);
    }
}
