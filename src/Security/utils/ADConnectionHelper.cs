/*
 * Decides how an LDAP or AD connection reaches a domain host: directly, or through a local TPPM
 * forwarding port that a firewall proxy client sets up. A static, lock-guarded map holds the proxy
 * for each domain. getProxyList and isDomainHasFirewallProxy read it, and AddProxyMap writes it.
 * checkAndSetupTppm reuses a running TPPM port if there is one. Otherwise it asks the firewall
 * client whether the proxy is firewalled and, if so, calls performTppmSetup. It returns either the
 * unchanged host or a host:port string that points at the TPPM port.
 */
using DM2ContentIndexingMsg;
using DM2WebLib.DM2Cache;
using DM2WebLib.Utils;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DM2WebLib.Security.utils
{
    public class ADConnectionHelper
    {
        /// <summary>
        /// Keys are compared with the Dictionary's default string comparer, so they are
        /// case-sensitive. Reads take the read lock and AddProxyMap takes the write lock.
        /// </summary>
        private static Dictionary<string, string> FirewallDomainProxyMapping = new Dictionary<string, string>();
        private static readonly ReaderWriterLockSlim lockObjFirewallDomainProxyMapping = new ReaderWriterLockSlim();
        public static readonly string StatusMapLockPrefixString = "__tppStatusMapLockPrefix_";

        public static void AddProxyMap(string domainHost, string proxy)
        {
            using (ReadWriterLockMgr lockr = new ReadWriterLockMgr(lockObjFirewallDomainProxyMapping)) {
                lockr.WriteLock();
                // Adding a domain that is already in the map replaces its proxy; no duplicate
                // entry is created.
                FirewallDomainProxyMapping[domainHost] = proxy;
            }
        }

        private static bool performTppmSetup(string domainHost, string proxy, out uint tppmRunningPort, uint alternatePort = 0)
        {
            EvDebugDM2Wrapper debug = LogUtil.getLogger();
            string detailedError = string.Empty;
            bool bRetVal = false;
            tppmRunningPort = 0;
            string userName = string.Empty;
            int serverPort = 0;
            ZalbeTec.ManagedCvFwClient fwClient = new ZalbeTec.ManagedCvFwClient(dmConf.getFocus());
            // userName is empty and serverPort is 0, so for a proxy named P the string becomes
            // "*P*0*0".
            string serverFullName = userName + "*" + proxy + "*" + serverPort + "*" + 0;
            // An alternatePort of 0 selects the plain LDAP port 389.
            uint TPPMDestinationPort = (alternatePort == 0 ? 389 : alternatePort);
            debug.DebugLvl("AuthUtils::ensureTppmSetupForDomain", 2, $"TPPM channel to server [{domainHost}] with destination port {TPPMDestinationPort} is now being setup with mangled proxy [{serverFullName}]");
            // Setup counts as successful only when the call returns 0 and also reports a non-zero
            // running port.
            bRetVal = (fwClient.ManagedSetupTPPM(serverFullName, TPPMDestinationPort, domainHost, ref detailedError, ref tppmRunningPort) == 0 && tppmRunningPort != 0 );

            if (!bRetVal)
            {
                debug.DebugLvl("AuthUtils::ensureTppmSetupForDomain", 1, "TPPM setup for AD server [{0}] has failed with error [{1}]", domainHost, detailedError);
            }

            return bRetVal;
        }

        public static string getProxyList(string domainHost)
        {
            EvDebugDM2Wrapper debug = LogUtil.getLogger();
            string proxy = string.Empty;
            if (isDomainHasFirewallProxy(domainHost, out proxy))
            {
                debug.DebugLvl("AuthUtils::getTppmForDomain", 2, "Proxy clients list [{0}] obtained for domain[{1}]", proxy, domainHost);
                return proxy;
            }
            debug.DebugLvl("AuthUtils::getTppmForDomain", 2, "There is no firewall setting for domain [{0}]", domainHost);
            // When no proxy is mapped, the result is an empty string, which makes
            // checkAndSetupTppm connect directly.
            return "";
        }

        public static string checkAndSetupTppm(string domainHost, string proxyHost)
        {
            bool? success = false;
            // This overload discards the success flag and uses the defaults: service type 0 and no
            // SSL.
            return checkAndSetupTppm(domainHost,proxyHost, out success);
        }
        private static uint GetDefaultPortNumber(int serviceTypeVal, bool bUseSSL)
        {
            // The defaults are 636 with SSL and 389 without. For a service type defined in
            // ProviderServiceType, a registry setting can override them. The key uses the numeric
            // value, so type 2 with SSL reads "Default2SecurePort" and falls back to 636.
            long uDefaultPort = bUseSSL ? 636 : 389;
            if (Enum.IsDefined(typeof(ProviderServiceType), serviceTypeVal) )
            {
                string serviceTypeString = serviceTypeVal.ToString();
                string secureAppendString = bUseSSL ? "Secure" : string.Empty;
                uDefaultPort = dmConf.GetWebSearchServerRegistrySettingAsNumber(string.Format("Default{0}{1}Port", serviceTypeString, secureAppendString), uDefaultPort);
            }
            return (uint)uDefaultPort;
        }
        public static string checkAndSetupTppm(string domainHost, string proxy, out bool? success, int serviceTypeVal = 0, bool bUseSSL = false)
        {
            //If IsFirewalled = 1 -> setup forward masquarading if we didn't.
            //If IsFirewalled = 0 -> use direct connection. No forward masquarading need.
            //If IsFirewalled = -1, use direct connection. An error occured in determining.
            string retDomainHost = domainHost;
            // success is left null when no setup is attempted: there is no proxy, a port is
            // already running, the proxy is this machine, the firewall check returns 0 or -1, or
            // an exception occurs. It is false when setup was attempted and failed, and true
            // whenever a TPPM port is in use.
            success = null;
            EvDebugDM2Wrapper debug = LogUtil.getLogger();
            try
            {
                // A non-zero port means a TPPM is already running for this domain. In that case
                // the firewall check and setup are skipped and that port is used.
                uint uRunningTPPMPort = dmConf.GetTPPMRunningPort(domainHost);
                if (!string.IsNullOrWhiteSpace(proxy))
                {
                    //we need a new TPPM
                    if ( uRunningTPPMPort == 0)
                    {
                        ZalbeTec.ManagedCvFwClient fwClient = new ZalbeTec.ManagedCvFwClient(dmConf.getFocus());
                        string detailedError = string.Empty;
                        string thisClientMachine = dmConf.getClientName();
                        // When the proxy is this web server's own client machine, no TPPM is set
                        // up and the connection stays direct.
                        if (string.Equals(proxy, thisClientMachine, StringComparison.OrdinalIgnoreCase))
                        {
                            debug.DebugLvl("AuthUtils::checkAndSetupTppm", 2, "Proxy and web server client machine is same for domain [{0}]", domainHost);
                            //Assumption is that IsFirewalled is false and we don't need to do anything. 
                        }
                        else
                        {
                            int IsFirewalled = fwClient.ManagedIsFirewalled(proxy, thisClientMachine, ref detailedError);
                            if (IsFirewalled == 1)
                            {
                                debug.DebugLvl("AuthUtils::checkAndSetupTppm", 2, "Firewall route found for domain [{0}]", domainHost);
                                // On success, performTppmSetup stores the new port in
                                // uRunningTPPMPort, and that port is used by the host:port rewrite
                                // below.
                                success = performTppmSetup(domainHost, proxy, out uRunningTPPMPort, GetDefaultPortNumber(serviceTypeVal, bUseSSL));
                                if (!success.Value)
                                {
                                    debug.DebugLvl("AuthUtils::checkAndSetupTppm", 1, "AD Lookup for domain [{0}] might fail because dynamic TPPM setup failed.", domainHost);
                                }                                
                            }
                            else if (IsFirewalled == -1)
                            {
                                debug.DebugLvl("AuthUtils::checkAndSetupTppm", 1, "Failed to determine firewall route exists to proxy [{0}]. Error: [{1}]", proxy, detailedError);
                            }
                            else if (IsFirewalled == 0)
                            {                    
                                debug.DebugLvl("AuthUtils::checkAndSetupTppm", 2, "No firewall route defined to proxy [{0}] from this web server.. direct connection will be attempted to domain: [{1}]", proxy, domainHost);
                            } 
                        }
                    }

                    if (uRunningTPPMPort > 0)
                    {
                        success = true;
                        if (bUseSSL)
                        {
                            retDomainHost = string.Format("{0}:{1}", domainHost, uRunningTPPMPort);
                        }
                        else
                        { 
                            retDomainHost = string.Format("{0}:{1}", "127.0.0.1", uRunningTPPMPort);
                        }
                        debug.DebugLvl("AuthUtils::checkAndSetupTppm", 2, "TPPM path [{0}] used for active directory lookup for domain [{1}]", retDomainHost, domainHost);
                    }
                }
                else
                {
                    debug.DebugLvl("AuthUtils::checkAndSetupTppm", 4, "No proxy client info available for domain [{0}]", domainHost);
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown. The caller then gets whatever host value
                // was set before the failure.
                debug.logException("AuthUtils::checkAndSetupTppm", e);
            }
            finally
            {
                // An empty result falls back to the domain host passed in.
                if (string.IsNullOrWhiteSpace(retDomainHost))
                    retDomainHost = domainHost;
            }
            return retDomainHost;
        }

        public static bool isDomainHasFirewallProxy(string domainHost, out string proxy)
        {
            proxy = string.Empty;
            using (ReadWriterLockMgr lockr = new ReadWriterLockMgr(lockObjFirewallDomainProxyMapping))
            {
                lockr.ReadLock();
                // Only an exact, case-sensitive key match counts. On a miss, proxy stays empty and
                // the result is false.
                if (FirewallDomainProxyMapping.ContainsKey(domainHost))
                {
                    proxy = FirewallDomainProxyMapping[domainHost];
                    return true;
                }
            }
            return false;
        }
    }
}
