namespace FourPartHarmony.Resources.Styles;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class Styles : ResourceDictionary
{
}
