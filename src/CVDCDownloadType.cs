/*
 * Maps a file name or download string to a display category such as "Media Kit", "Archive" or
 * "Native Installer" by searching it for fixed substrings. The static constructor fills a lookup
 * table once from the private tokens, and getDownloadTypeName tests those tokens in a fixed order
 * and returns the label of the first one found.
 */
using System.Collections.Generic;

namespace DM2WebLib
{
    public class CVDCDownloadType
    {        
        private static readonly string Custom = "custom_";
        private static readonly string DVD = "DVD";
        private static readonly string TAR = ".tar";
        private static readonly string Exe = ".exe";
        private static readonly string ISO = ".iso";
        private static readonly string UnixNativeInstallable = ".deb";
        private static readonly string WindowsNativeInstallable = ".msi";
        private static readonly string ZIP = ".zip";
        private static readonly string DOC = ".docx";
        private static readonly string DMG = ".dmg";
        /// <summary>
        /// Token-to-label table. Dictionary.Add throws on a duplicate key, so each token added here
        /// must be distinct.
        /// </summary>
        private static Dictionary<string,string> types;
	
        static CVDCDownloadType()
        { 
            types = new Dictionary<string, string>();
            types.Add(Custom,"Media Kit");
            types.Add(DVD, "Media Kit");
            types.Add(DMG, "Media Kit");
            types.Add(TAR,"Archive");
            types.Add(ZIP, "Archive");            
            types.Add(Exe,"Exe");
            types.Add(ISO,"ISO");
            types.Add(UnixNativeInstallable,"Native Installer");
            types.Add(WindowsNativeInstallable,"Native Installer");
            types.Add(DOC,"Document");
        }

        /// <summary>
        /// Returns an empty string when the input is null, empty or contains none of the tokens.
        /// </summary>
        public static string getDownloadTypeName(string inputString)
        {
            string name = string.Empty;
            if (!string.IsNullOrEmpty(inputString))
            {
                // Matching is case sensitive and the first hit wins, so ".deb" and ".msi" beat
                // every other token. For example, "custom_pkg.msi" gives "Native Installer", not
                // "Media Kit". A ".zip" match reuses the ".tar" entry's "Archive" label.
                if (inputString.IndexOf(UnixNativeInstallable) > -1)
                    name = types[UnixNativeInstallable];
                else if (inputString.IndexOf(WindowsNativeInstallable) > -1)
                    name = types[WindowsNativeInstallable];
                else if (inputString.IndexOf(Custom) > -1)
                    name = types[Custom];
                else if (inputString.IndexOf(DVD) > -1)
                    name = types[DVD];
                else if (inputString.IndexOf(TAR) > -1 || inputString.IndexOf(ZIP) > -1)
                    name = types[TAR];
                else if (inputString.IndexOf(Exe) > -1)
                    name = types[Exe];
                else if (inputString.IndexOf(ISO) > -1)
                    name = types[ISO];
                else if (inputString.IndexOf(DOC) > -1)
                    name = types[DOC];
                else if (inputString.IndexOf(DMG) > -1)
                    name = types[DMG];
            }
            return name;
        }
    }
}
