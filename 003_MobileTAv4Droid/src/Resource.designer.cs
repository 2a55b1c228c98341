#pragma warning disable 1591

namespace MobileTAv4.Droid
{
	/// <summary>
	///  A container for resource identifiers for resources included in your application.
	///  These are constants for physical files such as image files and UI elements
	///   </summary>
	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "13.2.0.99")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
	}
}
