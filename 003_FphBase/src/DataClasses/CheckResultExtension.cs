using MusicLib.Theory.VoiceLeading.Rules;

namespace FphBase.DataClasses
{
    /// <summary>
    /// A check result as listed on the page: the result plus the sizes of its row (colour box,
    /// text, help button), scaled to the display like the other list items.
    /// </summary>
    public class CheckResultExtension : CheckResult
    {
        public CheckResultExtension(CheckResult result) : base(result)
        {
        }

        public Thickness BorderPadding => Options.DisplayOptions.Recalculate(new Thickness(4, 2));

        public float BoxSize => Options.DisplayOptions.Recalculate(12f);

        public float FontSize => Options.DisplayOptions.Recalculate(12f);

        public float ImageHeight => Options.DisplayOptions.Recalculate(24f);

        public float ImageWidth => Options.DisplayOptions.Recalculate(24f);
    }
}
