namespace Common
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.0.69")]
    [System.Runtime.CompilerServices.CompilerGenerated]
    public partial class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
        
        static Resource()
	{
        }
        
        public Resource() : 
                base()
        {
        }
    }
}
