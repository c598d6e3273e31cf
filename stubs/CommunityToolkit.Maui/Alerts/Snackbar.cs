// Stand-in for CommunityToolkit.Maui's Snackbar (not served here): Show hands the message to the
// host through Shown (sender: the snackbar); the host shows it and may run Action.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Snackbar
{
    public static event EventHandler? Shown;

    public string Text { get; init; } = string.Empty;
    public Action? Action { get; init; }
    public string ActionButtonText { get; init; } = "OK";
    public SnackbarOptions VisualOptions { get; init; } = new();

    public static Snackbar Make(string message, Action? action = null, string actionButtonText = "OK",
        SnackbarOptions? visualOptions = null)
        => new() { Text = message, Action = action, ActionButtonText = actionButtonText, VisualOptions = visualOptions ?? new() };

    public Task Show(CancellationToken token = default)
    {
        Shown?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
}
