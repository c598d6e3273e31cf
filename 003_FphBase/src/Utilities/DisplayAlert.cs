/*
 * Thin wrappers that show modal alerts and a text prompt on the page of the app's first window,
 * returning the task that completes when the user answers.
 */
using System.Threading.Tasks;

namespace FphBase.Utilities;

public static class DisplayAlert
{
    private const bool _showDebug = false;
    public static Task Alert(string title, string message)
    {
        return Microsoft.Maui.Controls.Application.Current.Windows[0].Page.DisplayAlert(title, message, "OK");
    }

    public static Task<bool> Alert(string title, string message, string accept, string cancel)
    {
        return Microsoft.Maui.Controls.Application.Current.Windows[0].Page.DisplayAlert(title, message, accept, cancel);
    }

    public static Task<string> Prompt(string title, string message, string accept, string cancel)
    {
        return Microsoft.Maui.Controls.Application.Current.Windows[0].Page.DisplayPromptAsync(title, message, accept, cancel);
    }

    /// <summary>
    /// Shows nothing and returns an already completed task, so callers can await it like the
    /// others.
    /// </summary>
    public static Task Debug(string title, string message)
    {
        return Task.CompletedTask;
    }
}
