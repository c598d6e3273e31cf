/*
 * Adds a MAUI app builder extension that starts dynamic-resource initialization on the current
 * thread's dispatcher.
 */
using FphBase.Utilities;

namespace FourPartHarmony.Infrastructure;

internal static class Resources
{
    public static void InitializeResources(this MauiAppBuilder builder)
    {
        // The async work is queued and not awaited, so startup continues before initialization
        // finishes.
        Dispatcher.GetForCurrentThread().Dispatch(async () =>
        {
            await DynamicResources.InitializeInfo();
        });
    }
}
