/*
 * Runs a small HTTP listener on the loopback address for tests. A background loop accepts requests
 * and hands each to its own task, which copies the method, path, query, headers and body into a
 * Request, queues it, and replies with the status and text the handler returns. Tests read the
 * queue through At or block on WaitFor while answers go out on other threads. Dispose stops the
 * listener, which ends the accept loop, and then waits briefly for the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace DM2WebLib.Tests
{
    /// <summary>
    /// The tests' own HTTP server on 127.0.0.1: records every request and answers through a handler
    /// (status 200 with an empty body unless the handler says otherwise).
    /// </summary>
    public sealed class LoopbackHttpServer : IDisposable
    {
        public class Request
        {
            public string Method;
            public string Path;
            public string Query;
            public string ContentType;
            public string UserAgent;
            public Dictionary<string, string> Headers;
            public byte[] Body;
            public string BodyText => Encoding.UTF8.GetString(Body);
        }

        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Maps a recorded request to a status code and body text; a null body text is sent as an
        /// empty reply.
        /// </summary>
        private readonly Func<Request, (int status, string body)> handler;
        private readonly Task loop;
        /// <summary>
        /// A concurrent queue is used because requests are added from thread-pool tasks while tests
        /// read it.
        /// </summary>
        public readonly ConcurrentQueue<Request> Requests = new ConcurrentQueue<Request>();
        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port;

        public LoopbackHttpServer(Func<Request, (int status, string body)> handler = null, int port = 0)
        {
            this.handler = handler ?? (r => (200, ""));
            // A port of 0 picks a free loopback port. The prefix ends with a slash because
            // HttpListener requires that.
            Port = port == 0 ? FreePort() : port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // The accept loop runs on the thread pool, so the constructor returns as soon as the
            // listener has started.
            loop = Task.Run(Serve);
        }

        /// <summary>A loopback port nothing listens on (until a server is started on it).</summary>
        public static int FreePort()
        {
            // Binding to port 0 lets the operating system choose a free port, which is read back
            // before the probe is stopped.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public List<Request> At(string path) => Requests.Where(r => r.Path == path).ToList();

        /// <summary>Waits until a request for path has arrived (or the time is up).</summary>
        public bool WaitFor(string path, int timeoutMs = 15000)
        {
            // SpinUntil polls the queue and returns false if the timeout, 15 seconds by default,
            // passes first.
            return SpinWait.SpinUntil(() => Requests.Any(r => r.Path == path), timeoutMs);
        }

        private async Task Serve()
        {
            // GetContextAsync throws once the listener is stopped, and that ends the loop. Each
            // request is answered on its own task, so a slow handler does not hold up the next
            // accept.
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                MemoryStream body = new MemoryStream();
                // The body is read fully before the request is queued, so a test that sees a
                // request also sees its whole body.
                context.Request.InputStream.CopyTo(body);
                Request request = new Request
                {
                    Method = context.Request.HttpMethod,
                    Path = context.Request.Url.AbsolutePath,
                    Query = context.Request.Url.Query,
                    ContentType = context.Request.ContentType,
                    UserAgent = context.Request.UserAgent,
                    Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase),
                    Body = body.ToArray()
                };
                // Headers go into a case-insensitive dictionary, so tests can look them up in any
                // letter case.
                foreach (string key in context.Request.Headers.AllKeys)
                    request.Headers[key] = context.Request.Headers[key];
                // The request is queued before the handler runs, so WaitFor can succeed even while
                // the handler is still working or if it throws.
                Requests.Enqueue(request);
                (int status, string text) = handler(request);
                byte[] reply = Encoding.UTF8.GetBytes(text ?? "");
                context.Response.StatusCode = status;
                // The content length is set before the body is written, so the reply is sent with
                // a fixed length.
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away (a timed-out request).
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
            // The loop is given up to five seconds to finish; an AggregateException from it is
            // ignored.
            try { loop.Wait(5000); } catch (AggregateException) { }
        }
    }
}
