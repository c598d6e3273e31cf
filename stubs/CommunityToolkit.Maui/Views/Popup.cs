// Stand-in for CommunityToolkit.Maui's Popup (not served here). A popup is shown on a page by
// PopupExtensions: it takes that page as Parent (so resources and bindings reach it) and stays in
// OpenPopups until Close, which completes ShowPopupAsync with the value given to it. The host reads
// OpenPopups (the last one is on top) and is told of each change by OpenPopupsChanged.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Views;

[ContentProperty(nameof(Content))]
public class Popup : ContentView
{
    public static readonly BindableProperty ColorProperty =
        BindableProperty.Create(nameof(Color), typeof(Color), typeof(Popup), Colors.LightGray);

    public static readonly BindableProperty CanBeDismissedByTappingOutsideOfPopupProperty =
        BindableProperty.Create(nameof(CanBeDismissedByTappingOutsideOfPopup), typeof(bool), typeof(Popup), true);

    static readonly List<Popup> open = new();
    TaskCompletionSource<object?>? result;

    /// <summary>Raised (sender: the popup) after a popup was shown or closed.</summary>
    public static event EventHandler? OpenPopupsChanged;

    /// <summary>The popups shown and not closed yet, in the order they were shown.</summary>
    public static IReadOnlyList<Popup> OpenPopups
    {
        get { lock (open) return open.ToArray(); }
    }

    public Color Color
    {
        get => (Color)GetValue(ColorProperty);
        set => SetValue(ColorProperty, value);
    }

    public bool CanBeDismissedByTappingOutsideOfPopup
    {
        get => (bool)GetValue(CanBeDismissedByTappingOutsideOfPopupProperty);
        set => SetValue(CanBeDismissedByTappingOutsideOfPopupProperty, value);
    }

    /// <summary>The size asked for; zero leaves it to the content.</summary>
    public Size Size { get; set; }

    public bool IsOpen => result is { Task.IsCompleted: false };

    /// <summary>Closes the popup; the ShowPopupAsync that showed it completes with <paramref name="result"/>.</summary>
    public void Close(object? result = null)
    {
        var shown = this.result;
        bool removed;
        lock (open) removed = open.Remove(this);
        shown?.TrySetResult(result);
        if (removed)
            OpenPopupsChanged?.Invoke(this, EventArgs.Empty);
    }

    internal Task<object?> Show(Page page)
    {
        lock (open)
        {
            if (IsOpen)
                return result!.Task;
            result = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
            Parent = page;
            open.Add(this);
        }
        OpenPopupsChanged?.Invoke(this, EventArgs.Empty);
        return result.Task;
    }
}
