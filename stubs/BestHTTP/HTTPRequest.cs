// Stand-in for BestHTTP's HTTPRequest: a GET over System.Net.Http with the options the game sets
// (range, timeouts, keep-alive, no cache) that streams the body in fragments of StreamFragmentSize
// bytes. The callback runs on the main thread (HTTPUpdateDelegator): once per batch of fragments
// in the Processing state, then once with the final state. After Abort no callback runs.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;

namespace BestHTTP
{
    public class HTTPRequest
    {
        private readonly Uri _uri;
        private readonly OnRequestFinishedDelegate _callback;
        private CancellationTokenSource _abort;
        private long _rangeFrom = -1;
        private volatile bool _aborted;

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
        {
            _uri = uri;
            _callback = callback;
            IsKeepAlive = true;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            Timeout = TimeSpan.FromSeconds(60);
            StreamFragmentSize = 4 * 1024;
            State = HTTPRequestStates.Initial;
        }

        public bool IsKeepAlive { get; set; }

        public bool EnableTimoutForStreaming { get; set; }

        public TimeSpan ConnectTimeout { get; set; }

        public TimeSpan Timeout { get; set; }

        public bool UseStreaming { get; set; }

        public int StreamFragmentSize { get; set; }

        public bool DisableCache { get; set; }

        public OnDownloadProgressDelegate OnProgress;

        public HTTPRequestStates State { get; private set; }

        public Exception Exception { get; private set; }

        /// <summary>
        /// Asks for the body from byte position on.
        /// </summary>
        public void SetRangeHeader(int position)
        {
            _rangeFrom = position;
        }

        public void Send()
        {
            HTTPUpdateDelegator.CheckInstance();
            _abort = new CancellationTokenSource();
            State = HTTPRequestStates.Queued;
            System.Threading.Tasks.Task.Run(Run);
        }

        /// <summary>
        /// BestHTTP itself still calls the callback once after Abort, with State set to Aborted,
        /// but this stub calls nothing further, so code that waits for that last call to clean up
        /// is never reached here.
        /// </summary>
        public void Abort()
        {
            _aborted = true;
            State = HTTPRequestStates.Aborted;
            if (_abort != null)
            {
                _abort.Cancel();
            }
        }

        private async System.Threading.Tasks.Task Run()
        {
            HTTPResponse response = null;
            bool headersRead = false;
            // Without EnableTimoutForStreaming the timeout covers the wait for the reply only.
            CancellationTokenSource timeout = new CancellationTokenSource(Timeout);
            CancellationTokenSource linked = CancellationTokenSource.CreateLinkedTokenSource(_abort.Token, timeout.Token);
            SocketsHttpHandler handler = new SocketsHttpHandler();
            handler.ConnectTimeout = ConnectTimeout;
            try
            {
                using (HttpClient client = new HttpClient(handler))
                using (HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Get, _uri))
                {
                    client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                    message.Headers.ConnectionClose = !IsKeepAlive;
                    if (DisableCache)
                    {
                        message.Headers.CacheControl = new CacheControlHeaderValue { NoCache = true };
                    }
                    if (_rangeFrom >= 0)
                    {
                        message.Headers.Range = new RangeHeaderValue(_rangeFrom, null);
                    }
                    State = HTTPRequestStates.Processing;
                    using (HttpResponseMessage reply = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, linked.Token))
                    {
                        headersRead = true;
                        if (!EnableTimoutForStreaming)
                        {
                            timeout.CancelAfter(System.Threading.Timeout.InfiniteTimeSpan);
                        }
                        response = new HTTPResponse();
                        response.StatusCode = (int)reply.StatusCode;
                        response.Message = reply.ReasonPhrase;
                        int total = (int)(reply.Content.Headers.ContentLength ?? -1);
                        await ReadBody(reply, response, total, linked.Token);
                    }
                }
                response.IsStreamingFinished = true;
                Finish(HTTPRequestStates.Finished, response);
            }
            catch (OperationCanceledException)
            {
                if (!_aborted)
                {
                    Finish(headersRead ? HTTPRequestStates.TimedOut : HTTPRequestStates.ConnectionTimedOut, response);
                }
            }
            catch (Exception e)
            {
                Exception = e;
                Finish(HTTPRequestStates.Error, response);
            }
            finally
            {
                linked.Dispose();
                timeout.Dispose();
            }
        }

        /// <summary>
        /// Reads the body into fragments of StreamFragmentSize bytes; each full fragment is handed
        /// out at once when streaming, the rest with the final callback.
        /// </summary>
        private async System.Threading.Tasks.Task ReadBody(HttpResponseMessage reply, HTTPResponse response, int total, CancellationToken token)
        {
            int fragmentSize = UseStreaming ? Math.Max(1, StreamFragmentSize) : int.MaxValue;
            byte[] buffer = new byte[64 * 1024];
            MemoryStream pending = new MemoryStream();
            int downloaded = 0;
            using (Stream body = await reply.Content.ReadAsStreamAsync(token))
            {
                int read;
                while ((read = await body.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                {
                    pending.Write(buffer, 0, read);
                    downloaded += read;
                    int done = downloaded;
                    Post(() => { if (OnProgress != null) OnProgress(this, done, total); });
                    if (pending.Length >= fragmentSize)
                    {
                        byte[] data = pending.ToArray();
                        pending.SetLength(0);
                        for (int offset = 0; offset < data.Length; offset += fragmentSize)
                        {
                            int length = Math.Min(fragmentSize, data.Length - offset);
                            if (length < fragmentSize)
                            {
                                pending.Write(data, offset, length);
                                break;
                            }
                            byte[] fragment = new byte[length];
                            Buffer.BlockCopy(data, offset, fragment, 0, length);
                            response.AddFragment(fragment);
                        }
                        Post(() => _callback(this, response));
                    }
                }
            }
            if (pending.Length > 0)
            {
                response.AddFragment(pending.ToArray());
            }
        }

        private void Finish(HTTPRequestStates state, HTTPResponse response)
        {
            Post(() =>
            {
                State = state;
                _callback(this, response);
            });
        }

        /// <summary>
        /// Queues a callback for the main thread, dropped once the request is aborted.
        /// </summary>
        private void Post(Action callback)
        {
            HTTPUpdateDelegator.Post(() =>
            {
                if (!_aborted)
                {
                    callback();
                }
            });
        }
    }
}
