using Firebase.Crashlytics;

namespace Custom.Diagnostics;

/// <summary>
/// Reports caught exceptions to Firebase Crashlytics, with the place they were caught as a log line.
/// </summary>
public class FirebaseAnalyticsService : IFirebaseAnalyticsService
{
    public void LogException( string where, Exception exception )
    {
        FirebaseCrashlytics.Instance.Log( $"{where}: {exception.Message}" );
        FirebaseCrashlytics.Instance.RecordException( exception );
    }
}
