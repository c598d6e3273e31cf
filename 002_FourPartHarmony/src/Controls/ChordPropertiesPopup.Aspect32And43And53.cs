/*
 * Sizes the controls of the chord properties popup for one of three aspect-ratio layouts, with one
 * private method per layout. Each method sets the main grid's width and margin, then gives one
 * font size and one frame padding to 24 controls (21 radio controls and three check boxes), then
 * gives the radio controls one shared rounded frame shape. Every number is either scaled from
 * DisplayOptions.WidthDp or passed through DisplayOptions.Recalculate, so the result depends on
 * what DisplayOptions holds when a method runs. The three method bodies are identical, so a change
 * meant for every layout must be repeated in all three, and a change made in one alone makes that
 * layout differ.
 */
using CommunityToolkit.Maui.Views;
using System.Text.Json;
using Microsoft.Maui.Controls.Shapes;
using FphBase.Options;
using FphBase;

namespace FourPartHarmony.Controls;

public partial class ChordPropertiesPopup : Popup
{
    /// <summary>
    /// Lays out the popup for the layout this name marks as 32. It keeps no state of its own, so
    /// calling it again overwrites the same properties with values recomputed from DisplayOptions
    /// at that moment.
    /// </summary>
    private void SetAspect32()
    {
        // The grid asks for 90% of DisplayOptions.WidthDp; for a width of 400 that is 400 * 0.9 =
        // 360.
        this.mainGrid.WidthRequest = DisplayOptions.WidthDp * 0.9f;
        // Thickness(10) puts 10 on all four sides, and this value goes through Recalculate before
        // it reaches the grid.
        this.mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(10));
        // Recalculate(14.5) is called once, and that one result is stored into every FontSize in
        // the chain, from radioTriad back up to radioBorrowMinor. A control added to the popup
        // needs a line here and in the padding chain below, or it keeps its default size.
        this.radioBorrowMinor.FontSize = this.radioBorrowLocrian.FontSize
            = this.radioBorrowMixolydian.FontSize
            = this.radioBorrowLydian.FontSize
            = this.radioBorrowPhrygian.FontSize
            = this.radioBorrowDorian.FontSize
            = this.radioBorrowMajor.FontSize
            = this.radioBorrowNA.FontSize
            = this.checkNo5.FontSize
            = this.checkSus4.FontSize
            = this.checkSus2.FontSize
            = this.radioSecondaryLeadingTone.FontSize
            = this.radioSecondarySubdominant.FontSize
            = this.radioSecondaryDominant.FontSize
            = this.radioSecondaryNone.FontSize
            = this.radioFifth.FontSize
            = this.radioThird.FontSize
            = this.radioRoot.FontSize
            = this.radioThirdInv.FontSize
            = this.radioSecondInv.FontSize
            = this.radioFirstInv.FontSize
            = this.radioNoInv.FontSize
            = this.radio7.FontSize
            = this.radioTriad.FontSize = DisplayOptions.Recalculate(14.5);

        // Thickness(5, 5) gives 5 to left and right and 5 to top and bottom. Thickness is a
        // struct, so each control holds its own copy, and changing one control's padding later
        // leaves the others alone, unlike the shared shape below.
        this.radioBorrowMinor.FramePadding = this.radioBorrowLocrian.FramePadding
            = this.radioBorrowMixolydian.FramePadding
            = this.radioBorrowLydian.FramePadding
            = this.radioBorrowPhrygian.FramePadding
            = this.radioBorrowDorian.FramePadding
            = this.radioBorrowMajor.FramePadding
            = this.radioBorrowNA.FramePadding
            = this.checkNo5.FramePadding
            = this.checkSus4.FramePadding
            = this.checkSus2.FramePadding
            = this.radioSecondaryLeadingTone.FramePadding
            = this.radioSecondarySubdominant.FramePadding
            = this.radioSecondaryDominant.FramePadding
            = this.radioSecondaryNone.FramePadding
            = this.radioFifth.FramePadding
            = this.radioThird.FramePadding
            = this.radioRoot.FramePadding
            = this.radioThirdInv.FramePadding
            = this.radioSecondInv.FramePadding
            = this.radioFirstInv.FramePadding
            = this.radioNoInv.FramePadding
            = this.radio7.FramePadding
            = this.radioTriad.FramePadding = DisplayOptions.Recalculate(new Thickness(5, 5));

        // One RoundRectangle is created here and the same object is assigned to the 20 radio
        // controls (the check boxes get no corner shape), because RoundRectangle is a reference
        // type. Changing a property on one control's FrameRounds later would change the frame of
        // every control. Give a control its own shape
        // if it should differ. The 3.8 corner radius goes through DisplayOptions.Recalculate once,
        // before it is shared, so every frame gets the same radius.
        var shape = DisplayOptions.Recalculate(new RoundRectangle() { CornerRadius = 3.8f });
        // The check boxes checkNo5, checkSus4 and checkSus2 are not in this chain, so they keep
        // whatever FrameRounds they already had. Each call starts from a new RoundRectangle, so
        // the shape built by an earlier call is not reused here.
        this.radioBorrowLocrian.FrameRounds = this.radioBorrowMinor.FrameRounds
            = this.radioBorrowMixolydian.FrameRounds
            = this.radioBorrowLydian.FrameRounds
            = this.radioBorrowPhrygian.FrameRounds
            = this.radioBorrowDorian.FrameRounds
            = this.radioBorrowMajor.FrameRounds
            = this.radioBorrowNA.FrameRounds
            = this.radioSecondaryLeadingTone.FrameRounds
            = this.radioSecondarySubdominant.FrameRounds
            = this.radioSecondaryDominant.FrameRounds
            = this.radioSecondaryNone.FrameRounds
            = this.radioFifth.FrameRounds
            = this.radioThird.FrameRounds
            = this.radioRoot.FrameRounds
            = this.radioThirdInv.FrameRounds
            = this.radioSecondInv.FrameRounds
            = this.radioFirstInv.FrameRounds
            = this.radioNoInv.FrameRounds
            = this.radio7.FrameRounds
            = this.radioTriad.FrameRounds = shape;
    }

    /// <summary>
    /// Lays out the popup for the layout marked 43, with the same steps and numbers as SetAspect32.
    /// Only the name differs, so tuning this aspect means editing this body on its own.
    /// </summary>
    private void SetAspect43()
    {
        // The 0.9 factor matches the other layouts, so for a given DisplayOptions.WidthDp this
        // grid is exactly as wide as in the 32 and 53 layouts.
        this.mainGrid.WidthRequest = DisplayOptions.WidthDp * 0.9f;
        // The margin stays at 10 on every side before Recalculate, as in the other two layouts.
        this.mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(10));
        // The base size 14.5 is the same as in the other layouts. With equal DisplayOptions, text
        // therefore comes out the same size in all three.
        this.radioBorrowMinor.FontSize = this.radioBorrowLocrian.FontSize
            = this.radioBorrowMixolydian.FontSize
            = this.radioBorrowLydian.FontSize
            = this.radioBorrowPhrygian.FontSize
            = this.radioBorrowDorian.FontSize
            = this.radioBorrowMajor.FontSize
            = this.radioBorrowNA.FontSize
            = this.checkNo5.FontSize
            = this.checkSus4.FontSize
            = this.checkSus2.FontSize
            = this.radioSecondaryLeadingTone.FontSize
            = this.radioSecondarySubdominant.FontSize
            = this.radioSecondaryDominant.FontSize
            = this.radioSecondaryNone.FontSize
            = this.radioFifth.FontSize
            = this.radioThird.FontSize
            = this.radioRoot.FontSize
            = this.radioThirdInv.FontSize
            = this.radioSecondInv.FontSize
            = this.radioFirstInv.FontSize
            = this.radioNoInv.FontSize
            = this.radio7.FontSize
            = this.radioTriad.FontSize = DisplayOptions.Recalculate(14.5);

        // Each control gets its own copy of the Thickness value, so one control's padding can
        // later be changed alone.
        this.radioBorrowMinor.FramePadding = this.radioBorrowLocrian.FramePadding
            = this.radioBorrowMixolydian.FramePadding
            = this.radioBorrowLydian.FramePadding
            = this.radioBorrowPhrygian.FramePadding
            = this.radioBorrowDorian.FramePadding
            = this.radioBorrowMajor.FramePadding
            = this.radioBorrowNA.FramePadding
            = this.checkNo5.FramePadding
            = this.checkSus4.FramePadding
            = this.checkSus2.FramePadding
            = this.radioSecondaryLeadingTone.FramePadding
            = this.radioSecondarySubdominant.FramePadding
            = this.radioSecondaryDominant.FramePadding
            = this.radioSecondaryNone.FramePadding
            = this.radioFifth.FramePadding
            = this.radioThird.FramePadding
            = this.radioRoot.FramePadding
            = this.radioThirdInv.FramePadding
            = this.radioSecondInv.FramePadding
            = this.radioFirstInv.FramePadding
            = this.radioNoInv.FramePadding
            = this.radio7.FramePadding
            = this.radioTriad.FramePadding = DisplayOptions.Recalculate(new Thickness(5, 5));

        // As in SetAspect32, one RoundRectangle object is shared by the 20 radio controls. A change
        // made to it through one control shows on all of them.
        var shape = DisplayOptions.Recalculate(new RoundRectangle() { CornerRadius = 3.8f });
        // As in SetAspect32, the three check boxes are left out of this chain and keep their
        // existing FrameRounds.
        this.radioBorrowLocrian.FrameRounds = this.radioBorrowMinor.FrameRounds
            = this.radioBorrowMixolydian.FrameRounds
            = this.radioBorrowLydian.FrameRounds
            = this.radioBorrowPhrygian.FrameRounds
            = this.radioBorrowDorian.FrameRounds
            = this.radioBorrowMajor.FrameRounds
            = this.radioBorrowNA.FrameRounds
            = this.radioSecondaryLeadingTone.FrameRounds
            = this.radioSecondarySubdominant.FrameRounds
            = this.radioSecondaryDominant.FrameRounds
            = this.radioSecondaryNone.FrameRounds
            = this.radioFifth.FrameRounds
            = this.radioThird.FrameRounds
            = this.radioRoot.FrameRounds
            = this.radioThirdInv.FrameRounds
            = this.radioSecondInv.FrameRounds
            = this.radioFirstInv.FrameRounds
            = this.radioNoInv.FrameRounds
            = this.radio7.FrameRounds
            = this.radioTriad.FrameRounds = shape;
    }

    /// <summary>
    /// Lays out the popup for the layout marked 53, with the same steps and values as SetAspect32
    /// and SetAspect43. Nothing here depends on which layout ran before, because every property it
    /// touches is assigned again.
    /// </summary>
    private void SetAspect53()
    {
        // The grid again requests nine tenths of DisplayOptions.WidthDp; a width of 500 gives 450.
        this.mainGrid.WidthRequest = DisplayOptions.WidthDp * 0.9f;
        // The margin is recomputed on each call rather than cached, so a change in DisplayOptions
        // between calls shows up here.
        this.mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(10));
        // The single Recalculate(14.5) result goes to all 24 controls, so their text sizes cannot
        // drift apart within one call.
        this.radioBorrowMinor.FontSize = this.radioBorrowLocrian.FontSize
            = this.radioBorrowMixolydian.FontSize
            = this.radioBorrowLydian.FontSize
            = this.radioBorrowPhrygian.FontSize
            = this.radioBorrowDorian.FontSize
            = this.radioBorrowMajor.FontSize
            = this.radioBorrowNA.FontSize
            = this.checkNo5.FontSize
            = this.checkSus4.FontSize
            = this.checkSus2.FontSize
            = this.radioSecondaryLeadingTone.FontSize
            = this.radioSecondarySubdominant.FontSize
            = this.radioSecondaryDominant.FontSize
            = this.radioSecondaryNone.FontSize
            = this.radioFifth.FontSize
            = this.radioThird.FontSize
            = this.radioRoot.FontSize
            = this.radioThirdInv.FontSize
            = this.radioSecondInv.FontSize
            = this.radioFirstInv.FontSize
            = this.radioNoInv.FontSize
            = this.radio7.FontSize
            = this.radioTriad.FontSize = DisplayOptions.Recalculate(14.5);

        // The padding chain lists the same 24 controls as the font chain above. Keep the two lists
        // in step when controls are added or removed.
        this.radioBorrowMinor.FramePadding = this.radioBorrowLocrian.FramePadding
            = this.radioBorrowMixolydian.FramePadding
            = this.radioBorrowLydian.FramePadding
            = this.radioBorrowPhrygian.FramePadding
            = this.radioBorrowDorian.FramePadding
            = this.radioBorrowMajor.FramePadding
            = this.radioBorrowNA.FramePadding
            = this.checkNo5.FramePadding
            = this.checkSus4.FramePadding
            = this.checkSus2.FramePadding
            = this.radioSecondaryLeadingTone.FramePadding
            = this.radioSecondarySubdominant.FramePadding
            = this.radioSecondaryDominant.FramePadding
            = this.radioSecondaryNone.FramePadding
            = this.radioFifth.FramePadding
            = this.radioThird.FramePadding
            = this.radioRoot.FramePadding
            = this.radioThirdInv.FramePadding
            = this.radioSecondInv.FramePadding
            = this.radioFirstInv.FramePadding
            = this.radioNoInv.FramePadding
            = this.radio7.FramePadding
            = this.radioTriad.FramePadding = DisplayOptions.Recalculate(new Thickness(5, 5));

        // As in SetAspect32, one RoundRectangle object is shared by the 20 radio controls. A change
        // made to it through one control shows on all of them.
        var shape = DisplayOptions.Recalculate(new RoundRectangle() { CornerRadius = 3.8f });
        // Only the radio controls receive the shared shape; the check boxes are skipped here as in
        // the other two layouts.
        this.radioBorrowLocrian.FrameRounds = this.radioBorrowMinor.FrameRounds
            = this.radioBorrowMixolydian.FrameRounds
            = this.radioBorrowLydian.FrameRounds
            = this.radioBorrowPhrygian.FrameRounds
            = this.radioBorrowDorian.FrameRounds
            = this.radioBorrowMajor.FrameRounds
            = this.radioBorrowNA.FrameRounds
            = this.radioSecondaryLeadingTone.FrameRounds
            = this.radioSecondarySubdominant.FrameRounds
            = this.radioSecondaryDominant.FrameRounds
            = this.radioSecondaryNone.FrameRounds
            = this.radioFifth.FrameRounds
            = this.radioThird.FrameRounds
            = this.radioRoot.FrameRounds
            = this.radioThirdInv.FrameRounds
            = this.radioSecondInv.FrameRounds
            = this.radioFirstInv.FrameRounds
            = this.radioNoInv.FrameRounds
            = this.radio7.FrameRounds
            = this.radioTriad.FrameRounds = shape;
    }
}
