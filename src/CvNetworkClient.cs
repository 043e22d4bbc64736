/*
 * Rewrites a service URI so a call reaches a remote client either directly or through a local
 * tunnel port, and does this only when firewall code is enabled in configuration. GetUri parses
 * the host and port, resolves a client name when none is given, and looks up a connection option
 * cached under that client name and type. A cached Direct leaves the URI as is, a cached Tunnel
 * rewrites it through OpenTunnel, and a cache miss goes to OpenConnection, which probes and stores
 * the option. All settings are read once in the static constructor, and any exception inside
 * GetUri is logged and the original URI returned.
 */
using System;
using System.Linq;
using ZalbeTec;

namespace DM2WebLib
{
    public static class CvNetworkClient
    {
        /// <summary>
        /// When false, GetUri returns its input unchanged and GetTunnellingPort returns 0; the
        /// static constructor overwrites this initial value from configuration.
        /// </summary>
        private static bool EnableFirewallCode = false;

        /// <summary>
        /// Captures Absolute expire value of CONNECTION_OPTION cache entry.
        /// </summary>
        private static int CONNECTION_OPTION_CACHE_ABSOLUTE_EXPIRED_IN_MINS;

        /// <summary>
        /// Captures our HttpWeb client Ping timeout values [in ms] for FW analytics purpose.
        /// Default is 30 seconds.
        /// </summary>
        private static int PING_TIMEOUT;

        /// <summary>
        /// When true, OpenConnection skips the direct ping and always tries the tunnel first.
        /// </summary>
        private static bool ALWAYS_USE_TPPM;

        static CvNetworkClient()
        {
            EnableFirewallCode = false;

            // Minutes; OpenConnection multiplies by 60 for AddWithExpiry, so the default 30
            // becomes an expiry of 1800.
            CONNECTION_OPTION_CACHE_ABSOLUTE_EXPIRED_IN_MINS = dmConf.GetGenericIntVal("CvNetworkConnectionOptionCacheExpire", 30);

            PING_TIMEOUT = dmConf.GetGenericIntVal("CvNetworkConnectionPingTimeOutInMs", 30000);

            ALWAYS_USE_TPPM = dmConf.GetGenericBoolVal("AlwaysUseTPPM", false);

            // Check the EnableFirewallCode status.
            CheckEnableFirewallCodeStatus();
        }

        /// <summary>
        /// Checks the enable firewall code status.
        /// </summary>
        private static void CheckEnableFirewallCodeStatus()
        {
            // Called only from the static constructor, so the flag stays fixed for the life of the
            // type.
            EnableFirewallCode = (DM2WebLib.dmConf.IsFirewallCodeEnabled());
        }

        public enum URIMode
        {
            Analytics
        }

        public static string GetUri(string uri, string clientName = null, NetworkClientType networkClientType = NetworkClientType.None)
        {
            string TAG = "CvNetworkClient::GetUri";
            string transformedUri = uri;

            if (EnableFirewallCode)
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(uri))
                    {
                        // Lands in the catch below, which logs and returns the untouched uri.
                        throw new System.Exception("Invalid uri: blank");
                    }

                    string hostAndPort = string.Empty;
                    string server = string.Empty;
                    int port = 0;

                    if (ParseUri(uri, out hostAndPort, out server, out port))
                    {
                        // Case-sensitive match; a URI already rewritten to localhost is not
                        // tunnelled a second time.
                        if (!server.Equals("localhost"))
                        {
                            // The caller's networkClientType is kept only when clientName is
                            // supplied; otherwise both come from AnalyticsClientNameUtil.
                            if (string.IsNullOrEmpty(clientName))
                            {
                                Tuple<string, NetworkClientType> tuple = AnalyticsClientNameUtil.GetClientName(server, port);
                                clientName = tuple.Item1;
                                networkClientType = tuple.Item2;
                            }

                            if (!string.IsNullOrEmpty(clientName))
                            {
                                // Example: client "abc" with type Analytics gives
                                // "NW_abc_Analytics", so each client and type pair has its own
                                // cached option.
                                string keyConnectionInfo = string.Format("NW_{0}_{1}", clientName, networkClientType.ToString());

                                object cacheConnectionOption = DM2WebLib.DM2Cache.CacheImpl.Get(keyConnectionInfo, DM2WebLib.DM2Cache.CacheImpl.CacheEntity.CvNetworkConnectionOption);

                                if (cacheConnectionOption != null)
                                {
                                    // A cached Tunnel calls OpenTunnel again on each request
                                    // without pinging; any other value keeps the original uri.
                                    switch ((CvNetworkConnectionOption)cacheConnectionOption)
                                    {
                                        case CvNetworkConnectionOption.Direct:
                                            DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 10, "client:[{0}] can be connected directly. Returning original uri:[{1}]", clientName, uri);
                                            break;
                                        case CvNetworkConnectionOption.Tunnel:
                                            transformedUri = OpenTunnel(uri, clientName, port, hostAndPort);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    // Cache miss: OpenConnection pings, picks Direct or Tunnel and
                                    // caches the choice for the next call.
                                    transformedUri = OpenConnection(uri, clientName, port, hostAndPort, keyConnectionInfo, networkClientType);
                                }
                            }
                            else
                            {
                                DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 5, "Failed to get client name. [{0}:{1}]", server, port);
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Catches any failure in the steps above, including a malformed URI thrown by
                    // DoPingCheck; transformedUri still holds the original here unless a tunnel
                    // was already applied.
                    DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 5, "Failed to open tunnel: [{0}]. Exception: [{1}]", uri, ex.Message);
                }
            }

            return transformedUri;
        }

        /// <summary>
        /// Opens the connection.
        /// </summary>
        /// <returns>The connection.</returns>
        /// <param name="uri">URI.</param>
        /// <param name="mangledClientName">Mangled client name of our format.</param>
        /// <param name="port">Port.</param>
        /// <param name="originalServer">Original server.</param>
        /// <param name="keyConnectionInfo">Key connection info.</param>
        /// <param name="networkClientType">Network client type.</param>
        private static string OpenConnection(string uri, string mangledClientName, int port, string originalServer, string keyConnectionInfo, NetworkClientType networkClientType)
        {
            string transformedUri = uri;
            string TAG = "CvNetworkClient:OpenConnection";
            HttpUtil.HttpReq request = new HttpUtil.HttpReq
            {
                inputUrl = uri,
                logReq = false,
                timeOut = PING_TIMEOUT,
                logResp = false,
                useTunnel = false
            };

            bool isConnectOk = false;
            if (!ALWAYS_USE_TPPM)
            {
                // only executes if we are not forced with {ALWAYS_USE_TPPM}
                isConnectOk = DoPingCheck(uri, networkClientType);
            }

            // A successful direct ping caches Direct and returns uri unchanged.
            if (isConnectOk)
            {
                // [ Scenario => 1 ]
                DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 2, "Was able to ping client: [{0}] directly at port [{1}]. Use direct connection.", mangledClientName, port);

                // capture directly connection option.
                DM2WebLib.DM2Cache.CacheImpl.AddWithExpiry(keyConnectionInfo, CvNetworkConnectionOption.Direct, DM2WebLib.DM2Cache.CacheImpl.CacheEntity.CvNetworkConnectionOption, CONNECTION_OPTION_CACHE_ABSOLUTE_EXPIRED_IN_MINS * 60, 0);
            }
            else
            {
                // [ Scenario => 2 ]
                DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 5, "Was unable to ping client: [{0}] directly at port [{1}]. Use TPPM connection.", mangledClientName, port);

                // Falls back to a tunnel; if no tunnel port is obtained, OpenTunnel returns uri
                // and the ping below tests the direct address again.
                transformedUri = OpenTunnel(uri, mangledClientName, port, originalServer);

                request.inputUrl = transformedUri;

                // Tunnel is cached only when the tunnelled URI answers; otherwise nothing is
                // cached, the original uri is returned and the next GetUri probes again.
                if (DoPingCheck(transformedUri, networkClientType))
                {
                    // [ Scenario => 2.1 ]
                    // capture tunnel connack option.
                    DM2WebLib.DM2Cache.CacheImpl.AddWithExpiry(keyConnectionInfo, CvNetworkConnectionOption.Tunnel, DM2WebLib.DM2Cache.CacheImpl.CacheEntity.CvNetworkConnectionOption, CONNECTION_OPTION_CACHE_ABSOLUTE_EXPIRED_IN_MINS * 60, 0);

                }
                else
                {
                    // [ Scenario => 2.2 ]
                    //REVERT: as we were unable to validate that client can be reached.
                    transformedUri = uri;
                }
            }

            return transformedUri;
        }

        /// <summary>
        /// Builds a ping URL from the URI's scheme, host and port according to the client type; any
        /// other type, such as None, pings uri itself. new Uri throws on a malformed string, and
        /// the exception reaches GetUri's catch.
        /// </summary>
        private static bool DoPingCheck(string uri, NetworkClientType networkClientType)
        {
            System.Uri parsedUri = new System.Uri(uri);

            string host = parsedUri.Host;

            int port = parsedUri.Port;

            string scheme = parsedUri.Scheme;

            string webServerName = string.Empty;

            // [0] is / and [1] is like SearchSvc/
            if (parsedUri.Segments != null && parsedUri.Segments.Length > 1)
            {
                webServerName = parsedUri.Segments[1].TrimEnd('/');
            }

            string pingURL = uri;

            if (networkClientType.Equals(NetworkClientType.Analytics))
            {
                pingURL = scheme + "://" + host + ':' + port + '/' + webServerName + "/rest/ping";
            }
            else if (networkClientType.Equals(NetworkClientType.WebServer))
            {
                // The WebServer type ignores the path of uri and always pings
                // SearchSvc/CVWebService.svc.
                webServerName = "SearchSvc";

                pingURL = scheme + "://" + host + ':' + port + '/' + webServerName + "/CVWebService.svc";
            }
            else if (networkClientType.Equals(NetworkClientType.CvContentPreview))
            {
                pingURL = scheme + "://" + host + ':' + port + '/' + "CvContentPreviewGenApp";
            }

            HttpUtil.HttpReq request = new HttpUtil.HttpReq
            {
                inputUrl = pingURL,
                logReq = false,
                timeOut = PING_TIMEOUT,
                logResp = false,
                useTunnel = false
            };

            // Uses PING_TIMEOUT milliseconds, so an unreachable client can hold the caller for up
            // to 30 seconds by default.
            bool isPingSuccessful = HttpUtil.PingCheck(request);

            DM2WebLib.Utils.LogUtil.getLogger().DebugLvl("DoPingCheck", 2, "Ping {1} for {0}", pingURL, isPingSuccessful ? "Succesful" : "Failed");

            return isPingSuccessful;
        }

        /// <summary>
        /// Opens the tunnel.
        /// </summary>
        /// <returns>Original URI if tunnel setup fails. Else substituted URI.</returns>
        /// <param name="uri">URI.</param>
        /// <param name="mangledClientName">Mangled client name of our format.</param>
        /// <param name="port">Port.</param>
        /// <param name="originalServer">Original server.</param>
        private static string OpenTunnel(string uri, string mangledClientName, int port, string originalServer)
        {
            string transformedUri = uri;
            string TAG = "CvNetworkClient:OpenTunnel";

            // 0 means no tunnel could be set up, and the uri is then returned unchanged.
            uint tppmPort = GetTunnellingPort(mangledClientName, port);

            if (tppmPort > 0)
            {
                string alternateServer = "localhost" + ":" + tppmPort.ToString();

                // Swaps the first occurrence of the host and port, e.g. "h1:81" becomes
                // "localhost:5000", keeping scheme and path.
                transformedUri = ReplaceFirst(uri, originalServer, alternateServer);

                DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 5, "clientName:[{0}], port:[{1}] Converted uri: [{2}]", mangledClientName, port, transformedUri);
            }

            return transformedUri;
        }

        /// <summary>
        /// Gets the tunnelling port.
        /// </summary>
        /// <returns>The tunnelling port.</returns>
        /// <param name="mangledClientName">Mangled client name of our format.</param>
        /// <param name="portNo">Port no.</param>
        public static uint GetTunnellingPort(string mangledClientName, int portNo)
        {
            // Returns 0 when firewall code is off, the name is empty, the port is not positive,
            // setup reports no port, or an exception is thrown.
            string TAG = "CvNetworkClient:GetTunnellingPort";
            uint tppmPort = 0;

            if (EnableFirewallCode)
            {
                try
                {
                    if (!string.IsNullOrEmpty(mangledClientName) && portNo > 0)
                    {
                        // Names without '*' are wrapped, e.g. "abc" becomes "*abc*0*0"; names
                        // already containing '*' pass through as given.
                        if (!mangledClientName.Contains("*"))
                        {
                            mangledClientName = string.Format("*{0}*0*0", mangledClientName);
                        }

                        ZalbeTec.ManagedCvFwClient cvClient = new ZalbeTec.ManagedCvFwClient(dmConf.getFocus());

                        string errorMsg = string.Empty;

                        // tppmPort and errorMsg are filled by reference.
                        cvClient.ManagedSetupTPPM(mangledClientName, (uint)portNo, string.Empty, ref errorMsg, ref tppmPort);

                        // tppmPort is unsigned, so this branch is taken only when it is 0.
                        if (tppmPort <= 0)
                        {
                            DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 1, "Failed to get the TPPM port [{0}] with error message [{1}] for client {2}", tppmPort, errorMsg, mangledClientName);
                        }
                        else
                        {
                            DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 5, "TPPM port [{0}] used for proxy [{1}]", tppmPort, mangledClientName);
                        }
                    }
                    else
                    {
                        DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 5, "Invalid input supplied. Values - [client name: {0}, portNo:{1}]", mangledClientName, portNo);
                    }
                }
                catch (System.Exception ex)
                {
                    DM2WebLib.Utils.LogUtil.getLogger().DebugLvl(TAG, 1, "Failed to open tunnel: [client name: {0}, portNo:{1}]", mangledClientName, portNo);
                    // Full exception details are written only at log level 5 or above; the line
                    // above is always logged.
                    if (DM2WebLib.Utils.LogUtil.getLogger().GetLogLevel() >= 5)
                    {
                        DM2WebLib.Utils.LogUtil.getLogger().logException(TAG, ex);
                    }
                }
            }

            return tppmPort;
        }

        public static bool ParseUri(string uri, out string hostAndPort, out string host, out int port)
        {
            hostAndPort = string.Empty;
            host = string.Empty;
            port = 0;

            bool retVal = false;

            string[] parts = uri.Split(new string[] { @"//" }, StringSplitOptions.RemoveEmptyEntries);

            if (parts.Length >= 2)
            {
                hostAndPort = parts[1].Split(new string[] { @"/" }, StringSplitOptions.RemoveEmptyEntries)[0];

                string[] HostPortStruct = hostAndPort.Split(new string[] { @":" }, StringSplitOptions.RemoveEmptyEntries);

                if (HostPortStruct.Length >= 2)
                {
                    host = HostPortStruct[0];

                    retVal = int.TryParse(HostPortStruct[1], out port);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Replaces only the first match; when originalServer is not found, the uri is returned
        /// unchanged.
        /// </summary>
        private static string ReplaceFirst(string uri, string originalServer, string alternateServer)
        {
            int pos = uri.IndexOf(originalServer);

            if (pos < 0)
            {
                return uri;
            }

            return string.Format("{0}{1}{2}", uri.Substring(0, pos), alternateServer, uri.Substring(pos + originalServer.Length));
        }
    }
}
