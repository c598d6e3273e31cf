/*
 * Nests a private sealed helper class inside the page, with an empty parameterless constructor.
 */
using Microsoft.Maui.Controls;

namespace FourPartHarmony.Views
{
    public partial class VoiceLeadingPage : ContentPage
    {
        private sealed partial class EmptyHelper
        {
            public EmptyHelper()
            {
            }
        }
    }
}
