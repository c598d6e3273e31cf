// Stand-in for CommunityToolkit.Maui's snackbar look (not served here).
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core;

public class SnackbarOptions
{
    public Color BackgroundColor { get; set; } = Colors.LightGray;
    public Color TextColor { get; set; } = Colors.Black;
}
