// Stand-in for Microsoft.AppCenter's AppCenter class (the App Center SDK). There is no App Center
// here: Start takes the secret and the services and sends nothing.
using System;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services)
        {
        }
    }
}
