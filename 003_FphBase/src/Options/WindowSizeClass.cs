/*
 * Four window size classes, COMPACT through EXPANDED, valued zero to three.
 */
namespace FphBase.Options
{
    public enum WindowSizeClass
    {
        COMPACT, SMALL, MEDIUM, EXPANDED
    }
}
