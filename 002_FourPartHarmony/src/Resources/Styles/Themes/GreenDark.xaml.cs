/*
 * Resource dictionary whose constructor fills it from its XAML-defined resources.
 */
namespace FourPartHarmony.Resources.Styles.Themes
{
	public partial class GreenDark : ResourceDictionary
	{
		public GreenDark() 
		{
			// Without this call the dictionary stays empty.
			this.InitializeComponent();
		}
	}
}
