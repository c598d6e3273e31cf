/*
 * Two layout presets for the voice-leading page, each assigning a fixed set of base sizes,
 * paddings, margins and corner shapes to the page's buttons, radio options, note labels, key
 * selector, grids and Roman numeral drawing, after passing each value through
 * DisplayOptions.Recalculate. SetAspect43 and SetAspect53 assign exactly the same list of
 * properties and differ only in the numbers. Calling either one therefore overwrites everything
 * the other set. A property added to one method must also be added to the other, or its value from
 * the previous preset would persist after a switch.
 */
using FourPartHarmony.Controls;
using FphBase;
using FphBase.Options;
using Microsoft.Maui.Controls.Shapes;
using static FourPartHarmony.Controls.RomanNumeralViewDrawable;

namespace FourPartHarmony.Views;

public partial class VoiceLeadingPage : ContentPage
{
    /// <summary>
    /// Applies the smaller preset: 38-unit square edit buttons, 10.64 option text and 8-unit Roman
    /// numeral line height.
    /// </summary>
    private void SetAspect43()
    {
        // In each chained assignment, Recalculate runs once and its single result is given to
        // every target. Here that makes all five edit buttons square and identical in size.
        btnPut.WidthRequest = btnPut.HeightRequest = btnInsertAfter.WidthRequest = btnInsertAfter.HeightRequest = btnInsertBefore.WidthRequest = btnInsertBefore.HeightRequest = btnDelete.WidthRequest = btnDelete.HeightRequest = btnUndo.WidthRequest = btnUndo.HeightRequest = DisplayOptions.Recalculate(38f);

        // chordProperties shares the option font size but is left out of the FramePadding and
        // FrameRounds chains below.
        radioTriad.FontSize = radio7.FontSize = radioNoInv.FontSize = radioFirstInv.FontSize = radioSecondInv.FontSize = radioThirdInv.FontSize = radioRoot.FontSize = radioThird.FontSize = radioFifth.FontSize = chordProperties.FontSize = radioSecondaryNone.FontSize = radioSecondaryDomimant.FontSize = DisplayOptions.Recalculate(10.64f);

        radioTriad.FramePadding = radio7.FramePadding = radioNoInv.FramePadding = radioFirstInv.FramePadding = radioSecondInv.FramePadding = radioThirdInv.FramePadding = radioRoot.FramePadding = radioThird.FramePadding = radioFifth.FramePadding = radioSecondaryNone.FramePadding = radioSecondaryDomimant.FramePadding = DisplayOptions.Recalculate(new Thickness(9.12, 1));

        // The four note labels share font, padding and width so the soprano, alto, tenor and bass
        // columns line up; at 34.2 wide they are narrower than in the 5:3 preset (49.4).
        lblNoteSoprano.FontSize = lblNoteAlto.FontSize = lblNoteTenor.FontSize = lblNoteBass.FontSize = DisplayOptions.Recalculate(9.12f);
        lblNoteSoprano.Padding = lblNoteAlto.Padding = lblNoteTenor.Padding = lblNoteBass.Padding = DisplayOptions.Recalculate(new Thickness(1.52, 0));
        lblNoteSoprano.WidthRequest = lblNoteAlto.WidthRequest = lblNoteTenor.WidthRequest = lblNoteBass.WidthRequest = DisplayOptions.Recalculate(34.2f);
        lblChordType.FontSize = lblSecondary.FontSize = lblInversion.FontSize = lblDouble.FontSize = DisplayOptions.Recalculate(7.6f);
        // KeySelector gets its own caption, value and padding sizes instead of joining the radio
        // padding chain, but it does join the FrameRounds chain.
        KeySelector.CaptionSize = DisplayOptions.Recalculate(7.6f);
        KeySelector.ValueSize = DisplayOptions.Recalculate(12.16f);
        KeySelector.FramePadding = DisplayOptions.Recalculate(new Thickness(10.64, 0));

        // The float overload result is widened to double here, while btnToStart passes a double
        // literal, so both routes must give the same scaled size for the two buttons to match.
        btnPlay.WidthRequest = DisplayOptions.Recalculate(34.2f);
        btnPlay.HeightRequest = DisplayOptions.Recalculate(26.6f);
        btnToStart.WidthRequest = DisplayOptions.Recalculate(34.2);
        btnToStart.HeightRequest = DisplayOptions.Recalculate(26.6);

        errorsCollection.MinimumHeightRequest = DisplayOptions.Recalculate(28.88f);
        MainVoiceLeadingView.Margin = DisplayOptions.Recalculate(new Thickness(3.8, 1));

        // All twelve framed controls, KeySelector included, receive the one RoundRectangle that
        // Recalculate returns, with a 3.8 corner radius in both presets.
        radioTriad.FrameRounds = radio7.FrameRounds = radioNoInv.FrameRounds = radioFirstInv.FrameRounds = radioSecondInv.FrameRounds = radioThirdInv.FrameRounds = radioRoot.FrameRounds = radioThird.FrameRounds = radioFifth.FrameRounds = KeySelector.FrameRounds = radioSecondaryNone.FrameRounds = radioSecondaryDomimant.FrameRounds = DisplayOptions.Recalculate(new RoundRectangle() { CornerRadius = 3.8f });

        mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(5.32));
        mainGrid.RowSpacing = mainGrid.ColumnSpacing = DisplayOptions.Recalculate(0f);
        // LineHeight and Padding are set through the type name, so they are static and shared by
        // every RoundNumeralViewDrawable instance, not only the one on this page.
        RomanNumeralViewDrawable.LineHeight = DisplayOptions.Recalculate(8f);
        RomanNumeralViewDrawable.Padding = DisplayOptions.Recalculate(new Thickness(7.6));
        bottomGrid.RowSpacing = DisplayOptions.Recalculate(0.2);
    }

    /// <summary>
    /// Applies the larger preset: every figure is equal to or larger than in SetAspect43 (buttons
    /// 38 to 48.64, option text 10.64 to 13.68, error area 28.88 to 41.04), except the Roman
    /// numeral line height.
    /// </summary>
    private void SetAspect53()
    {
        // Buttons grow by a factor of 1.28 over the 4:3 preset (48.64 / 38).
        btnPut.WidthRequest = btnPut.HeightRequest = btnInsertAfter.WidthRequest = btnInsertAfter.HeightRequest = btnInsertBefore.WidthRequest = btnInsertBefore.HeightRequest = btnDelete.WidthRequest = btnDelete.HeightRequest = btnUndo.WidthRequest = btnUndo.HeightRequest = DisplayOptions.Recalculate(48.64f);

        radioTriad.FontSize = radio7.FontSize = radioNoInv.FontSize = radioFirstInv.FontSize = radioSecondInv.FontSize = radioThirdInv.FontSize = radioRoot.FontSize = radioThird.FontSize = radioFifth.FontSize = chordProperties.FontSize = radioSecondaryNone.FontSize = radioSecondaryDomimant.FontSize = DisplayOptions.Recalculate(13.68f);

        radioTriad.FramePadding = radio7.FramePadding = radioNoInv.FramePadding = radioFirstInv.FramePadding = radioSecondInv.FramePadding = radioThirdInv.FramePadding = radioRoot.FramePadding = radioThird.FramePadding = radioFifth.FramePadding = radioSecondaryNone.FramePadding = radioSecondaryDomimant.FramePadding = DisplayOptions.Recalculate(new Thickness(9.12, 2));

        lblNoteSoprano.FontSize = lblNoteAlto.FontSize = lblNoteTenor.FontSize = lblNoteBass.FontSize = DisplayOptions.Recalculate(10.64f);
        lblNoteSoprano.Padding = lblNoteAlto.Padding = lblNoteTenor.Padding = lblNoteBass.Padding = DisplayOptions.Recalculate(new Thickness(2, 0));
        lblNoteSoprano.WidthRequest = lblNoteAlto.WidthRequest = lblNoteTenor.WidthRequest = lblNoteBass.WidthRequest = DisplayOptions.Recalculate(49.4f);
        lblChordType.FontSize = lblSecondary.FontSize = lblInversion.FontSize = lblDouble.FontSize = DisplayOptions.Recalculate(10.64f);
        // Caption size stays at 7.6 in both presets, while the value text grows from 12.16 to
        // 15.2.
        KeySelector.CaptionSize = DisplayOptions.Recalculate(7.6f);
        KeySelector.ValueSize = DisplayOptions.Recalculate(15.2f);
        KeySelector.FramePadding = DisplayOptions.Recalculate(new Thickness(13.68, 1));

        // As in the 4:3 preset, btnPlay uses float arguments and btnToStart uses double ones with
        // the same numbers.
        btnPlay.WidthRequest = DisplayOptions.Recalculate(38f);
        btnPlay.HeightRequest = DisplayOptions.Recalculate(26.6f);
        btnToStart.WidthRequest = DisplayOptions.Recalculate(38.0);
        btnToStart.HeightRequest = DisplayOptions.Recalculate(26.6);
        // A larger minimum height keeps the error list visible even when it holds few entries.
        errorsCollection.MinimumHeightRequest = DisplayOptions.Recalculate(41.04f);
        MainVoiceLeadingView.Margin = DisplayOptions.Recalculate(new Thickness(3.8, 1));

        radioTriad.FrameRounds = radio7.FrameRounds = radioNoInv.FrameRounds = radioFirstInv.FrameRounds = radioSecondInv.FrameRounds = radioThirdInv.FrameRounds = radioRoot.FrameRounds = radioThird.FrameRounds = radioFifth.FrameRounds = KeySelector.FrameRounds = radioSecondaryNone.FrameRounds = radioSecondaryDomimant.FrameRounds = DisplayOptions.Recalculate(new RoundRectangle() { CornerRadius = 3.8f });

        mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(5.32));
        mainGrid.RowSpacing = mainGrid.ColumnSpacing = DisplayOptions.Recalculate(0f);
        // Line height drops to 5 here, below the 8 used by SetAspect43, even though most other
        // sizes grow.
        RomanNumeralViewDrawable.LineHeight = DisplayOptions.Recalculate(5f);
        RomanNumeralViewDrawable.Padding = DisplayOptions.Recalculate(new Thickness(7.6));
        bottomGrid.RowSpacing = DisplayOptions.Recalculate(0.2);
    }

}
