/*
 * Gives the page's nested, sealed VoiceLeadingState class a public parameterless constructor.
 */
using Common;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace FourPartHarmony.Views;

public partial class VoiceLeadingPage : ContentPage
{
	private sealed partial class VoiceLeadingState
	{
		/// <summary>
		/// The empty body adds no setup beyond any field initializers.
		/// </summary>
		public VoiceLeadingState()
		{
		}
	}
}
