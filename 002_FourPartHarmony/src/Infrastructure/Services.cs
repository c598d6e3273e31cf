/*
 * Registers the app's services, pages and view models with the MAUI dependency-injection container
 * at startup. Analytics, billing, settings, the instrument library, and every page and view model
 * are singletons, so each resolution returns the same instance. Only the backend service is
 * transient.
 */
using Custom.Diagnostics;
using FourPartHarmony.Services;
using FourPartHarmony.ViewModel;
using FourPartHarmony.Views;
using FphBase.Interfaces;
using FphBase.Utilities;
using FphBase.ViewModel;
using Microsoft.Extensions.DependencyInjection;

namespace FourPartHarmony.Infrastructure
{
    public static class Services
    {
        /// <summary>
        /// This extension method must run on the builder before the app is built, so that these
        /// types can be resolved.
        /// </summary>
        public static void SetupServices(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<IFirebaseAnalyticsService, FirebaseAnalyticsService>();
            builder.Services.AddSingleton<IInAppBillingService, InAppBillingService>();
            builder.Services.AddSingleton<ISettings, Settings>();

            builder.Services.AddTransient<IBackendService, BackendService>();

            builder.Services.AddSingleton<VoiceLeadingPage>();
            builder.Services.AddSingleton<VoiceLeadingPageViewModel>();
            builder.Services.AddSingleton<SettingsPage>();
            builder.Services.AddSingleton<SettingsPageViewModel>();
            builder.Services.AddSingleton<RulesSettingsPage>();
            builder.Services.AddSingleton<RulesSettingsPageViewModel>();
            builder.Services.AddSingleton<VipPage>();
            builder.Services.AddSingleton<VipPageViewModel>();

            builder.Services.AddSingleton<IInstrumentLibrary, InstrumentLibrary>();

        }
    }
}
