// Stand-in for the Unity engine, which cannot be had here: WWW and UnityWebRequest. They fetch for
// real, but only from this machine: file:// URLs and http(s) URLs on loopback. Any other host is
// answered at once with a network error, and no connection is tried.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    internal sealed class FetchResult
    {
        public byte[] m_Data;
        public long m_ResponseCode;
        public string m_Error;

        public bool IsNetworkError
        {
            get { return m_ResponseCode == 0; }
        }

        public bool IsHttpError
        {
            get { return m_ResponseCode >= 400; }
        }

        public static Task<FetchResult> Start(string i_Url, CancellationToken i_Token)
        {
            Uri uri;
            if (!Uri.TryCreate(i_Url, UriKind.Absolute, out uri))
            {
                return Task.FromResult(Failed("Malformed URL"));
            }
            if (uri.IsFile)
            {
                try
                {
                    return Task.FromResult(new FetchResult { m_Data = File.ReadAllBytes(uri.LocalPath), m_ResponseCode = 200 });
                }
                catch (Exception exception)
                {
                    return Task.FromResult(Failed(exception.Message));
                }
            }
            if ((uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback)
            {
                return FetchLoopback(uri, i_Token);
            }
            return Task.FromResult(Failed("Cannot resolve destination host"));
        }

        private static readonly HttpClient s_Client = new HttpClient();

        private static async Task<FetchResult> FetchLoopback(Uri i_Uri, CancellationToken i_Token)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.GetAsync(i_Uri, i_Token))
                {
                    FetchResult result = new FetchResult();
                    result.m_Data = await response.Content.ReadAsByteArrayAsync();
                    result.m_ResponseCode = (long)response.StatusCode;
                    result.m_Error = result.IsHttpError ? "HTTP/1.1 " + result.m_ResponseCode : null;
                    return result;
                }
            }
            catch (Exception exception)
            {
                return Failed(exception.Message);
            }
        }

        private static FetchResult Failed(string i_Error)
        {
            return new FetchResult { m_Data = new byte[0], m_Error = i_Error };
        }
    }

    public sealed class WWW : CustomYieldInstruction
    {
        private readonly Task<FetchResult> m_Fetch;

        public WWW(string i_Url)
        {
            m_Fetch = FetchResult.Start(i_Url, CancellationToken.None);
        }

        public bool isDone
        {
            get { return m_Fetch.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get { return isDone ? m_Fetch.Result.m_Error : null; }
        }

        public string text
        {
            get { return isDone ? Encoding.UTF8.GetString(m_Fetch.Result.m_Data) : string.Empty; }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal Task<FetchResult> m_Fetch;

        public byte[] data
        {
            get { return m_Fetch != null && m_Fetch.IsCompleted ? m_Fetch.Result.m_Data : null; }
        }
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal readonly string m_Name;
        internal AssetBundle m_Bundle;

        internal DownloadHandlerAssetBundle(string i_Name)
        {
            m_Name = i_Name;
        }

        /// <summary>
        /// The bundle a finished request downloaded; throws when there is none.
        /// </summary>
        public static AssetBundle GetContent(UnityWebRequest i_Request)
        {
            DownloadHandlerAssetBundle handler = i_Request.downloadHandler as DownloadHandlerAssetBundle;
            if (handler == null || !i_Request.isDone || i_Request.isNetworkError || i_Request.isHttpError)
            {
                throw new InvalidOperationException("The asset bundle was not downloaded: " + i_Request.url);
            }
            if (handler.m_Bundle == null)
            {
                handler.m_Bundle = AssetBundle.Read(handler.m_Name, handler.data);
            }
            return handler.m_Bundle;
        }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly UnityWebRequest m_Request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest i_Request)
        {
            m_Request = i_Request;
        }

        public override bool isDone
        {
            get { return m_Request.isDone; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private Task<FetchResult> m_Fetch;

        private UnityWebRequest(string i_Url, DownloadHandler i_Handler)
        {
            url = i_Url;
            downloadHandler = i_Handler;
        }

        public string url { get; private set; }

        public DownloadHandler downloadHandler { get; private set; }

        public static UnityWebRequest Get(string i_Url)
        {
            return new UnityWebRequest(i_Url, new DownloadHandler());
        }

        public static UnityWebRequest GetAssetBundle(string i_Url, Hash128 i_Hash, uint i_Crc)
        {
            // The hash and CRC are ignored here; Unity uses the hash to pick a cached copy and the
            // CRC to check the download.
            return new UnityWebRequest(i_Url, new DownloadHandlerAssetBundle(Path.GetFileName(new Uri(i_Url).AbsolutePath)));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call starts a new fetch here, while Unity throws when a request is sent
            // twice.
            m_Fetch = FetchResult.Start(url, m_Cancel.Token);
            downloadHandler.m_Fetch = m_Fetch;
            return new UnityWebRequestAsyncOperation(this);
        }

        public bool isDone
        {
            get { return m_Fetch != null && m_Fetch.IsCompleted; }
        }

        public bool isNetworkError
        {
            get { return isDone && m_Fetch.Result.IsNetworkError; }
        }

        public bool isHttpError
        {
            get { return isDone && m_Fetch.Result.IsHttpError; }
        }

        public float downloadProgress
        {
            // Only 0 or 1 here; Unity reports the fraction of the body received so far.
            get { return isDone ? 1f : 0f; }
        }

        public void Abort()
        {
            m_Cancel.Cancel();
        }

        public void Dispose()
        {
            // Only frees the cancellation source, so a fetch under way runs on; Unity's Dispose
            // also aborts a request in progress.
            m_Cancel.Dispose();
        }
    }
}
