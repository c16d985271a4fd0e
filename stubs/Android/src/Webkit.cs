// Stand-in for Android.Webkit (Mono.Android): a web view that loads its page over HTTP (nothing is rendered; the url and the page title are kept), with its client's authentication and error callbacks, and the cookie store.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public enum ClientError
    {
        HostLookup = -2,
        Connect = -6,
        Timeout = -8,
        BadUrl = -12
    }

    public class WebView : ViewGroup
    {
        WebViewClient client = new WebViewClient();

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Url { get; private set; }
        public string Title { get; private set; }

        public void SetWebViewClient(WebViewClient client)
        {
            this.client = client;
        }

        // Fetched while the UI thread goes on (a pending load keeps the device busy); the client's callbacks come on the UI thread.
        public void LoadUrl(string url)
        {
            Url = url;
            Title = null;
            Load(url, null);
        }

        internal async void Load(string url, AuthenticationHeaderValue authorization)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                client.OnReceivedError(this, ClientError.BadUrl, "net::ERR_INVALID_URL", url);
                return;
            }
            HttpResponseMessage response;
            string body;
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                request.Headers.Authorization = authorization;
                response = await CookieManager.Instance.Client.SendAsync(request);
                body = await response.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                ClientError error = e.InnerException is System.Net.Sockets.SocketException socket && socket.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound ? ClientError.HostLookup
                    : e is TaskCanceledException ? ClientError.Timeout : ClientError.Connect;
                client.OnReceivedError(this, error, e.Message, url);
                return;
            }
            // A second 401, after credentials were sent, is not passed to the client again; its
            // body only sets the title, where Android's WebView asks the client again. Other error
            // statuses, such as 404, also just set the title here, while Android also reports them
            // through OnReceivedHttpError, which this client lacks.
            if (response.StatusCode == HttpStatusCode.Unauthorized && authorization == null)
            {
                string realm = Regex.Match(response.Headers.WwwAuthenticate.ToString(), "realm=\"([^\"]*)\"").Groups[1].Value;
                client.OnReceivedHttpAuthRequest(this, new HttpAuthHandler(this, url), uri.Host, realm);
            }
            else
                Title = Regex.Match(body, "<title>(.*?)</title>", RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value.Trim();
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnReceivedHttpAuthRequest(WebView view, HttpAuthHandler handler, string host, string realm)
        {
            handler.Cancel();
        }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
        {
        }
    }

    public class HttpAuthHandler : Java.Lang.Object
    {
        readonly WebView view;
        readonly string url;

        internal HttpAuthHandler(WebView view, string url)
        {
            this.view = view;
            this.url = url;
        }

        public void Proceed(string username, string password)
        {
            view.Load(url, new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password))));
        }

        public void Cancel()
        {
        }
    }

    // The web views' cookies, shared by all of them.
    public class CookieManager : Java.Lang.Object
    {
        public static CookieManager Instance { get; } = new CookieManager();

        internal HttpClient Client { get; private set; }

        CookieManager()
        {
            RemoveAllCookie();
        }

        public void RemoveAllCookie()
        {
            Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        }
    }
}
