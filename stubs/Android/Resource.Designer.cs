// Stand-in for the Android build's generated resource designer base class (no Android build here).
namespace _Microsoft.Android.Resource.Designer
{
    public partial class Resource
    {
    }
}
