/*
 * Wraps one shared HttpClient in blocking helpers for GET, POST, PUT and DELETE. Each verb helper
 * fills an HttpReq, attaches content where needed and hands it to HttpSync. HttpSync appends
 * urlParams, optionally rewrites the URL through CvNetworkClient, sends with a per-request
 * cancellation timeout, and blocks until ProcessHttpResponse has turned the finished task into an
 * HttpResp. Failures inside HttpSync come back as status codes and exception fields on HttpResp
 * rather than as thrown exceptions, so PingCheck and the string-returning wrappers only inspect
 * the result. Query-string builders and URL helpers for callers and logging sit alongside.
 */
namespace DM2WebLib
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using DM2WebLib.Utils;

    public class HttpUtil
    {
        /// <summary>
        /// Http Reference client, MaxConnection.ClientBased Default Timeout: 1hr
        /// </summary>
        private static HttpClient _httpClient = new HttpClient()
        {
            Timeout = TimeSpan.FromHours(1)
        };

        /// <summary>
        /// Gets DefaultTimeout for ping checking.
        /// </summary>
        public static int GetDefaultPingTimeOut { get; } = dmConf.GetGenericIntVal("PING_TIMEOUT_Inms", 30 * 1000);

        /// <summary>
        /// Mutable request description that HttpSync both reads and rewrites. inputUrl gets the
        /// query string and the tunnel rewrite applied in place, and HttpPostCollection clears
        /// urlParams. Sending the same instance again therefore starts from the already rewritten
        /// URL.
        /// </summary>
        public class HttpReq
        {
            public string inputUrl;
            /// <summary>
            /// Defaults to true. When false, the request is still logged if the logger is at level
            /// 10, and the final "Processed url" line drops from Info to Verbose.
            /// </summary>
            public bool logReq = true;
            public string bodyData;
            /// <summary>
            /// Set by the verb helpers from bodyData or supplied directly by the caller. HttpSync
            /// attaches it to the request message only when it is non-null, whatever the method.
            /// </summary>
            public HttpContent httpContent;
            /// <summary>
            /// HttpSync appends these to inputUrl, escaping values with Uri.EscapeDataString and
            /// leaving keys as given. HttpPostCollection instead moves them into a form body.
            /// </summary>
            public NameValueCollection urlParams;
            /// <summary>
            /// In milliseconds; zero or a negative value makes HttpSendAsync fall back to
            /// dmConf.getTimeoutInMS().
            /// </summary>
            public int timeOut;
            public string contentType;
            public bool logResp;
            /// <summary>
            /// Reduces failure logging to the message alone, without inner exception, stack or
            /// response dump, unless the logger is verbose; see IsSupressExceptionLogEnabled.
            /// </summary>
            public bool supressExceptionStack;
            /// <summary>
            /// Defaults to true, so unless cleared every URL passes through CvNetworkClient.GetUri
            /// together with clientName and networkClientType.
            /// </summary>
            public bool useTunnel = true;
            /// <summary>
            /// Added to the request headers, with all values of a name in one call. Content headers
            /// such as Content-Type are refused by HttpRequestHeaders, which ends the call with
            /// status 500, so they belong on httpContent.
            /// </summary>
            public NameValueCollection headerParams;
            /// <summary>
            /// When true, the body is not read into responseString; the caller reads it from the
            /// HttpResponseMessage left in responseObject.
            /// </summary>
            public bool getResponseAsStream;
            public string clientName;
            public NetworkClientType networkClientType;
        }

        /// <summary>
        /// statusCode is either the server's own code or one mapped from a failure (NotFound,
        /// RequestTimeout, InternalServerError). A 4xx or 5xx reply keeps its real code and body.
        /// </summary>
        public class HttpResp
        {
            public HttpStatusCode statusCode;
            public string responseString;
            /// <summary>
            /// Holds the HttpResponseMessage whenever a response arrived, including in stream mode.
            /// </summary>
            public object responseObject;
            public Exception exception;
            /// <summary>
            /// Filled by HttpSync from exception through ProcessException. It stays null when no
            /// exception was recorded.
            /// </summary>
            public string exceptionStr;
            /// <summary>
            /// Measured across the whole of HttpSync, including logging and URL building, not just
            /// the network round trip.
            /// </summary>
            public long elapsedTimeInMilliSeconds;
        }

        /// <summary>
        /// Check if Contain Targeted Url.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static bool PingCheck(string url)
        {
            // Builds a quiet probe: request and response logging off, failure logging reduced, and
            // the ping timeout used instead of the general one.
            return PingCheck(new HttpReq
            {
                inputUrl = url,
                logReq = false,
                timeOut = GetDefaultPingTimeOut,
                logResp = false,
                supressExceptionStack = true
            });
        }

        public static bool PingCheck(HttpReq req)
        {
            const string Function = "PingCheck";
            try
            {
                // Only an exact 200 counts as reachable, so a 201 or 204 also returns false.
                // HttpSync already turns send failures into status codes, so the catch only sees
                // what escapes it.
                return HttpGet(req).statusCode == HttpStatusCode.OK;
            }
            catch (Exception exception)
            {
                LogUtil.getLogger().DebugLvl(Function, LogUtil.LogLvl.Info, "Exception thrown for input url [{0}] with message [{1}]", req.inputUrl, exception.Message);
                return false;
            }
        }

        public static HttpResp PingCheckWithStatus(string url)
        {
            // Same quiet probe as PingCheck, but the whole HttpResp is returned. The caller can
            // then tell NotFound from RequestTimeout and see the elapsed time.
            return HttpGet(new HttpReq
            {
                inputUrl = url,
                logReq = false,
                timeOut = GetDefaultPingTimeOut,
                logResp = false,
                supressExceptionStack = true
            });
        }

        /// <summary>
        /// Send a HTTP request to the specified URL using the POST method and wait for the response.
        /// </summary>
        /// <param name="uri">The URI where the request will be sent</param>
        /// <param name="data">The input data to send in the request</param>
        /// <param name="contentType">type of content to send in the request</param>
        /// <returns>The response HttpResponse object</returns>
        public static string Post(string uri, string data, string contentType, ref string exceptionMsg, bool logReq = true, bool logResp = false)
        {
            // timeOut stays 0 so the configured default applies, and useTunnel stays true. A null
            // data makes StringContent throw inside HttpPostString before HttpSync runs, so that
            // exception reaches the caller.
            var resp = HttpPostString(new HttpReq
            {
                inputUrl = uri,
                logReq = logReq,
                logResp = logResp,
                bodyData = data,
                contentType = contentType
            });
            // exceptionMsg is null when nothing failed. The returned body is null when no response
            // arrived, while an error status from the server still returns its body.
            exceptionMsg = resp.exceptionStr;
            return resp.responseString;
        }

        /// <summary>
        /// Send a HTTP request to the specified URL using the DELETE method and wait for the response.
        /// </summary>
        /// <param name="uri">The URI where the request will be sent</param>
        /// <returns>The response HttpResponse object</returns>
        public static string Delete(string uri, ref string exceptionMsg)
        {
            // bodyData is left unset, so HttpDelete sends no content; both the request and the
            // response are logged.
            var resp = HttpDelete(new HttpReq
            {
                inputUrl = uri,
                logReq = true,
                logResp = true
            });
            exceptionMsg = resp.exceptionStr;
            return resp.responseString;
        }

        /// <summary>
        /// Send a HTTP request to the specified URL using the GET method and wait for the response.
        /// </summary>
        /// <param name="uri">The URI where the request will be sent</param>
        /// <param name="urlParams">Params to be added in url</param>
        /// <returns>The response HttpResponse object</returns>
        public static string Get(string uri, NameValueCollection urlParams, ref string exceptionMsg)
        {
            // The query is built by ToQueryString, which uses form-style encoding with spaces as
            // '+'. This differs from the %20 escaping HttpSync applies to HttpReq.urlParams.
            return Get(ConstructGetUri(uri, urlParams), ref exceptionMsg);
        }

        /// <summary>
        /// Send a HTTP request to the specified URL using the GET method and wait for the response.
        /// </summary>
        /// <param name="uri">The URI where the request will be sent</param>
        /// <returns>The response HttpResponse object</returns>
        public static string Get(string uri, ref string exceptionMsg, bool logReq = true, bool logResp = false)
        {
            var resp = HttpGet(new HttpReq
            {
                inputUrl = uri,
                logReq = logReq,
                logResp = logResp
            });
            exceptionMsg = resp.exceptionStr;
            return resp.responseString;
        }

        public static HttpResp HttpPostStream(string inputUrl, Stream inputStream, string contentType)
        {
            const string function = "HttpUtil:HttpPostStream";
            // The stream is read during the send rather than copied here, so it must stay readable
            // until the call returns. Content-Type is set on the content headers, where it is
            // accepted.
            var httpContent = new StreamContent(inputStream);
            httpContent.Headers.Add("Content-Type", contentType);
            return HttpSync(function, new HttpReq
            {
                inputUrl = inputUrl,
                httpContent = httpContent
            }, HttpMethod.Post);
        }

        /// <summary>
        /// Takes subject=value&body=blah as
        /// List<KeyValuePair<string, string>> and sends it using HttpRequest.POST 
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static HttpResp HttpPostCollection(HttpReq req)
        {
            // Form fields are collected here and, when the request is logged, also written to a
            // flat log text.
            var dataList = new List<KeyValuePair<string, string>>();

            var printReqBody = req.logReq || LogUtil.getLogger().IsLOG_10;
            StringBuilder bodyString = printReqBody ? new StringBuilder() : null;
            const string Function = "HttpUtil:HttpPostCollection";
            if (req.urlParams != null && req.urlParams.Count > 0)
            {
                // Flattens multiple values per key into separate pairs. For example, {a: [1, 2],
                // b: [3]} gives a=1, a=2, b=3 in the body and the log text
                // [a]:[1],[a]:[2],[b]:[3],.
                foreach (var iter in req.urlParams.AllKeys.SelectMany(req.urlParams.GetValues, (k, v) => new { key = k, value = v }))
                {
                    dataList.Add(new KeyValuePair<string, string>(iter.key, iter.value));
                    if (printReqBody)
                    {
                        bodyString.AppendFormat("[{0}]:[{1}],", iter.key, iter.value);
                    }
                }
                // Cleared on the caller's object so that HttpSync does not also append the same
                // pairs to the URL.
                req.urlParams = null;
            }

            if (printReqBody)
            {
                LogUtil.getLogger().DebugLvl("HttpUtil:HttpPostString", LogUtil.LogLvl.Info, "Received request for url {0} with body [{1}] and timeout {2}", req.inputUrl, GetUnformattedPrintString(bodyString.ToString()), req.timeOut);
            }
            // The form body replaces any httpContent the caller had set; how pairs are encoded is
            // left to CustomFormUrlEncodedContent.
            req.httpContent = new CustomFormUrlEncodedContent(dataList);
            return HttpSync(Function, req, HttpMethod.Post);
        }

        public static HttpResp HttpPostString(HttpReq httpReq)
        {
            const string Function = "HttpUtil:HttpPostString";
            // bodyData is encoded as UTF-8 with contentType as the media type. Because the content
            // is built before HttpSync, any construction error is thrown to the caller instead of
            // landing in HttpResp.
            httpReq.httpContent = new StringContent(httpReq.bodyData, Encoding.UTF8, httpReq.contentType);                                   
            return HttpSync(Function, httpReq, HttpMethod.Post);
        }

        public static HttpResp HttpGet(HttpReq httpReq)
        {
            return HttpSync("HttpUtil::HttpGetSync", httpReq, HttpMethod.Get);
        }

        public static HttpResp HttpDelete(HttpReq httpReq)
        {
            const string Function = "HttpUtil::HttpDeleteSync";
            // A body is attached only for non-blank bodyData, so a plain DELETE carries no
            // content.
            if (!string.IsNullOrWhiteSpace(httpReq.bodyData))
            {
                httpReq.httpContent = new StringContent(httpReq.bodyData, Encoding.UTF8, httpReq.contentType);
            }
            return HttpSync(Function, httpReq, HttpMethod.Delete);
        }

        public static HttpResp HttpPutString(HttpReq httpReq)
        {
            const string Function = "HttpUtil::HttpPutSync";
            // Same content rules as HttpPostString: bodyData is required and is sent as UTF-8.
            httpReq.httpContent = new StringContent(httpReq.bodyData, Encoding.UTF8, httpReq.contentType);
            return HttpSync(Function, httpReq, HttpMethod.Put);
        }

        /// <summary>
        /// Append params to Url if not empty and return constructed url. Invoked by Get method.
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="urlParams"></param>
        /// <returns></returns>
        public static string ConstructGetUri(string uri, NameValueCollection urlParams)
        {
            var constructedUri = new StringBuilder();
            constructedUri.Append(uri);
            if (urlParams != null && urlParams.Count > 0)
            {
                constructedUri.Append("?");
                constructedUri.Append(ToQueryString(urlParams));
            }

            return constructedUri.ToString();
        }

        /// <summary>
        /// Escapes values with Uri.EscapeDataString (space becomes %20) and leaves keys as given,
        /// so {q: "a b"} gives q=a%20b. A null collection yields an empty string. HttpSync uses
        /// this form for HttpReq.urlParams.
        /// </summary>
        public static string ToQueryStringUrlPathEncoding(NameValueCollection collection)
        {
            var querystringParams = new List<string>();
            if (collection != null)
            {
                foreach (var key in collection.AllKeys)
                {
                    foreach (var val in collection.GetValues(key))
                    {
                        querystringParams.Add(key + "=" + Uri.EscapeDataString(val));
                    }
                }
            }

            return String.Join("&", querystringParams);
        }

        /// <summary>
        /// Unlike the NameValueCollection overload, neither keys nor values are escaped, so values
        /// must already be URL-safe. For example, [(k, [1, 2])] gives k=1&amp;k=2.
        /// </summary>
        public static string ToQueryStringUrlPathEncoding(List<KeyValuePair<string, List<string>>> urlParams)
        {
            var qsParams = new List<string>();
            if (urlParams != null)
            {
                foreach (var iter in urlParams)
                {
                    foreach (var value in iter.Value)
                    {
                        qsParams.Add(string.Format("{0}={1}", iter.Key, value));
                    }
                }
            }
            return String.Join("&", qsParams);
        }

        /// <summary>
        /// Construct query string from NameValueCollection.
        /// </summary>
        /// <param name="urlParams">The list of URL parameters.</param>
        /// <returns></returns>
        public static string ToQueryString(NameValueCollection urlParams)
        {
            // ParseQueryString(string.Empty) yields an empty collection whose ToString URL-encodes
            // keys and values. For example, {x: ["a b", "c"]} becomes x=a+b&x=c.
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            if (urlParams != null)
            {
                foreach (var key in urlParams.AllKeys)
                {
                    foreach (var val in urlParams.GetValues(key))
                    {
                        queryString.Add(key, val);
                    }
                }
            }

            return queryString.ToString();
        }

        /// <summary>
        /// Construct query string from List.
        /// </summary>
        /// <param name="urlParams">The list of URL parameters.</param>
        /// <returns></returns>
        public static string ToQueryString(List<KeyValuePair<string, List<string>>> urlParams)
        {
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            if (urlParams != null)
            {
                foreach (var item in urlParams)
                {
                    // Keys with a null or empty value list are dropped entirely rather than
                    // written as bare names.
                    if (item.Value != null && item.Value.Any())
                    {
                        foreach (var val in item.Value)
                        {
                            queryString.Add(item.Key, val.ToString());
                        }
                    }
                }
            }

            return queryString.ToString();
        }

        /// <summary>
        /// Combine two URIs in new URI format
        /// </summary>
        /// <param name="uri1"></param>
        /// <param name="uri2"></param>
        /// <returns></returns>
        public static string CombineUrl(string uri1, string uri2)
        {
            uri1 = string.IsNullOrWhiteSpace(uri1) ? (string.Empty) : uri1.TrimEnd('/');
            uri2 = string.IsNullOrWhiteSpace(uri2) ? (string.Empty) : uri2.TrimStart('/');
            return string.Format("{0}/{1}", uri1, uri2);
        } 
        #region utility functions

        private static Task<HttpResponseMessage> HttpSendAsync(HttpRequestMessage httpRequestMsg, int timeoutMs)
        {
            // A non-positive timeout falls back to the configured general timeout. Token
            // cancellation surfaces as a canceled task, which ProcessHttpResponse reports as
            // RequestTimeout.
            if (timeoutMs <= 0)
            {
                timeoutMs = dmConf.getTimeoutInMS();
            }

            CancellationTokenSource cts = new CancellationTokenSource();
            cts.CancelAfter(TimeSpan.FromMilliseconds(timeoutMs));
            return _httpClient.SendAsync(httpRequestMsg, cts.Token);
        }

        /// <summary>
        /// Media-type strings intended for HttpReq.contentType.
        /// </summary>
        public struct ContentType
        {
            public const string APPLICATION_JSON = "application/json";
            public const string APPLICATION_XML = "application/xml";
            public const string TEXT_HTML = "text/html";
            public const string TEXT_PLAIN = "text/plain";
            public const string APPLICATION_FORM_URLENCODED = "application/x-www-form-urlencoded";
        }

        /// <summary>
        /// Numeric verb codes; HttpSync itself is driven by a System.Net.Http.HttpMethod instead.
        /// </summary>
        public enum HttpReqMethods
        {
            GET = 0,
            PUT = 1,
            POST = 2,
            DELETE = 3,
        }

        /// <summary>
        /// Fills one HttpResp that both this method and ProcessHttpResponse write into, and
        /// rewrites httpReq.inputUrl in place.
        /// </summary>
        private static HttpResp HttpSync(string function, HttpReq httpReq, HttpMethod httpMethod)
        {
            Stopwatch stopWatch = new Stopwatch();
            HttpResp resp = new HttpResp();
            // Timing starts before logging and URL building, so elapsedTimeInMilliSeconds covers
            // those steps as well.
            stopWatch.Start();
            try
            {
                if ((httpReq.logReq) || (LogUtil.getLogger().IsLOG_10))
                {
                    LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Info, "Received request for url {0} with body {1} and timeout {2}", httpReq.inputUrl, GetUnformattedPrintString(httpReq.bodyData), httpReq.timeOut);
                }
                if (httpReq.urlParams != null && httpReq.urlParams.Count > 0)
                {
                    StringBuilder newInputUrl = new StringBuilder(httpReq.inputUrl);
                    string queryString = ToQueryStringUrlPathEncoding(httpReq.urlParams);
                    if (!httpReq.inputUrl.EndsWith("?"))
                    {
                        newInputUrl.Append("?");
                    }
                    newInputUrl.Append(queryString);
                    httpReq.inputUrl = newInputUrl.ToString();
                }
                // The tunnel rewrite runs after the query string is appended, so
                // CvNetworkClient.GetUri receives the complete URL. Its result is what gets sent
                // and logged afterwards.
                httpReq.inputUrl = httpReq.useTunnel ? CvNetworkClient.GetUri(httpReq.inputUrl, httpReq.clientName, httpReq.networkClientType): httpReq.inputUrl;
                // new Uri rejects relative or malformed addresses with UriFormatException, which
                // the catch below turns into status 500.
                var httpRequestMessage = new HttpRequestMessage
                {
                    Method = httpMethod,
                    RequestUri = new Uri(httpReq.inputUrl)
                };
                if (httpReq.headerParams != null && httpReq.headerParams.Count > 0)
                {
                    for (int i = 0; i < httpReq.headerParams.Count; i++)
                    {
                        // GetKey(i) and GetValues(i) pass every value of a header name in a single
                        // Add call.
                        httpRequestMessage.Headers.Add(httpReq.headerParams.GetKey(i), httpReq.headerParams.GetValues(i));
                    }
                }
                if (httpReq.httpContent != null)
                {
                    httpRequestMessage.Content = httpReq.httpContent;
                }
                // The continuation runs whether the send succeeded, faulted or was canceled. Wait
                // blocks the calling thread until ProcessHttpResponse has filled resp. Because
                // that method catches its own failures, Wait normally does not throw.
                HttpSendAsync(httpRequestMessage, httpReq.timeOut).ContinueWith((requestTask) =>
                {
                    ProcessHttpResponse(function, requestTask, httpReq, resp);
                }).Wait();
            }
            catch (Exception exception)
            {
                // Suppressed requests log only the message at Error; otherwise the full exception
                // is logged.
                if (IsSupressExceptionLogEnabled(httpReq))
                {
                    LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Error, exception.Message);
                }
                else
                {
                    LogUtil.getLogger().logException(function, exception);
                }
                resp.exception = exception;
                resp.statusCode = HttpStatusCode.InternalServerError;
            }

            // ProcessHttpResponse records the exception but never its text, so exceptionStr is
            // derived here for both the catch path and the response path.
            if (resp.exception != null && resp.exceptionStr == null)
            {
                resp.exceptionStr = ProcessException(function, resp.exception);
            }
            stopWatch.Stop();
            resp.elapsedTimeInMilliSeconds = stopWatch.ElapsedMilliseconds;
            // In this template {2} is the status and {1} the elapsed milliseconds; the line is
            // logged at Info for logged requests and at Verbose otherwise.
            LogUtil.getLogger().DebugLvl(function, httpReq.logReq ? LogUtil.LogLvl.Info : LogUtil.LogLvl.Verbose, "Processed url {0} with status [{2}] in {1} ms ", httpReq.inputUrl, resp.elapsedTimeInMilliSeconds, resp.statusCode);
            return resp;
        }

        /// <summary>
        /// Converts the finished send task into resp. Network failures are mapped to status codes:
        /// a failed name lookup or connection becomes NotFound, a timeout becomes RequestTimeout,
        /// and a protocol error takes the status code from the server response when one is present.
        /// Anything unmapped becomes InternalServerError. .NET reports a failed lookup or connection
        /// through HttpRequestException.HttpRequestError, and a timeout as a cancelled task.
        /// </summary>
        private static void ProcessHttpResponse(string function, Task<HttpResponseMessage> requestTask, HttpReq httpReq, HttpResp resp)
        {
            HttpResponseMessage httpResponse = null;
            try
            { 
                // Result rethrows a faulted or canceled send as an AggregateException. A 4xx or
                // 5xx reply is not an exception here, so its real status code is kept.
                httpResponse = requestTask.Result;
                resp.statusCode = httpResponse.StatusCode;
            }
            catch (AggregateException agex)
            {
                resp.statusCode = HttpStatusCode.InternalServerError;
                string innerExceptionMessage = null;
                // Only the first inner exception is inspected; when present, it replaces the
                // wrapper as resp.exception.
                Exception innerException = (agex.InnerExceptions != null && agex.InnerExceptions.Count > 0) ? agex.InnerExceptions[0] : null;
                resp.exception = (innerException != null) ? innerException : agex;
                if (innerException == null)
                {
                    innerExceptionMessage = String.Format("No Inner aggregate exception for url [{0}] with message [{1}]", GetAbstractUrl(httpReq.inputUrl), agex.Message);
                }
                else if (innerException is System.Net.Http.HttpRequestException)
                {
                    var inner = innerException.InnerException;
                    // A NotFound set here can still be overwritten by the WebException branch
                    // below, which goes by the WebException status.
                    var requestError = ((System.Net.Http.HttpRequestException)innerException).HttpRequestError;
                    if ((requestError == HttpRequestError.NameResolutionError) || (requestError == HttpRequestError.ConnectionError))
                    {
                        resp.statusCode = HttpStatusCode.NotFound;
                    }
                    if (inner == null)
                    {
                        innerExceptionMessage = String.Format("No Inner HttpRequestException found for url [{0}] with message [{1}]", GetAbstractUrl(httpReq.inputUrl), innerException.Message);
                    }
                    else if (inner is System.Net.WebException)
                    {
                        var webException = inner as System.Net.WebException;
                        // The WebException becomes resp.exception so that ProcessException can
                        // later read the server's response body from it.
                        resp.exception = webException;
                        if ((webException.Status == WebExceptionStatus.NameResolutionFailure)
                            || (webException.Status == WebExceptionStatus.ConnectFailure))
                        {
                            resp.statusCode = HttpStatusCode.NotFound;
                        }
                        else if (webException.Status == WebExceptionStatus.ProtocolError)
                        {
                            var httpResponseObj = webException.Response as HttpWebResponse;
                            if (httpResponseObj != null)
                            {
                                resp.statusCode = httpResponseObj.StatusCode;
                            }
                        }
                        else if (webException.Status == WebExceptionStatus.Timeout)
                        {
                            resp.statusCode = HttpStatusCode.RequestTimeout;
                        }
                        innerExceptionMessage = String.Format(
                            "Exception message [{0}] with status [{1}] for url [{2}] ",
                            innerException.Message,
                            resp.statusCode,
                            GetAbstractUrl(httpReq.inputUrl));

                    }
                    else
                    {
                        innerExceptionMessage = String.Format(
                                                    "Inner Exception of type [{0}] for url [{1}] with message [{2}]",
                                                    inner.GetType().ToString(),
                                                    GetAbstractUrl(httpReq.inputUrl),
                                                    inner.Message);
                    }
                }
                else
                {
                    // A canceled send, including cancellation by the HttpSendAsync token, arrives
                    // as TaskCanceledException, which is an OperationCanceledException. It is
                    // therefore reported as RequestTimeout.
                    if (innerException is OperationCanceledException)
                    {
                        resp.statusCode = HttpStatusCode.RequestTimeout;
                    }
                    innerExceptionMessage = String.Format(
                                                "Exception of type [{0}] for url [{1}], with message [{2}]",
                                                innerException.GetType().ToString(),
                                                GetAbstractUrl(httpReq.inputUrl),
                                                innerException.Message);
                }

                // Suppressed requests skip all of these diagnostics. The summary message is logged
                // at Info, while the inner exception and stack trace are logged at Error.
                if (!IsSupressExceptionLogEnabled(httpReq))
                {
                    if (agex.InnerException != null)
                    {
                        LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Error, "InnerException: {0}", agex.InnerException);
                    }
                    if (agex.StackTrace != null)
                    {
                        LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Error, "Exception stacktrace: {0}", agex.StackTrace);
                    }
                    if (innerExceptionMessage != null)
                    {
                        LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Info, innerExceptionMessage);
                    }
                }
                if (resp.exception == null)
                {
                    resp.exception = agex;
                }
            }
            catch (Exception ex)
            {
                // Any other failure while reading the task result is treated as a generic 500.
                resp.statusCode = HttpStatusCode.InternalServerError;
                LogUtil.getLogger().logException(function, ex);
                resp.exception = ex;
            }
            try
            {
                // Runs after the first block even on failure; the body is read only when a
                // response actually arrived.
                if (httpResponse != null)
                {
                    resp.responseObject = httpResponse;
                    if (!httpReq.getResponseAsStream)
                    {
                        // ReadAsStringAsync().Result blocks until the whole body has been read. If
                        // that read fails, the catch below replaces the server's status with 500.
                        resp.responseString = httpResponse.Content != null ? httpResponse.Content.ReadAsStringAsync().Result : null;
                    }
                    else
                    {
                        LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Error, "Return response as stream enabled on this request.");
                    }
                    // The body is logged when asked for, when the status is not 200 and failure
                    // logging is not suppressed, or whenever level-10 logging is on.
                    if ((httpReq.logResp) || (((resp.statusCode != HttpStatusCode.OK)) && (!IsSupressExceptionLogEnabled(httpReq))) || ((LogUtil.getLogger().IsLOG_10)))
                    {
                        LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Info, "Response [{0}] for url [{1}]", GetUnformattedPrintString(resp.responseString), httpReq.inputUrl);
                    }

                }
            }
            catch (Exception ex)
            {
                resp.exception = ex;
                resp.statusCode = HttpStatusCode.InternalServerError;
                LogUtil.getLogger().logException(function, ex);
            }
        }

        private static bool IsSupressExceptionLogEnabled(HttpReq httpReq)
        {
            // Suppression needs both the request flag and a non-verbose logger. Turning on verbose
            // logging restores full exception output even for ping probes.
            return (httpReq.supressExceptionStack && (!LogUtil.getLogger().IsVerbose));
        }

        private static string ProcessException(string function, Exception ex)
        {
            // Null gives an empty string. A WebException that carries a response yields that
            // response's body text, logged with its status code on one line. Any other exception,
            // or a WebException without a response, yields its Message.
            string message = string.Empty;
            if (ex != null)
            {
                if (ex is System.Net.WebException)
                {
                    System.Net.WebException we = ex as System.Net.WebException;
                    try
                    {
                        if (we.Response != null)
                        {
                            // For a non-HTTP WebResponse this cast throws, and the catch below
                            // returns that exception's message instead.
                            int responseCode = (int)((HttpWebResponse)we.Response).StatusCode;
                            // The using disposes the response after its stream has been read once.
                            using (WebResponse wr = we.Response)
                            {
                                if (wr != null)
                                {
                                    using (StreamReader r = new StreamReader(wr.GetResponseStream()))
                                    {
                                        message = r.ReadToEnd();
                                        LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Error, "HTTP status code: {0} and response stream: [{1}]", responseCode, message.Trim().Replace("<br/>", "").Replace("\n", "").Replace("\r", " ").Replace("  ", ""));
                                    }
                                }
                            }
                        }
                        else
                        {
                            message = we.Message;
                            LogUtil.getLogger().DebugLvl(function, LogUtil.LogLvl.Error, "Exception message : {0}", message);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while reading the response falls back to that failure's own
                        // message.
                        message = e.Message;
                        LogUtil.getLogger().logException(function + "_Inner", e);
                    }
                }
                else
                {
                    message = ex.Message;
                }
            }
            return message;
        }

        public static string GetUnformattedPrintString(string input)
        {
            string printString = string.Empty;
            if (!string.IsNullOrWhiteSpace(input))
            {
                // Removes tabs, line feeds and carriage returns but keeps spaces, so "a\tb\r\nc"
                // becomes "abc". Null or whitespace-only input gives an empty string.
                string noTabInput = Regex.Replace(input, @"\t|\n|\r", "");
                printString = noTabInput;
            }
            return printString;
        }

        public static string GetAbstractUrl(string inputUrl)
        {
            string abstractUrl = inputUrl;

            if (!string.IsNullOrWhiteSpace(inputUrl) && inputUrl.Contains("?"))
            {
                abstractUrl = inputUrl.Split('?').First();
            }
            return abstractUrl;
        }
        #endregion
    }
}
