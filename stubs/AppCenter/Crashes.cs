// Stand-in for Microsoft.AppCenter.Crashes.Crashes (the App Center crash service), named to
// AppCenter.Start; it sends nothing.
namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
    }
}
