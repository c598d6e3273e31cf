/*
 * Makes the Android resource designer class reachable as Custom.Resource by inheriting it.
 */
namespace Custom
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
    }
}
