// Stand-in for the Android platform (not to be had here): the few Android types the app's code
// names. The device id is the FPH_DEVICE_ID environment variable, else a fixed id.
namespace Android.Content
{
    public class Context
    {
        public ContentResolver ContentResolver { get; } = new();
    }

    public class ContentResolver
    {
    }
}

namespace Android.App
{
    public class Activity : Android.Content.Context
    {
    }

    public static class Application
    {
        public static Android.Content.Context Context { get; } = new();
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string? GetString(Android.Content.ContentResolver resolver, string name) =>
                name == AndroidId ? Environment.GetEnvironmentVariable("FPH_DEVICE_ID") ?? "5ca1ab1e0ddba115" : null;
        }
    }
}

namespace AndroidX.AppCompat.App
{
    public static class AppCompatDelegate
    {
        public const int ModeNightFollowSystem = -1;
        public const int ModeNightNo = 1;
        public const int ModeNightYes = 2;

        public static int DefaultNightMode { get; set; } = ModeNightFollowSystem;
    }
}
