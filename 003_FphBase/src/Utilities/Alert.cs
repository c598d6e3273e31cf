/*
 * Shows a transient snackbar with the message and an OK button, colored from the app's
 * InverseSurface and InverseOnSurface resources; the show task is discarded, so callers return
 * before the snackbar closes.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;

namespace FphBase.Utilities;

public static class Alert
{
    public static void Show(string message)
    {
        Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("InverseSurface", out var backgroundColor);
        Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue("InverseOnSurface", out var textColor);
        _ = CommunityToolkit.Maui.Alerts.Snackbar.Make(message, action:null, actionButtonText:"OK", visualOptions: new CommunityToolkit.Maui.Core.SnackbarOptions()
        {
            BackgroundColor = (Color)backgroundColor,
            TextColor = (Color)textColor,
        }).Show().ConfigureAwait(false);
    }
}
