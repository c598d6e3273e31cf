namespace FourPartHarmony.Resources.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Styles : ResourceDictionary
{
	/// <summary>
	/// XAML styles here resolve StaticResource palette keys, so palette must load first.
	/// </summary>
	public Styles()
	{
		// Without this call the XAML styles are never loaded.
		InitializeComponent();
	}
}
