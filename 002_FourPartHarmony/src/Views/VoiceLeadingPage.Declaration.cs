using FphBase.DataClasses;
using Microsoft.Maui.Controls;
using MusicLib.Theory;

namespace FourPartHarmony.Views;

public partial class VoiceLeadingPage : ContentPage
{
}
