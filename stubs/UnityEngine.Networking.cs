// Stand-in for the engine's UnityEngine.Networking.UnityWebRequest and DownloadHandlerBuffer: a
// real HTTP request through HttpClient, which a coroutine waits on as the engine's would.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly HttpRequestMessage request;

        public bool useHttpContinue = true;
        public DownloadHandler downloadHandler;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            request = new HttpRequestMessage(new HttpMethod(method), url);
        }

        public void SetRequestHeader(string name, string value) => request.Headers.TryAddWithoutValidation(name, value);

        public UnityWebRequestAsyncOperation SendWebRequest() =>
            new UnityWebRequestAsyncOperation { task = Send() };

        private async Task Send()
        {
            request.Headers.ExpectContinue = useHttpContinue;
            try
            {
                using HttpResponseMessage response = await client.SendAsync(request);
                string body = await response.Content.ReadAsStringAsync();
                if (downloadHandler != null) downloadHandler.text = body;
                // Any status outside 200–299 counts as an HTTP error here; Unity sets isHttpError
                // only for codes of 400 and above.
                if (!response.IsSuccessStatusCode)
                {
                    isHttpError = true;
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (HttpRequestException e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose() => request.Dispose();
    }
}
