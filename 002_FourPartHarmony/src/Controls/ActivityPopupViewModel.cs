/*
 * Binding context for ActivityPopup; the generator turns the text field into an observable Text
 * property.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace FourPartHarmony.Controls;

public sealed partial class ActivityPopupViewModel : ObservableObject
{
    [ObservableProperty]
    private string? text;
}
