/*
 * Builds the item template that shows each voice-leading chord item as a bordered grand staff.
 * Each staff binds its key, chords, colouring and minimum size to the item, and takes its colours
 * from dynamic resources so they follow resource changes.
 */
using FourPartHarmony.Controls;
using FphBase.DataClasses;

namespace FourPartHarmony.Views;

public partial class VoiceLeadingPage : ContentPage
{
	private DataTemplate CreateVoiceLeadingChordsTemplate ()
	{
		// The factory runs for each item the template creates, so every item gets its own Border
		// and GrandStaffView, and the bindings resolve against that item's properties.
		return new DataTemplate ( () =>
		{
			var border = new Border ();
			var grandStaffView = new GrandStaffView ();

			border.SetBinding ( Border.PaddingProperty, nameof ( VoiceLeadingChordsItem.BorderPadding ) );
			border.SetDynamicResource ( Border.StrokeProperty, "Outline" );

			grandStaffView.SetBinding ( GrandStaffView.KeyProperty, nameof ( VoiceLeadingChordsItem.Key ) );
			grandStaffView.SetBinding ( GrandStaffView.ChordsProperty, nameof ( VoiceLeadingChordsItem.Chords ) );
			grandStaffView.SetBinding ( GrandStaffView.ColorifyProperty, nameof ( VoiceLeadingChordsItem.Colorify ) );
			grandStaffView.SetDynamicResource ( GrandStaffView.HighlightColorProperty, "ChordColorify" );
			grandStaffView.SetBinding ( VisualElement.MinimumHeightRequestProperty, nameof ( VoiceLeadingChordsItem.GrandStaffHeight ) );
			grandStaffView.SetBinding ( VisualElement.MinimumWidthRequestProperty, nameof ( VoiceLeadingChordsItem.GrandStaffWidth ) );
			// These are fixed values rather than bindings: one chord per page, with clefs and no
			// key signature.
			grandStaffView.SetValue ( GrandStaffView.NumberOfChordsPerPageProperty, 1 );
			grandStaffView.SetDynamicResource ( GrandStaffView.PenColorProperty, "OnBackground" );
			grandStaffView.SetValue ( GrandStaffView.RenderClefsProperty, true );
			grandStaffView.SetValue ( GrandStaffView.RenderKeySignatureProperty, false );
			grandStaffView.SetDynamicResource ( GrandStaffView.SelectionColorProperty, "NoteHighlight" );
			grandStaffView.SetDynamicResource ( GrandStaffView.SheetColorProperty, "Background" );
			// Each created staff forwards its taps to the same page handler.
			grandStaffView.Tapped += this.VoiceLeadingView_Tapped;

			border.Content = grandStaffView;
			return border;
		} );
	}
}
