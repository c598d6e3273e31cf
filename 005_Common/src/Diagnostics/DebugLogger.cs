/*
 * Static line-writing entry point whose WriteLine produces no output.
 */
namespace Common.Diagnostics;

public static class DebugLogger
{
    public static void WriteLine(string line)
    {
    }
}
