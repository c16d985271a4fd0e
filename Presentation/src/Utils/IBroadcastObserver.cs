/*
 * Defines one callback through which an implementer receives an Android broadcast Intent.
 */
using Android.Content;

namespace Presentation.Utils
{
    public interface IBroadcastObserver
    {
        void BroadcastReceived(Intent intent);
    }
}
