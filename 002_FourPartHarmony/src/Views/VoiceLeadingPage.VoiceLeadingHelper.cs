/*
 * Declares a sealed helper class nested inside the page; its constructor does nothing.
 */
namespace FourPartHarmony.Views;

public partial class VoiceLeadingPage : Microsoft.Maui.Controls.ContentPage
{
    sealed partial class VoiceLeadingHelper
    {
        public VoiceLeadingHelper ( )
        {
        }
    }
}
