// Stand-in for CommunityToolkit.Maui's popup extensions (not served here): shows a popup on the
// page the user sees (the Shell's or navigation page's current page), see Popup.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Views;

public static class PopupExtensions
{
    public static void ShowPopup(this Page page, Popup popup) => _ = popup.Show(CurrentPage(page));

    public static Task<object?> ShowPopupAsync(this Page page, Popup popup) => popup.Show(CurrentPage(page));

    static Page CurrentPage(Page page) => page switch
    {
        Shell shell when shell.CurrentPage != null => shell.CurrentPage,
        NavigationPage navigation when navigation.CurrentPage != null => navigation.CurrentPage,
        _ => page
    };
}
