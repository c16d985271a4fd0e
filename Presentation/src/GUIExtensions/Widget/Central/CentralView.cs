/*
 * A WebView that installs a private WebViewClient at construction. The client reads the login and
 * logging fields from the outer view each time the page raises an event, so SetLoginCredentials
 * and SetLogService can be called at any time before loading. HTTP authentication is answered with
 * the stored user name and password; load errors are saved through the log service only once one
 * has been set.
 */
using Android.Content;
using Android.Util;
using Android.Webkit;
using MelriVik.Omni.Domain.DataModel.Base.Log;
using MelriVik.Omni.Domain.Services.Base.Logs;

namespace MelriVik.Omni.GUIExtensions.Android.Widget.Central
{
    /// <summary>
    /// The web view of the Central web pages. A page that asks for a login gets the credentials
    /// set here; a page that fails to load is written to the log service.
    /// </summary>
    public class CentralView : WebView
    {
        private ILogService logService;
        private LogLevel allowedLogLevel;
        private string userName;
        private string password;

        public CentralView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetWebViewClient(new CentralViewClient(this));
        }

        /// <summary>
        /// CookieManager.Instance is shared by the whole app, so this removes cookies for every web
        /// view, not just this one.
        /// </summary>
        public void ClearCookies()
        {
            CookieManager.Instance.RemoveAllCookie();
        }

        public void SetLogService(ILogService logService, LogLevel allowedLogLevel)
        {
            this.logService = logService;
            this.allowedLogLevel = allowedLogLevel;
        }

        public void SetLoginCredentials(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
        }

        private class CentralViewClient : WebViewClient
        {
            private readonly CentralView centralView;

            public CentralViewClient(CentralView centralView)
            {
                this.centralView = centralView;
            }

            public override void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm)
            {
                // Every authentication challenge gets the pair stored by SetLoginCredentials at
                // that moment.
                handler.Proceed(centralView.userName, centralView.password);
            }

            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                // The message is "Central: " followed by the failing URL, a space and the
                // description; the allowed level is passed to Save along with it.
                centralView.logService?.Save(LogType.Mobile, LogLevel.Error, centralView.allowedLogLevel, "Central: " + failingUrl + " " + description);
            }
        }
    }
}
