using _Microsoft.Android.Resource.Designer;
namespace MelriVik.Omni.Domain.DataModel.Base
{
    /// <summary>
    ///  Resource used to access the resources.dll file resource, 
	///  from the Mono for Android application.
    /// </summary>
	public class Resource : global::_Microsoft.Android.Resource.Designer.Resource
	{
	}
}
