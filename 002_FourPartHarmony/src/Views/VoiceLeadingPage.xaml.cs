/*
 * Code-behind for the voice-leading page: it refreshes the play button and shows a one-time
 * welcome when the page appears, passes taps and clicks to the VoiceLeadingPageViewModel held in
 * BindingContext, and sizes the controls to the screen. The key and chord-property popups are
 * awaited, so the view model is refreshed only after they close. SetLayout picks a sizing routine
 * by DisplayOptions.AspectRatio. Each shown routine passes fixed base numbers through
 * DisplayOptions.Recalculate into the toolbar buttons, radio options, note labels, key selector,
 * grids and RomanNumeralViewDrawable.
 */
using CommunityToolkit.Maui.Views;
using FourPartHarmony.Controls;
using FourPartHarmony.ViewModel;
using FphBase.DataClasses;
using FphBase.Options;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using MusicLib.Theory.VoiceLeading.Rules;

namespace FourPartHarmony.Views;

public partial class VoiceLeadingPage : ContentPage
{
	/// <summary>
	/// Runs on every appearance, not only the first, so both checks below are repeated each time
	/// the user comes back to this page.
	/// </summary>
	protected override void OnAppearing()
	{
		base.OnAppearing();
		// The theme may have changed on another page. The icons take its colours, unless a
		// playback shows the stop icon.
		if (App.Player?.IsPlaying != true)
		{
			(BindingContext as VoiceLeadingPageViewModel)!.SetPlayButton();
		}
		// The welcome is shown once, on the first start.
		if (!_settings.WelcomeShowed)
		{
			// The flag is set before the popup opens. ShowPopup is not awaited, so a later
			// appearance finds the flag already true and does not show the welcome again.
			_settings.WelcomeShowed = true;
			this.ShowPopup(new WelcomePopup());
		}
	}

	/// <summary>
	/// Picks the sizing routine for the current screen aspect ratio, as ChordPropertiesPopup does.
	/// 16:10 has no routine of its own and takes that of 5:3, its nearest ratio.
	/// </summary>
	private void SetLayout()
	{
		// There is no default branch. An AspectRatio value not listed here leaves every size
		// untouched.
		switch (DisplayOptions.AspectRatio)
		{
			case AspectRatio.ASPECT32:
				SetAspect32();
				break;
			case AspectRatio.ASPECT43:
				SetAspect43();
				break;
			case AspectRatio.ASPECT53:
			case AspectRatio.ASPECT1610:
				SetAspect53();
				break;
			case AspectRatio.ASPECT169:
				SetAspect169();
				break;
			case AspectRatio.ASPECT209:
				SetAspect209();
				break;
		}
	}

	/// <summary>
	/// The await holds RefreshKey back until the popup has closed, so it reads the key as the popup
	/// left it.
	/// </summary>
	private async void KeySelector_Clicked(object sender, EventArgs e)
	{
		// The popup writes the chosen key to the shared KeySelectorPopupViewModel, which RefreshKey
		// reads.
		await this.ShowPopupAsync(new KeySelectorPopup());
		(BindingContext as VoiceLeadingPageViewModel)!.RefreshKey();
	}

	private async void chordProperties_Clicked(object sender, EventArgs e)
	{
		var viewModel = (VoiceLeadingPageViewModel)BindingContext;
		// The popup sets itself as the view model's Popup, which holds back the view model's
		// reactions while it is open. Closing hands control back, and the chords are made anew
		// for all the changes at once.
		await this.ShowPopupAsync(new ChordPropertiesPopup(viewModel, _settings));
		// Popup is cleared before RegenerateChords runs, so the regeneration and what follows from
		// it are no longer held back by the closed popup.
		viewModel.Popup = null;
		await viewModel.RegenerateChords();
	}

	/// <summary>
	/// The view model decides whether this starts or stops playback. OnAppearing relies on
	/// App.Player.IsPlaying to leave the stop icon alone.
	/// </summary>
	private void btnPlay_Clicked(object sender, EventArgs e)
	{
		(BindingContext as VoiceLeadingPageViewModel)!.Play();
	}

	/// <summary>
	/// Selection moves to the first position through the view model's SelectedIndex setter.
	/// </summary>
	private void btnToStart_Clicked(object sender, EventArgs e)
	{
		(BindingContext as VoiceLeadingPageViewModel)!.SelectedIndex = 0;
	}

	/// <summary>
	/// A tapped scale-chord tile selects its chord.
	/// </summary>
	private void RomanNumeralView_Tapped(object sender, EventArgs e)
	{
		// The property pattern matches only a RomanNumeralView whose BindingContext is a
		// ScaleChordElement. Any other sender or context is ignored, and the selection stays as it
		// was.
		if (sender is RomanNumeralView { BindingContext: ScaleChordElement element })
		{
			(BindingContext as VoiceLeadingPageViewModel)!.SelectedChord = element;
		}
	}

	/// <summary>
	/// A tapped voicing card selects its voicing.
	/// </summary>
	private void VoiceLeadingView_Tapped(object sender, EventArgs e)
	{
		// Matches only a GrandStaffView bound to a VoiceLeadingChordsItem. Any other tap is
		// ignored.
		if (sender is GrandStaffView { BindingContext: VoiceLeadingChordsItem item })
		{
			(BindingContext as VoiceLeadingPageViewModel)!.SelectedVoiceLeading = item;
		}
	}

	/// <summary>
	/// The info popup is shown without awaiting, because nothing here depends on how it closes.
	/// </summary>
	private void HelpButton_Clicked(object sender, EventArgs e)
	{
		// CommandParameter is bound to the row's ErrorType, as on the rules page.
		this.ShowPopup(new InfoPopup((ErrorType)((ImageButton)sender).CommandParameter));
	}

	/// <summary>
	/// Sizing for 16:9. The base numbers here lie between those of 3:2 and 20:9.
	/// </summary>
	private void SetAspect169()
	{
		#region магические вещи
		// The chain copies btnUndo's size from button to button, so all five toolbar buttons end
		// up as equal squares. For example, if Recalculate(48.64) gives x, then btnUndo,
		// btnDelete, btnInsertBefore, btnInsertAfter and btnPut are each x by x.
		btnUndo.WidthRequest = btnUndo.HeightRequest = DisplayOptions.Recalculate(48.64);
		btnDelete.HeightRequest = btnUndo.HeightRequest;
		btnDelete.WidthRequest = btnDelete.HeightRequest;
		btnInsertBefore.HeightRequest = btnDelete.WidthRequest;
		btnInsertBefore.WidthRequest = btnInsertBefore.HeightRequest;
		btnInsertAfter.WidthRequest = btnInsertBefore.WidthRequest;
		btnInsertAfter.HeightRequest = btnInsertAfter.WidthRequest;
		btnPut.HeightRequest = btnInsertAfter.HeightRequest;
		btnPut.WidthRequest = btnPut.HeightRequest;

		// One recalculated size is shared by the two secondary-chord options, the chordProperties
		// control and, through the chain, every chord-type, inversion and doubling option.
		radioSecondaryNone.FontSize = radioSecondaryDomimant.FontSize = DisplayOptions.Recalculate(13);
		radioFifth.FontSize = chordProperties.FontSize = radioSecondaryNone.FontSize;
		radioThird.FontSize = radioFifth.FontSize;
		radioRoot.FontSize = radioThird.FontSize;
		radioThirdInv.FontSize = radioRoot.FontSize;
		radioSecondInv.FontSize = radioThirdInv.FontSize;
		radioFirstInv.FontSize = radioSecondInv.FontSize;
		radioNoInv.FontSize = radioFirstInv.FontSize;
		radio7.FontSize = radioNoInv.FontSize;
		radioTriad.FontSize = radio7.FontSize;


		// Thickness(10, 2) means 10 left and right and 2 top and bottom. All eleven radio options
		// share this frame padding.
		radioSecondaryNone.FramePadding
			= radioSecondaryDomimant.FramePadding = DisplayOptions.Recalculate(new Thickness(10, 2));
		radioFifth.FramePadding = radioThird.FramePadding = radioRoot.FramePadding
			= radioThirdInv.FramePadding = radioSecondInv.FramePadding = radioFirstInv.FramePadding
			= radioNoInv.FramePadding = radio7.FramePadding = radioTriad.FramePadding
			= radioSecondaryNone.FramePadding;

		// The four voice note labels share font, padding and width, so the soprano, alto, tenor
		// and bass cells line up.
		lblNoteSoprano.FontSize = lblNoteAlto.FontSize = lblNoteTenor.FontSize
			= lblNoteBass.FontSize = DisplayOptions.Recalculate(10.64);

		lblNoteSoprano.Padding = lblNoteAlto.Padding = lblNoteTenor.Padding
			= lblNoteBass.Padding = DisplayOptions.Recalculate(new Thickness(2, 1));

		lblNoteSoprano.WidthRequest = lblNoteAlto.WidthRequest = lblNoteTenor.WidthRequest
			= lblNoteBass.WidthRequest = DisplayOptions.Recalculate(53.2);

		lblChordType.FontSize = lblInversion.FontSize = lblDouble.FontSize
			= lblSecondary.FontSize = DisplayOptions.Recalculate(12.16);
		KeySelector.CaptionSize = DisplayOptions.Recalculate(9.12f);
		KeySelector.ValueSize = DisplayOptions.Recalculate(15.2f);
		KeySelector.FramePadding = DisplayOptions.Recalculate(new Thickness(13.68, 2));

		// The play and to-start buttons share a size that is wider than it is tall, unlike the
		// square toolbar buttons.
		btnPlay.WidthRequest = DisplayOptions.Recalculate(45.6);
		btnPlay.HeightRequest = DisplayOptions.Recalculate(34.2);
		btnToStart.WidthRequest = DisplayOptions.Recalculate(45.6);
		btnToStart.HeightRequest = DisplayOptions.Recalculate(34.2);
		errorsCollection.MinimumHeightRequest = DisplayOptions.Recalculate(44.08f);
		MainVoiceLeadingView.Margin = DisplayOptions.Recalculate(new Thickness(5, 1));
		// A single recalculated corner shape is assigned to all twelve frames: the eleven radio
		// options and the key selector.
		var round = DisplayOptions.Recalculate(new RoundRectangle() { CornerRadius = 3 });
		radioTriad.FrameRounds = radio7.FrameRounds = radioNoInv.FrameRounds = radioFirstInv.FrameRounds
			= radioSecondInv.FrameRounds = radioThirdInv.FrameRounds = radioRoot.FrameRounds
			= radioThird.FrameRounds = radioFifth.FrameRounds = KeySelector.FrameRounds
			= radioSecondaryNone.FrameRounds = radioSecondaryDomimant.FrameRounds
			= round;
		// Row and column spacing here is 1, the same as for 3:2. 20:9 uses 7.6.
		mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(7));
		mainGrid.RowSpacing = mainGrid.ColumnSpacing = DisplayOptions.Recalculate(1f);

		RomanNumeralViewDrawable.LineHeight = DisplayOptions.Recalculate(6);
		RomanNumeralViewDrawable.Padding = DisplayOptions.Recalculate(new Thickness(5));
		// Row spacing in the bottom grid is a fraction of a unit before recalculation, 0.2 here
		// and for 3:2.
		bottomGrid.RowSpacing = DisplayOptions.Recalculate(0.2);
		#endregion
	}

	/// <summary>
	/// Sizing for 20:9, with the largest base numbers of the shown routines. The assignments follow
	/// the same order and sharing as in SetAspect169.
	/// </summary>
	private void SetAspect209()
	{
		#region магические вещи
		// Toolbar buttons are squares of Recalculate(60.8), copied along the chain as in
		// SetAspect169.
		btnUndo.WidthRequest = btnUndo.HeightRequest = DisplayOptions.Recalculate(60.8f);
		btnDelete.HeightRequest = btnUndo.HeightRequest;
		btnDelete.WidthRequest = btnDelete.HeightRequest;
		btnInsertBefore.HeightRequest = btnDelete.WidthRequest;
		btnInsertBefore.WidthRequest = btnInsertBefore.HeightRequest;
		btnInsertAfter.WidthRequest = btnInsertBefore.WidthRequest;
		btnInsertAfter.HeightRequest = btnInsertAfter.WidthRequest;
		btnPut.HeightRequest = btnInsertAfter.HeightRequest;
		btnPut.WidthRequest = btnPut.HeightRequest;

		radioSecondaryNone.FontSize = radioSecondaryDomimant.FontSize = DisplayOptions.Recalculate(14.5);
		radioFifth.FontSize = chordProperties.FontSize = radioSecondaryNone.FontSize;
		radioThird.FontSize = radioFifth.FontSize;
		radioRoot.FontSize = radioThird.FontSize;
		radioThirdInv.FontSize = radioRoot.FontSize;
		radioSecondInv.FontSize = radioThirdInv.FontSize;
		radioFirstInv.FontSize = radioSecondInv.FontSize;
		radioNoInv.FontSize = radioFirstInv.FontSize;
		radio7.FontSize = radioNoInv.FontSize;
		radioTriad.FontSize = radio7.FontSize;


		// The radio frames here are taller and narrower than for 16:9: 5 horizontal and 3.8
		// vertical, against 10 and 2.
		radioSecondaryNone.FramePadding
			= radioSecondaryDomimant.FramePadding = DisplayOptions.Recalculate(new Thickness(5, 3.8f));
		radioFifth.FramePadding = radioThird.FramePadding = radioRoot.FramePadding
			= radioThirdInv.FramePadding = radioSecondInv.FramePadding = radioFirstInv.FramePadding
			= radioNoInv.FramePadding = radio7.FramePadding = radioTriad.FramePadding
			= radioSecondaryNone.FramePadding;

		lblNoteSoprano.FontSize = lblNoteAlto.FontSize = lblNoteTenor.FontSize
			= lblNoteBass.FontSize = DisplayOptions.Recalculate(13.68f);

		// Note-label padding is 1.52 horizontal and 0.76 vertical, shared by all four voices.
		lblNoteSoprano.Padding = lblNoteAlto.Padding = lblNoteTenor.Padding
			= lblNoteBass.Padding = DisplayOptions.Recalculate(new Thickness(1.52f, .76f));

		lblNoteSoprano.WidthRequest = lblNoteAlto.WidthRequest = lblNoteTenor.WidthRequest
			= lblNoteBass.WidthRequest = DisplayOptions.Recalculate(53.2f);

		lblChordType.FontSize = lblInversion.FontSize = lblDouble.FontSize
			= lblSecondary.FontSize = DisplayOptions.Recalculate(15.2f);
		KeySelector.CaptionSize = DisplayOptions.Recalculate(10.64f);
		KeySelector.ValueSize = DisplayOptions.Recalculate(19.76f);
		KeySelector.FramePadding = DisplayOptions.Recalculate(new Thickness(15.2f, 2.28f));

		// The play buttons are 45.6 wide, as for 16:9, but taller at 41.8.
		btnPlay.WidthRequest = DisplayOptions.Recalculate(45.6f);
		btnPlay.HeightRequest = DisplayOptions.Recalculate(41.8f);
		btnToStart.WidthRequest = DisplayOptions.Recalculate(45.6);
		btnToStart.HeightRequest = DisplayOptions.Recalculate(41.8);
		errorsCollection.MinimumHeightRequest = DisplayOptions.Recalculate(41.04f);
		MainVoiceLeadingView.Margin = DisplayOptions.Recalculate(new Thickness(3.8f));
		var round = DisplayOptions.Recalculate(new RoundRectangle() { CornerRadius = 3.8f });
		radioTriad.FrameRounds = radio7.FrameRounds = radioNoInv.FrameRounds = radioFirstInv.FrameRounds
			= radioSecondInv.FrameRounds = radioThirdInv.FrameRounds = radioRoot.FrameRounds
			= radioThird.FrameRounds = radioFifth.FrameRounds = KeySelector.FrameRounds
			= radioSecondaryNone.FrameRounds = radioSecondaryDomimant.FrameRounds
			= round;
		mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(5.32f));
		// Grid spacing is 7.6 here, against 1 for 16:9 and 3:2.
		mainGrid.RowSpacing = mainGrid.ColumnSpacing = DisplayOptions.Recalculate(7.6f);

		RomanNumeralViewDrawable.LineHeight = DisplayOptions.Recalculate(7.6f);
		RomanNumeralViewDrawable.Padding = DisplayOptions.Recalculate(new Thickness(7.6f));
		// Bottom-grid row spacing is 1.5, above the 0.2 of the other two routines.
		bottomGrid.RowSpacing = DisplayOptions.Recalculate(1.5);
		#endregion
	}

	/// <summary>
	/// Sizing for 3:2, with the smallest base numbers of the shown routines. It follows the same
	/// assignment order as the others.
	/// </summary>
	private void SetAspect32()
	{
		#region магические вещи
		// Toolbar buttons are squares of Recalculate(42.56), shared along the chain.
		btnUndo.WidthRequest = btnUndo.HeightRequest = DisplayOptions.Recalculate(42.56f);
		btnDelete.HeightRequest = btnUndo.HeightRequest;
		btnDelete.WidthRequest = btnDelete.HeightRequest;
		btnInsertBefore.HeightRequest = btnDelete.WidthRequest;
		btnInsertBefore.WidthRequest = btnInsertBefore.HeightRequest;
		btnInsertAfter.WidthRequest = btnInsertBefore.WidthRequest;
		btnInsertAfter.HeightRequest = btnInsertAfter.WidthRequest;
		btnPut.HeightRequest = btnInsertAfter.HeightRequest;
		btnPut.WidthRequest = btnPut.HeightRequest;

		radioSecondaryNone.FontSize = radioSecondaryDomimant.FontSize = DisplayOptions.Recalculate(12.16f);
		radioFifth.FontSize = chordProperties.FontSize = radioSecondaryNone.FontSize;
		radioThird.FontSize = radioFifth.FontSize;
		radioRoot.FontSize = radioThird.FontSize;
		radioThirdInv.FontSize = radioRoot.FontSize;
		radioSecondInv.FontSize = radioThirdInv.FontSize;
		radioFirstInv.FontSize = radioSecondInv.FontSize;
		radioNoInv.FontSize = radioFirstInv.FontSize;
		radio7.FontSize = radioNoInv.FontSize;
		radioTriad.FontSize = radio7.FontSize;


		// Radio frames are padded 9.12 horizontal and 2 vertical, shared by all eleven options.
		radioSecondaryNone.FramePadding
			= radioSecondaryDomimant.FramePadding = DisplayOptions.Recalculate(new Thickness(9.12f, 2));
		radioFifth.FramePadding = radioThird.FramePadding = radioRoot.FramePadding
			= radioThirdInv.FramePadding = radioSecondInv.FramePadding = radioFirstInv.FramePadding
			= radioNoInv.FramePadding = radio7.FramePadding = radioTriad.FramePadding
			= radioSecondaryNone.FramePadding;

		lblNoteSoprano.FontSize = lblNoteAlto.FontSize = lblNoteTenor.FontSize
			= lblNoteBass.FontSize = DisplayOptions.Recalculate(9.12f);

		// Note labels get no vertical padding here, only 1.52 on each side.
		lblNoteSoprano.Padding = lblNoteAlto.Padding = lblNoteTenor.Padding
			= lblNoteBass.Padding = DisplayOptions.Recalculate(new Thickness(1.52f, 0));

		lblNoteSoprano.WidthRequest = lblNoteAlto.WidthRequest = lblNoteTenor.WidthRequest
			= lblNoteBass.WidthRequest = DisplayOptions.Recalculate(45.6f);

		lblChordType.FontSize = lblInversion.FontSize = lblDouble.FontSize
			= lblSecondary.FontSize = DisplayOptions.Recalculate(9.12f);
		KeySelector.CaptionSize = DisplayOptions.Recalculate(7.6f);
		KeySelector.ValueSize = DisplayOptions.Recalculate(13.68f);
		KeySelector.FramePadding = DisplayOptions.Recalculate(new Thickness(12.16f, 1));

		// The play and to-start buttons are 38 by 26.6 before recalculation. One is given float
		// literals and the other double literals, but the base numbers are the same.
		btnPlay.WidthRequest = DisplayOptions.Recalculate(38.0f);
		btnPlay.HeightRequest = DisplayOptions.Recalculate(26.6f);
		btnToStart.WidthRequest = DisplayOptions.Recalculate(38d);
		btnToStart.HeightRequest = DisplayOptions.Recalculate(26.6);
		errorsCollection.MinimumHeightRequest = DisplayOptions.Recalculate(28.88f);
		MainVoiceLeadingView.Margin = DisplayOptions.Recalculate(new Thickness(3.8f, 1));
		var round = DisplayOptions.Recalculate(new RoundRectangle() { CornerRadius = 3.8f });
		radioTriad.FrameRounds = radio7.FrameRounds = radioNoInv.FrameRounds = radioFirstInv.FrameRounds
			= radioSecondInv.FrameRounds = radioThirdInv.FrameRounds = radioRoot.FrameRounds
			= radioThird.FrameRounds = radioFifth.FrameRounds = KeySelector.FrameRounds
			= radioSecondaryNone.FrameRounds = radioSecondaryDomimant.FrameRounds
			= round;
		mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(5.32f));
		mainGrid.RowSpacing = mainGrid.ColumnSpacing = DisplayOptions.Recalculate(1f);

		// Roman-numeral line height is 10 here, larger than the 6 of 16:9 and the 7.6 of 20:9,
		// even though the other sizes in this routine are smaller.
		RomanNumeralViewDrawable.LineHeight = DisplayOptions.Recalculate(10);
		RomanNumeralViewDrawable.Padding = DisplayOptions.Recalculate(new Thickness(7.6f));
		bottomGrid.RowSpacing = DisplayOptions.Recalculate(0.2);
		#endregion
	}
}
