// Stand-in for CommunityToolkit.Maui (not served here): the toolkit's XAML namespace.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
