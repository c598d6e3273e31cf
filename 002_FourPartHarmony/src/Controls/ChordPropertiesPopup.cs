/*
 * Builds a chord properties popup and sizes its grid, radio buttons and check boxes for the
 * current display aspect ratio. The constructor stores the settings, creates the controls, applies
 * the layout, then binds the view model and gives it a reference back to this popup. Layout is
 * chosen once, at construction, by switching on DisplayOptions.AspectRatio. Each ratio method sets
 * grid width and margin, font sizes, frame padding and frame corner shapes. Two event handlers
 * either close the popup or hand it to the subscription flow.
 */
using FphBase.Interfaces;
using FphBase.Options;
using FphBase.ViewModel;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;
using System;
using Microsoft.Maui.Controls;

namespace FourPartHarmony.Controls;

public partial class ChordPropertiesPopup : Popup
{
    #region Fields (1) 

    /// <summary>
    /// Vip_Tapped reads this field to reach the Subscription object; the constructor stores it
    /// without a null check, so a null value only fails when that tap happens.
    /// </summary>
    private readonly ISettings _settings;

    #endregion Fields 

    #region Constructors (1) 

    public ChordPropertiesPopup(ChordPropertiesPopupViewModel viewModel, ISettings settings)
    {
        _settings = settings;

        // Must run before SetLayout because it creates the named controls (mainGrid, radioTriad
        // and the rest) that the layout methods write to; reversing the order would dereference
        // null fields.
        InitializeComponent();

        SetLayout();

        // Binding comes after layout, and the view model then receives this popup through its
        // Popup property; a null viewModel throws a NullReferenceException at the Popup
        // assignment.
        BindingContext = viewModel;
        viewModel.Popup = this;
    }

    #endregion Constructors 

    #region Methods 

    private void btnClose_Clicked(object sender, EventArgs e)
    {
        // Dismisses the popup through the CommunityToolkit Popup.Close call; no result value is
        // passed back.
        Close();
    }

    private void SetLayout()
    {
        // There is no default branch, so an AspectRatio value not listed here leaves every control
        // at the sizes set by InitializeComponent. The switch runs only from the constructor, so a
        // later change to DisplayOptions.AspectRatio does not resize an open popup.
        switch (DisplayOptions.AspectRatio)
        {
            case AspectRatio.ASPECT32:
                SetAspect32();
                break;
            case AspectRatio.ASPECT43:
                SetAspect43();
                break;
            case AspectRatio.ASPECT53:
                SetAspect53();
                break;
            case AspectRatio.ASPECT169:
                SetAspect169();
                break;
            case AspectRatio.ASPECT1610:
                SetAspect1610();
                break;
            case AspectRatio.ASPECT209:
                SetAspect209();
                break;
        }
    }

    private void Vip_Tapped(object sender, TappedEventArgs e)
    {
        // Passes the popup itself, so the subscription flow receives the current popup instance
        // along with the request.
        _settings.Subscription.AskForVipAndGo(this);
    }

    #region Aspect Ratios

    private void SetAspect1610()
    {
        // Width is 90 percent of the display width in dp; for example, a WidthDp of 400 gives a
        // request of 360. The margin of 10 goes through Recalculate, the same call used for fonts,
        // padding and corners.
        mainGrid.WidthRequest = DisplayOptions.WidthDp * 0.9f;
        mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(10));

        // In a chained assignment, Recalculate(14.5) is evaluated once and that single result is
        // assigned to every control's FontSize, so all options share one size. Adding a new option
        // control means adding it to the FontSize, FramePadding and FrameRounds chains in each
        // aspect method.
        radioTriad.FontSize = radio7.FontSize =
            radioNoInv.FontSize = radioFirstInv.FontSize =
            radioSecondInv.FontSize = radioThirdInv.FontSize =
            radioRoot.FontSize = radioThird.FontSize =
            radioFifth.FontSize = radioSecondaryNone.FontSize =
            radioSecondaryDominant.FontSize = radioSecondarySubdominant.FontSize =
            radioSecondaryLeadingTone.FontSize = checkSus2.FontSize =
            checkSus4.FontSize = checkNo5.FontSize =
            radioBorrowNA.FontSize = radioBorrowMajor.FontSize =
            radioBorrowDorian.FontSize = radioBorrowPhrygian.FontSize =
            radioBorrowLydian.FontSize = radioBorrowMixolydian.FontSize =
            radioBorrowMinor.FontSize = radioBorrowLocrian.FontSize = DisplayOptions.Recalculate(14.5);

        // Thickness(5, 5) means 5 horizontally and 5 vertically, adjusted by Recalculate. This
        // chain includes the three check boxes, so they get the same padding as the radio buttons.
        radioTriad.FramePadding = radio7.FramePadding =
            radioNoInv.FramePadding = radioFirstInv.FramePadding =
            radioSecondInv.FramePadding = radioThirdInv.FramePadding =
            radioRoot.FramePadding = radioThird.FramePadding =
            radioFifth.FramePadding = radioSecondaryNone.FramePadding =
            radioSecondaryDominant.FramePadding = radioSecondarySubdominant.FramePadding =
            radioSecondaryLeadingTone.FramePadding = checkSus2.FramePadding =
            checkSus4.FramePadding = checkNo5.FramePadding =
            radioBorrowNA.FramePadding = radioBorrowMajor.FramePadding =
            radioBorrowDorian.FramePadding = radioBorrowPhrygian.FramePadding =
            radioBorrowLydian.FramePadding = radioBorrowMixolydian.FramePadding =
            radioBorrowMinor.FramePadding = radioBorrowLocrian.FramePadding = DisplayOptions.Recalculate(new Thickness(5, 5));

        // checkSus2, checkSus4 and checkNo5 are not in this FrameRounds chain. They keep whatever
        // corner shape they already had, while still receiving this method's font size and
        // padding.
        var br = DisplayOptions.Recalculate(new RoundRectangle { CornerRadius = 3.8f });
        radioTriad.FrameRounds = radio7.FrameRounds =
            radioNoInv.FrameRounds = radioFirstInv.FrameRounds =
            radioSecondInv.FrameRounds = radioThirdInv.FrameRounds =
            radioRoot.FrameRounds = radioThird.FrameRounds =
            radioFifth.FrameRounds = radioSecondaryNone.FrameRounds =
            radioSecondaryDominant.FrameRounds = radioSecondarySubdominant.FrameRounds =
            radioSecondaryLeadingTone.FrameRounds = radioBorrowNA.FrameRounds =
            radioBorrowMajor.FrameRounds = radioBorrowDorian.FrameRounds =
            radioBorrowPhrygian.FrameRounds = radioBorrowLydian.FrameRounds =
            radioBorrowMixolydian.FrameRounds = radioBorrowMinor.FrameRounds =
            radioBorrowLocrian.FrameRounds = br;
    }

    /// <summary>
    /// Sets the same values as SetAspect1610: 0.9 of the width, a margin of 10, font size 14.5,
    /// padding 5 and corner radius 3.8. Each ratio still has its own method, so retuning one ratio
    /// only requires editing that method.
    /// </summary>
    private void SetAspect169()
    {
        mainGrid.WidthRequest = DisplayOptions.WidthDp * 0.9f;
        mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(10));

        radioTriad.FontSize = radio7.FontSize =
            radioNoInv.FontSize = radioFirstInv.FontSize =
            radioSecondInv.FontSize = radioThirdInv.FontSize =
            radioRoot.FontSize = radioThird.FontSize =
            radioFifth.FontSize = radioSecondaryNone.FontSize =
            radioSecondaryDominant.FontSize = radioSecondarySubdominant.FontSize =
            radioSecondaryLeadingTone.FontSize = checkSus2.FontSize =
            checkSus4.FontSize = checkNo5.FontSize =
            radioBorrowNA.FontSize = radioBorrowMajor.FontSize =
            radioBorrowDorian.FontSize = radioBorrowPhrygian.FontSize =
            radioBorrowLydian.FontSize = radioBorrowMixolydian.FontSize =
            radioBorrowMinor.FontSize = radioBorrowLocrian.FontSize = DisplayOptions.Recalculate(14.5);

        radioTriad.FramePadding = radio7.FramePadding =
            radioNoInv.FramePadding = radioFirstInv.FramePadding =
            radioSecondInv.FramePadding = radioThirdInv.FramePadding =
            radioRoot.FramePadding = radioThird.FramePadding =
            radioFifth.FramePadding = radioSecondaryNone.FramePadding =
            radioSecondaryDominant.FramePadding = radioSecondarySubdominant.FramePadding =
            radioSecondaryLeadingTone.FramePadding = checkSus2.FramePadding =
            checkSus4.FramePadding = checkNo5.FramePadding =
            radioBorrowNA.FramePadding = radioBorrowMajor.FramePadding =
            radioBorrowDorian.FramePadding = radioBorrowPhrygian.FramePadding =
            radioBorrowLydian.FramePadding = radioBorrowMixolydian.FramePadding =
            radioBorrowMinor.FramePadding = radioBorrowLocrian.FramePadding = DisplayOptions.Recalculate(new Thickness(5, 5));

        var br = DisplayOptions.Recalculate(new RoundRectangle { CornerRadius = 3.8f });
        radioTriad.FrameRounds = radio7.FrameRounds =
            radioNoInv.FrameRounds = radioFirstInv.FrameRounds =
            radioSecondInv.FrameRounds = radioThirdInv.FrameRounds =
            radioRoot.FrameRounds = radioThird.FrameRounds =
            radioFifth.FrameRounds = radioSecondaryNone.FrameRounds =
            radioSecondaryDominant.FrameRounds = radioSecondarySubdominant.FrameRounds =
            radioSecondaryLeadingTone.FrameRounds = radioBorrowNA.FrameRounds =
            radioBorrowMajor.FrameRounds = radioBorrowDorian.FrameRounds =
            radioBorrowPhrygian.FrameRounds = radioBorrowLydian.FrameRounds =
            radioBorrowMixolydian.FrameRounds = radioBorrowMinor.FrameRounds =
            radioBorrowLocrian.FrameRounds = br;
    }

    /// <summary>
    /// Uses the same values again for the 20:9 ratio. Wide screens therefore get the same 90
    /// percent grid width as the other ratios in this group; for example, a WidthDp of 420 gives
    /// 378.
    /// </summary>
    private void SetAspect209()
    {
        mainGrid.WidthRequest = DisplayOptions.WidthDp * 0.9f;
        mainGrid.Margin = DisplayOptions.Recalculate(new Thickness(10));

        radioTriad.FontSize = radio7.FontSize =
            radioNoInv.FontSize = radioFirstInv.FontSize =
            radioSecondInv.FontSize = radioThirdInv.FontSize =
            radioRoot.FontSize = radioThird.FontSize =
            radioFifth.FontSize = radioSecondaryNone.FontSize =
            radioSecondaryDominant.FontSize = radioSecondarySubdominant.FontSize =
            radioSecondaryLeadingTone.FontSize = checkSus2.FontSize =
            checkSus4.FontSize = checkNo5.FontSize =
            radioBorrowNA.FontSize = radioBorrowMajor.FontSize =
            radioBorrowDorian.FontSize = radioBorrowPhrygian.FontSize =
            radioBorrowLydian.FontSize = radioBorrowMixolydian.FontSize =
            radioBorrowMinor.FontSize = radioBorrowLocrian.FontSize = DisplayOptions.Recalculate(14.5);

        radioTriad.FramePadding = radio7.FramePadding =
            radioNoInv.FramePadding = radioFirstInv.FramePadding =
            radioSecondInv.FramePadding = radioThirdInv.FramePadding =
            radioRoot.FramePadding = radioThird.FramePadding =
            radioFifth.FramePadding = radioSecondaryNone.FramePadding =
            radioSecondaryDominant.FramePadding = radioSecondarySubdominant.FramePadding =
            radioSecondaryLeadingTone.FramePadding = checkSus2.FramePadding =
            checkSus4.FramePadding = checkNo5.FramePadding =
            radioBorrowNA.FramePadding = radioBorrowMajor.FramePadding =
            radioBorrowDorian.FramePadding = radioBorrowPhrygian.FramePadding =
            radioBorrowLydian.FramePadding = radioBorrowMixolydian.FramePadding =
            radioBorrowMinor.FramePadding = radioBorrowLocrian.FramePadding = DisplayOptions.Recalculate(new Thickness(5, 5));

        var br = DisplayOptions.Recalculate(new RoundRectangle { CornerRadius = 3.8f });
        radioTriad.FrameRounds = radio7.FrameRounds =
            radioNoInv.FrameRounds = radioFirstInv.FrameRounds =
            radioSecondInv.FrameRounds = radioThirdInv.FrameRounds =
            radioRoot.FrameRounds = radioThird.FrameRounds =
            radioFifth.FrameRounds = radioSecondaryNone.FrameRounds =
            radioSecondaryDominant.FrameRounds = radioSecondarySubdominant.FrameRounds =
            radioSecondaryLeadingTone.FrameRounds = radioBorrowNA.FrameRounds =
            radioBorrowMajor.FrameRounds = radioBorrowDorian.FrameRounds =
            radioBorrowPhrygian.FrameRounds = radioBorrowLydian.FrameRounds =
            radioBorrowMixolydian.FrameRounds = radioBorrowMinor.FrameRounds =
            radioBorrowLocrian.FrameRounds = br;
    }

    #endregion Aspect Ratios

    #endregion Methods 
}
