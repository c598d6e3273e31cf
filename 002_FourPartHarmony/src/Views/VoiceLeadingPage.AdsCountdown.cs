/*
 * Adds a static lock and counter shared by every VoiceLeadingPage instance.
 */
using Microsoft.Maui.Controls;

namespace FourPartHarmony.Views;

public partial class VoiceLeadingPage : ContentPage
{
    // ロック・Admob広告カウントダウン
    static readonly object _lock = new();
    static int _adsCountdown = 2;
}
