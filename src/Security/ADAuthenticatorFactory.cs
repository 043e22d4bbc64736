/*
 * Picks the directory authenticator for the current operating system: on Windows it builds
 * ADAuthenticatorWin, and on every other platform it builds AdAuthenticatorLinux. The result is
 * typed as the shared ADAuthenticator base, so callers never branch on the platform.
 */
using System.Runtime.InteropServices;

namespace DM2WebLib.Security
{
    public static class ADAuthenticatorFactory
    {
        public static ADAuthenticator GetADAuthenticatorobject()
        {
            ADAuthenticator adAuthenticator = null;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                adAuthenticator = new ADAuthenticatorWin();
            }
            else
            {
                adAuthenticator = new AdAuthenticatorLinux();
            }
            return adAuthenticator;
        }

        /// <summary>
        /// Same platform choice as the parameterless overload, but the server name goes to the
        /// constructor. Authenticator uses this overload outside lite mode and also to build a
        /// separate authenticator in AuthenticateUserAgainstAD.
        /// </summary>
        public static ADAuthenticator GetADAuthenticatorobject(string serverName)
        {
            ADAuthenticator adAuthenticator = null;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                adAuthenticator = new ADAuthenticatorWin(serverName);
            }
            else
            {
                adAuthenticator = new AdAuthenticatorLinux(serverName);
            }
            return adAuthenticator;
        }
    }
}
