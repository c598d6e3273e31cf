using System.Diagnostics;

namespace Common.Diagnostics;

public static class AutoStopWatch
{
    public static Stopwatch Start() => Stopwatch.StartNew();

    /// <summary>
    /// The elapsed time is not reported anywhere; the method parameter is unused.
    /// </summary>
    public static void Stop(Stopwatch stopWatch, string method)
    {
        stopWatch.Stop();
    }
}
