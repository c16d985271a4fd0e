// Stand-in for Microsoft.AppCenter.Analytics.Analytics (the App Center analytics service),
// named to AppCenter.Start; it sends nothing.
namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
    }
}
