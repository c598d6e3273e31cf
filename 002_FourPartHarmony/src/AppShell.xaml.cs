/*
 * Shell for the app that logs display information when created, asks for a second back press
 * within two seconds before leaving the root page, and handles menu items for an about popup,
 * email, browser links and the system share sheet. The back-press guard uses one flag: the first
 * press at the root sets it, and a background task clears it two seconds later.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;

namespace FourPartHarmony
{
    public partial class AppShell : Shell
    {
        /// <summary>
        /// Set by the first back press on the root page and cleared two seconds later; while it is
        /// true, the next back press is passed on to the platform.
        /// </summary>
        private bool _doubleBackToExitPressedOnce = false;

        public AppShell()
        {
            InitializeComponent();
            Common.Diagnostics.DebugLogger.WriteLine($"{FphBase.Options.DisplayOptions.SizeClass} : {FphBase.Options.DisplayOptions.InfoStr()}");
        }

        protected override bool OnBackButtonPressed()
        {
            // With more than one page on the stack, the base handler pops the page and the press
            // is consumed, so the exit guard only applies on the root page.
            var pageCount = Navigation.NavigationStack.Count;
            if (pageCount > 1)
            {
                base.OnBackButtonPressed();
                return true;
            }
            Console.WriteLine($"-------- {_doubleBackToExitPressedOnce}");
            // This is the second press within the window, and returning false lets the platform
            // carry out its default back action, which leaves the app.
            if (_doubleBackToExitPressedOnce)
            {
                base.OnBackButtonPressed();
                Console.WriteLine("-------- return false");
                return false;
            }

            _doubleBackToExitPressedOnce = true;
            FphBase.Utilities.Alert.Show("Please click BACK again to exit");

            // The reset runs off the UI thread. For example, a first press at 0 s followed by a
            // second at 1.5 s exits, but a second press at 2.5 s finds the flag cleared and shows
            // the prompt again.
            Task.Run(async () => {
                await Task.Delay(2000);
                _doubleBackToExitPressedOnce = false;
                Console.WriteLine("-------- Task finished");
            } );
            Console.WriteLine("-------- return false");
            // Returning true consumes the first press so the app stays open.
            return true;
        }

        private async void About_Clicked(object sender, EventArgs e)
        {
            await this.ShowPopupAsync(new Controls.AboutPopup());
        }

        private async void ContactUs_Clicked(object sender, EventArgs e)
        {
            // When compose is not supported, the handler returns without doing anything.
            if( Email.Default.IsComposeSupported)
            {
                var emailMessage = new EmailMessage
                {
                    Subject = "Four-part Harmony App",
                    Body = "Hello,\n\n",
                    BodyFormat = EmailBodyFormat.PlainText,
                    To = new List<string> { "contact@app-maker.example", }
                };
                await Email.Default.ComposeAsync(emailMessage);
            }

        }

        private async void PrivacyPolicy_Clicked(object? sender, EventArgs e)
        {
            // Browser failures are caught and shown as an alert instead of escaping the async void
            // handler, where an exception would be unobserved by any caller.
            try
            {
                Uri uri = new Uri("https://www.app-maker.example/privacy");
                await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                FphBase.Utilities.Alert.Show("Error openig browser.");
            }
        }

        private async void ShareApp_Clicked(object? sender, EventArgs e)
        {
            IShare share = Share.Default;
            var request = new ShareTextRequest
            {
                Text = "I have found very useful Four-part Harmony app that you can use for voice leading study or checking your progressions.\nCheck the link below to install it.",
                Subject = "Great Voice leading App",
                Title = "Great Voice leading App",
                Uri = "https://play.google.com/store/apps/details?id=com.example.app"
            };

            await share.RequestAsync(request);
        }

        private async void Facebook_Clicked(object? sender, EventArgs e)
        {
            try
            {
                Uri uri = new Uri("https://www.facebook.com/example-app-page/");
                await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                FphBase.Utilities.Alert.Show("Error openig browser.");
            }
        }

    }
}
