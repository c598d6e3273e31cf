/*
 * End-to-end tests that drive the launched app for its VIP page, purchases and VIP offer, its
 * lifecycle, the Shell menu, the root Back prompt and the welcome popup. Each test acts through
 * the HeadlessApp and checks the result through the visual tree, dialogs, popups, the view models
 * and the lines captured by HostLog. The store, the subscription settings and the backend's list
 * of posted purchases are shared and static across the "App" collection. So every test that
 * changes them puts them back in a finally block, and expected counts are taken relative to values
 * recorded first.
 */
using FourPartHarmony.Controls;
using FourPartHarmony.ViewModel;
using FourPartHarmony.Views;
using FphBase.Interfaces;
using MauiHost;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Plugin.InAppBilling;
using Plugin.MauiMTAdmob;
using Plugin.MauiMTAdmob.Controls;

namespace FourPartHarmony.Tests;

/// <summary>The VIP page and its purchases, the VIP offer, the app's lifecycle, the Shell menu and the welcome, in
/// the launched app. The store stand-in answers unpaid and the backend stand-in refuses every purchase; a test that
/// adds a purchase to the store clears it and the subscription state it left.</summary>
[Collection("App")]
public class VipAndShellJobTests(LaunchedApp launched)
{
    /// <summary>
    /// The app comes from the collection fixture, so navigation, settings and popups carry over
    /// from one test to the next.
    /// </summary>
    HeadlessApp App => launched.App;
    /// <summary>
    /// Resolved on every access from the settings service; tests write its flags directly, and
    /// ClearPurchase resets them.
    /// </summary>
    ISubscriptionOptions Subscription => App.Services.GetRequiredService<ISettings>().Subscription;
    /// <summary>
    /// Static, so Available, PurchaseFailsWith and added purchases persist into later tests unless
    /// reset.
    /// </summary>
    static InAppBilling Store => CrossInAppBilling.Current;
    static Audio.ChordsPlayer? Player => global::FourPartHarmony.App.Player;

    /// <summary>What the platform logged while <paramref name="act"/> ran.</summary>
    static List<string> Logged(Action act)
    {
        var before = HostLog.Lines.Count;
        act();
        return HostLog.Lines.Skip(before).ToList();
    }

    /// <summary>The VIP page as it appears anew (it checks the purchases and asks the store for prices).</summary>
    VipPageViewModel OpenVip()
    {
        App.Go("//VoiceLeadingPage");
        App.Menu("VIP Membership");
        return Assert.IsType<VipPageViewModel>(Assert.IsType<VipPage>(App.CurrentPage).BindingContext);
    }

    /// <summary>
    /// A new instance on each call, so the app can set IsAcknowledged on this object and a test can
    /// check it without touching other tests; it starts purchased, unacknowledged and three days
    /// old.
    /// </summary>
    static InAppBillingPurchase Bought() => new()
    {
        Id = "GPA.0001", ProductId = "monthly_subs", PurchaseToken = "token-0001", State = PurchaseState.Purchased,
        TransactionDateUtc = DateTime.UtcNow.AddDays(-3), IsAcknowledged = false,
    };

    void ClearPurchase()
    {
        Store.ClearPurchases();
        // The chained assignment sets all three flags to false, leaving the app unpaid with no
        // pending restore.
        Subscription.HasPurchased = Subscription.HasVerifiedPurchase = Subscription.ErrorDuringPurchase = false;
    }

    [Fact]
    public void VipPageShowsThePricesAndACancelledPurchaseLeavesTheAppUnpaid()
    {
        var vm = OpenVip();
        var tree = App.Tree();
        // Tree lines read as name, type and text; while unpaid, the restore button and the VIP
        // grid are absent.
        Assert.Contains("btnMonthly (Button) \"Monthly - $0.99\"", tree);
        Assert.Contains("bntAnnually (Button) \"Annually - $7.99\"", tree);
        Assert.DoesNotContain("bntRestore", tree);
        Assert.DoesNotContain("vipGrid", tree);

        // The store answers as when the user cancels its dialog: the code tells nothing and marks the failure.
        var log = Logged(() => { App.Tap("bntAnnually"); launched.WaitFor(() => App.CurrentPopup == null); });
        Assert.Equal(["popup: ActivityPopup shown", "popup: ActivityPopup closed"], log);
        Assert.True(Subscription.ErrorDuringPurchase);
        Assert.False(Subscription.IsValid);
        Assert.True(vm.IsNotVIP && vm.SubsEnabled && !vm.ShouldRestore);
        // Reset, because a set ErrorDuringPurchase makes a later resume run a restore (see the
        // lifecycle test).
        Subscription.ErrorDuringPurchase = false;
    }

    [Fact]
    public void AnUnavailableStoreIsToldAndNothingIsBought()
    {
        var vm = OpenVip();
        try
        {
            // Two failures in turn: an unreachable store raises the connectivity alert, while a
            // store that fails with AppStoreUnavailable raises a different alert.
            Store.Available = false;
            App.Tap("btnMonthly");
            launched.WaitFor(() => App.CurrentDialog != null);
            Assert.Equal("alert: \"Unable to Connect\" Unable to connect to the store, check your internet connectivity and try again. [OK]", App.CurrentDialog?.ToString());
            App.Answer("OK");
            launched.WaitFor(() => App.CurrentPopup == null);
            Store.Available = true;
            Store.PurchaseFailsWith = PurchaseError.AppStoreUnavailable;
            App.Tap("btnMonthly");
            launched.WaitFor(() => App.CurrentDialog != null);
            Assert.Equal("alert: \"Uh Oh!\" Currently the app store seems to be unavailble. Try again later. [OK]", App.CurrentDialog?.ToString());
            App.Answer("OK");
            launched.WaitFor(() => App.CurrentPopup == null);
            Assert.True(vm.IsNotVIP);
            Assert.False(Subscription.IsValid);
        }
        finally
        {
            Store.Available = true;
            // UserCancelled is the answer the first test relies on when it taps a purchase.
            Store.PurchaseFailsWith = PurchaseError.UserCancelled;
            Subscription.ErrorDuringPurchase = false;
        }
    }

    [Fact]
    public void AnOwnedPurchaseIsAcknowledgedPostedRefusedAndRestoreFindsNoneOnceItIsGone()
    {
        var vm = OpenVip();
        var purchase = Bought();
        Store.AddPurchase(purchase);
        try
        {
            // The backend keeps every post from earlier tests, so only the posts made after this
            // count are examined.
            var posted = launched.Backend.Purchases.Count;
            App.Tap("btnMonthly");
            launched.WaitFor(() => App.CurrentDialog != null);
            Assert.Equal("alert: \"Hmmmm!\" There is some problem with your purchase. Please contact support. [OK]", App.CurrentDialog?.ToString());
            App.Answer("OK");
            launched.WaitFor(() => App.CurrentPopup == null);
            // The app acknowledges the owned purchase before posting it, which is why the posted
            // DTO carries IsAcknowledged true.
            Assert.True(purchase.IsAcknowledged);
            var dto = Assert.Single(launched.Backend.Purchases.Skip(posted));
            Assert.Equal(("token-0001", true), (dto.PurchaseToken, dto.IsAcknowledged));
            Assert.False(Subscription.IsValid);
            Assert.True(vm.IsNotVIP && vm.ShouldRestore && !vm.SubsEnabled);

            // Restore verifies, then posts again: both refused.
            App.Tap("bntRestore");
            launched.WaitFor(() => App.CurrentDialog != null);
            Assert.Equal("Hmmmm!", App.CurrentDialog?.Title);
            App.Answer("OK");
            launched.WaitFor(() => App.CurrentPopup == null);
            // Three posts in all: one from the purchase tap, then a verification and a second post
            // from the restore.
            Assert.Equal(3, launched.Backend.Purchases.Count - posted);
            Assert.True(vm.IsNotVIP && vm.ShouldRestore);

            // With the purchase gone from the store, restore finds none and buying is offered again.
            Store.ClearPurchases();
            App.Tap("bntRestore");
            launched.WaitFor(() => App.CurrentPopup == null);
            Assert.Null(App.CurrentDialog);
            Assert.True(vm.IsNotVIP && vm.SubsEnabled && !vm.ShouldRestore);
            Assert.False(Subscription.HasPurchased);
        }
        finally
        {
            // Runs even when an assertion fails, so later tests start unpaid.
            ClearPurchase();
        }
    }

    [Fact]
    public void LockedChordOptionsOfferTheVipPageAndClosingThePopupOnYes()
    {
        App.Go("//VoiceLeadingPage");
        App.Tap("chordProperties");
        App.Tap("lblOptionsVip");
        Assert.Equal("alert: \"VIP\" This is a VIP feature. Would you like to become a VIP member? [Yes | No]", App.CurrentDialog?.ToString());
        // Answering no keeps the chord properties popup open on top of the page.
        App.Answer("no");
        Assert.IsType<ChordPropertiesPopup>(App.CurrentPopup);

        App.Tap("lblBorrowedVip");
        App.Answer("yes");
        // Closing the popup and navigating both finish asynchronously, so the test waits for both
        // conditions together.
        launched.WaitFor(() => App.CurrentPopup == null && App.CurrentPage is VipPage);
        Assert.Null(App.CurrentPopup);
        Assert.IsType<VipPage>(App.CurrentPage);
        // The view model drops its reference to the popup it closed.
        Assert.Null(App.Services.GetRequiredService<VoiceLeadingPageViewModel>().Popup);
    }

    [Fact]
    public void LifecycleRecreatesThePlayerChecksPurchasesAndShowsBannersToNonVip()
    {
        Assert.True(CrossMauiMTAdmob.Current.ComplyWithFamilyPolicies && CrossMauiMTAdmob.Current.UseRestrictedDataProcessing);
        var player = Player;
        Assert.NotNull(player);
        // Sleep releases the static player, and Resume must create a new instance.
        App.Sleep();
        Assert.Null(Player);

        try
        {
            // A subscription kept in the settings that the store does not hold is taken back on resume.
            Subscription.HasPurchased = Subscription.HasVerifiedPurchase = true;
            Subscription.ExpirationDate = DateTime.UtcNow.AddYears(1);
            App.Resume();
            Assert.True(Player != null && Player != player);
            Assert.False(Subscription.IsValid);

            // After a failed purchase the resume restores: the store's purchase is posted again and refused.
            Store.AddPurchase(Bought());
            // With this flag set, the next resume runs a restore, which posts the store's purchase
            // and gets the refusal dialog.
            Subscription.ErrorDuringPurchase = true;
            App.Sleep();
            App.Resume();
            Assert.True(launched.WaitFor(() => App.CurrentDialog != null));
            Assert.Equal("Hmmmm!", App.CurrentDialog!.Title);
            App.Answer("OK");
            Assert.False(Subscription.IsValid);
        }
        finally
        {
            // Clears the state before the banner checks, since banners are requested only for a
            // non-VIP user.
            ClearPurchase();
        }

        App.Go("//VoiceLeadingPage");
        // Opening Settings logs one banner request; if the menu lands on the rules settings page,
        // Back returns to the page that offers "Select rules to use", whose tap logs a request for
        // a second unit.
        Assert.Contains("ad: banner YOUR_ADMOB_BANNER_UNIT_ID requested", Logged(() => App.Menu("Settings")));
        if (App.CurrentPage is RulesSettingsPage) App.Back();
        Assert.Contains("ad: banner ca-app-pub-0000000000000000/0000000000 requested", Logged(() => App.Tap("Select rules to use")));
        Assert.True(Assert.IsType<MTAdView>(App.Find("settingsBanner")).IsVisible);
        App.Back();
    }

    [Fact]
    public void ShellMenuShowsAboutAndSharesMailsAndBrowsesThroughThePhone()
    {
        App.Go("//VoiceLeadingPage");
        App.Menu("About");
        Assert.IsType<AboutPopup>(App.CurrentPopup);
        Assert.Contains("lblVersion (Label) \"(Version 1.0)\"", App.Tree());
        App.Tap("OK");
        Assert.Null(App.CurrentPopup);

        // The four entries run in this order, so log[0] is the share line and the rest follow one
        // by one.
        var log = Logged(() => { foreach (var entry in new[] { "Share App", "Contact Us", "Facebook", "Privacy Policy" }) App.Menu(entry); });
        Assert.StartsWith("share: \"Great Voice leading App\" https://play.google.com/store/apps/details?id=com.example.app I have found", log[0]);
        Assert.Equal(["email: to contact@app-maker.example subject \"Four-part Harmony App\"",
            "browser: https://www.facebook.com/example-app-page/", "browser: https://www.app-maker.example/privacy"], log.Skip(1));

        // A phone with no mail app and no browser.
        var (email, browser) = ((HostEmail)Email.Default, (HostBrowser)Browser.Default);
        email.IsComposeSupported = browser.Installed = false;
        try
        {
            log = Logged(() => { foreach (var entry in new[] { "Contact Us", "Facebook", "Privacy Policy" }) App.Menu(entry); });
            // Three entries run here, yet only two snackbar lines are expected.
            Assert.Equal(["snackbar: Error openig browser.", "snackbar: Error openig browser."], log);
        }
        finally
        {
            email.IsComposeSupported = browser.Installed = true;
        }
    }

    [Fact]
    public void BackAtTheRootAsksAgainAndOnlyASecondBackWithinTwoSecondsExits()
    {
        App.Go("//VoiceLeadingPage");
        Assert.Equal(["snackbar: Please click BACK again to exit"], Logged(App.Back));
        // A wait of 2200 ms exceeds the two-second window, so this Back counts as a first press
        // again.
        Thread.Sleep(2200);
        Assert.Equal(["snackbar: Please click BACK again to exit"], Logged(App.Back));
        // The second Back in time is not consumed: the platform closes the app (asked directly, to keep it open here).
        Assert.False(App.Run(() => ((IWindow)App.Window).BackButtonClicked()));
        Assert.False(App.Closed);
        // Lets the window expire so that a later test's first Back is not taken as the second
        // press.
        Thread.Sleep(2200);
    }

    [Fact]
    public void WelcomeShowsOnlyOnTheFirstStart()
    {
        var settings = App.Services.GetRequiredService<ISettings>();
        // Leaving the root page makes the return to VoiceLeadingPage run its appearance check
        // again.
        App.Menu("Settings");
        settings.WelcomeShowed = false;
        App.Go("//VoiceLeadingPage");
        Assert.IsType<WelcomePopup>(App.CurrentPopup);
        Assert.True(settings.WelcomeShowed);
        App.Tap("Close");
        // The second visit finds WelcomeShowed already true, so no popup appears.
        App.Menu("Settings");
        App.Go("//VoiceLeadingPage");
        Assert.Null(App.CurrentPopup);
    }
}
