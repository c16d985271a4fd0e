/*
 * A BroadcastReceiver that forwards each received intent to a callback supplied at construction.
 */
using Android.Content;
using System;

namespace Presentation.Utils
{
    public class InventoryReceiver : BroadcastReceiver
    {
        private Action<Intent> onSignalReceived;

        public InventoryReceiver(Action<Intent> onSignalReceived)
        {
            this.onSignalReceived = onSignalReceived;
        }

        /// <summary>
        /// With a null callback, received broadcasts are silently ignored.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            if(onSignalReceived != null)
            {
                onSignalReceived(intent);
            }
        }
    }
}
