/*
 * Builds the MAUI app by registering the app class, the toolkit, the ad plugin and an Android
 * startup hook. It adds three fonts under aliases, then passes the builder to resource and service
 * setup before building it.
 */
using CommunityToolkit.Maui;
using FourPartHarmony.Infrastructure;
using Microsoft.Maui.LifecycleEvents;
using Plugin.MauiMTAdmob;

namespace FourPartHarmony
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .UseMauiMTAdmob()
                .RegisterFirebase()
                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias that XAML uses, so styles naming
                    // OpenSansRegular render the Lexend file.
                    fonts.AddFont("Lexend.otf", "OpenSansRegular" );
                    fonts.AddFont("Bravura.otf", "Bravura" );
                    fonts.AddFont("MaterialSymbolsOutlined.otf", "Symbols" );
                });
            // Resource and service registration must come before Build, because services can't be
            // added to the builder once the app is built.
            Infrastructure.Resources.InitializeResources(builder);
            Infrastructure.Services.SetupServices(builder);
            return builder.Build();
        }

        /// <summary>
        /// Adds an Android lifecycle hook that initializes Firebase with the activity as its
        /// context when the activity is created. It returns the same builder so it fits into the
        /// fluent chain.
        /// </summary>
        private static MauiAppBuilder RegisterFirebase(this MauiAppBuilder builder)
        {
            builder.ConfigureLifecycleEvents(events =>
            {
                events.AddAndroid(android => android.OnCreate((activity, _) =>
                {
                    Firebase.FirebaseApp.InitializeApp(activity);
                }));
            });
            return builder;
        }
    }
}
