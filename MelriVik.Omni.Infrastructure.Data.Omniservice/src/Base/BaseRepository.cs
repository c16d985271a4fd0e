/*
 * Sends each service call as an HTTP POST of a JSON body and turns the answer into T, or throws an
 * LSOmniException. Url, Key and TimeoutSeconds are static and shared by every repository, so they
 * have to be set before the first call. The one static HttpClient has its own timeout switched
 * off, so a token created for each call sets the limit. An unreachable service, a non-success
 * status and an error body each surface as LSOmniException with a status code.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using MelriVik.Omni.Domain.DataModel.Base;

namespace MelriVik.Omni.Infrastructure.Data.Omniservice.Base
{
    /// <summary>
    /// Posts each request as JSON to "url/apiName" with the URL, key and timeout that
    /// Utils.InitWebService was given, and reads the JSON answer into T.
    /// </summary>
    public class BaseRepository
    {
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        /// <summary>
        /// Infinite so that only the per-call token in PostData ends a request; with the client's
        /// default 100-second timeout, a longer TimeoutSeconds would be cut short.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        internal static string Url = string.Empty;
        internal static string Key = string.Empty;
        internal static int TimeoutSeconds;

        protected T PostData<T>(object request, string apiName)
        {
            string body;
            HttpResponseMessage response;
            // A timeout of 0 or less means the HttpClient default of 100 seconds.
            using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(TimeoutSeconds > 0 ? TimeoutSeconds : 100)))
            {
                try
                {
                    // TrimEnd keeps a single slash, so a URL with a trailing slash and one without
                    // both give a path ending in /Ping when apiName is Ping.
                    HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, Url.TrimEnd('/') + "/" + apiName);
                    message.Content = new StringContent(JsonSerializer.Serialize(request, JsonOptions), Encoding.UTF8, "application/json");
                    if (!string.IsNullOrEmpty(Key))
                    {
                        // Sent only when a key is configured; an empty key sends no header at all.
                        message.Headers.Add("LsKey", Key);
                    }
                    // A synchronous send, so the calling thread blocks until the answer arrives or
                    // the token's timeout cancels it.
                    response = client.Send(message, cts.Token);
                    using (StreamReader reader = new StreamReader(response.Content.ReadAsStream(cts.Token)))
                    {
                        body = reader.ReadToEnd();
                    }
                }
                catch (Exception ex) when (ex is HttpRequestException || ex is OperationCanceledException || ex is IOException || ex is UriFormatException || ex is InvalidOperationException)
                {
                    // The service could not be reached (no network, wrong URL, timeout).
                    throw new LSOmniException(StatusCode.NoInternet, ex.Message);
                }
            }

            // The body was read before this status check so that an error answer can still be
            // parsed.
            if (!response.IsSuccessStatusCode)
            {
                ServiceError error = null;
                try
                {
                    // Tries to read the body as a status code and message; a body that is not JSON
                    // leaves error null instead of throwing.
                    error = JsonSerializer.Deserialize<ServiceError>(body, JsonOptions);
                }
                catch (JsonException)
                {
                }
                if (error == null)
                {
                    // With no parsable error, the message is the numeric HTTP status followed by
                    // the raw body, for example 500 and then the body text.
                    throw new LSOmniException(StatusCode.Error, (int)response.StatusCode + " " + body);
                }
                throw new LSOmniException((StatusCode)error.StatusCode, error.Message);
            }

            if (string.IsNullOrEmpty(body))
            {
                // A successful empty answer gives default(T), which is null for reference types
                // such as string and zero for numbers.
                return default(T);
            }
            return JsonSerializer.Deserialize<T>(body, JsonOptions);
        }

        private class ServiceError
        {
            public int StatusCode { get; set; }
            public string Message { get; set; }
        }
    }
}
