// Stand-in for CommunityToolkit.Maui's Toast (not served here): Show hands the message to the host
// through Shown (sender: the toast).
namespace CommunityToolkit.Maui.Alerts;

public class Toast
{
    public static event EventHandler? Shown;

    public string Text { get; init; } = string.Empty;

    public static Toast Make(string message) => new() { Text = message };

    public Task Show(CancellationToken token = default)
    {
        Shown?.Invoke(this, EventArgs.Empty);
        return Task.CompletedTask;
    }
}
