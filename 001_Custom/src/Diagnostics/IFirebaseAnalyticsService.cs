namespace Custom.Diagnostics;

public interface IFirebaseAnalyticsService
{
    /// <summary>
    /// Reports a caught exception; where names the method it was caught in.
    /// </summary>
    void LogException( string where, Exception exception );
}
