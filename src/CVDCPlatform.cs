/*
 * Maps a build or package string to a readable platform name such as "Solaris-SPARC",
 * "Linux-x8664" or "Windows-x64". It does this with a case-insensitive substring search over a
 * fixed list of platform tokens. The static constructor fills a token-to-label table once.
 * getPlatformName then tests the tokens in a hand-ordered chain and returns the label of the first
 * match. Several tokens share one label, so different spellings of the same platform give the same
 * name.
 */
using System.Collections.Generic;

namespace DM2WebLib
{
    public class CVDCPlatform
    {
        /// <summary>
        /// These public token values are the search strings. Some of them also serve as display
        /// labels in the table, such as NotApplicable, LinuxX86 and LINUXPPC.
        /// </summary>
        public static readonly string NotApplicable = "Not Applicable";
        public static readonly string Unknown = "Unknown";
        public static readonly string AIX = "aix";
        public static readonly string AIX_PPC = "aix-ppc";
        public static readonly string MACINTOSH = "MAC";
        public static readonly string LINUX = "LINUX";
        public static readonly string UNIX = "UNIX";
        public static readonly string WIN = "WIN";
        public static readonly string WIN32 = "WIN32";
        public static readonly string WinX64 = "WinX64";
        public static readonly string LinuxX86 = "Linux-x86";
        public static readonly string LINUX_32 = "linux_32";
        public static readonly string LINUX_64 = "linux_64";
        public static readonly string LINUXPPC64 = "LINUX-ppc64";
        public static readonly string LINUXPPC = "LINUX-PPC";
        public static readonly string SOLARIS_X86_X64 = "sol-x8664";
        public static readonly string SOLARIS = "sol_";
        public static readonly string SOLARIS_SPARC = "sol-sparc_";
        public static readonly string OSF = "osf_";
        public static readonly string DARWIN = "dwn";
        public static readonly string DARWIN32 = "dwn-x86";
        public static readonly string DARWINX86 = "DARWIN-x86";
        public static readonly string FREEBSD = "FREEBSD";
        public static readonly string FBSD = "FBSD";
        public static readonly string FBSDX86 = "fbsd-x86";
        public static readonly string FREEBSDX86 = "FREEBSD-x86";
        public static readonly string HPUX = "hp_";
        public static readonly string HPUXIA64 = "hp-ia64";
        public static readonly string IRIX = "irix";
        public static readonly string IRM = "IRM";
        /// <summary>
        /// Keys are compared case-sensitively, but lookups always use the constants themselves, so
        /// they match exactly.
        /// </summary>
        private static Dictionary<string, string> types;
	
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a new constant whose value equals an
        /// existing token would make this static constructor fail. That failure would break every
        /// use of the class.
        /// </summary>
        static CVDCPlatform(){ 
            types = new Dictionary<string, string>();
            types.Add(Unknown,"Unknown");
            types.Add(NotApplicable,NotApplicable);
            types.Add(AIX,"AIX");
            types.Add(AIX_PPC, "AIX-PPC");
            types.Add(LINUX,"Linux");
            types.Add(LinuxX86, LinuxX86);
            // "linux_32" and "Linux-x86" both resolve to the label "Linux-x86".
            types.Add(LINUX_32, LinuxX86);
            types.Add(LINUX_64, "Linux-x8664");
            // The label here is the LINUXPPC constant, so inputs containing either "LINUX-ppc64"
            // or "LINUX-PPC" come back as "LINUX-PPC".
            types.Add(LINUXPPC64, LINUXPPC);
            types.Add(UNIX, "Unix");
            types.Add(WIN, "Windows");
            types.Add(WIN32, "Windows-x86");
            types.Add(WinX64, "Windows-x64");
            types.Add(DARWIN, "Darwin");
            types.Add(DARWIN32, "Darwin-x86");
            types.Add(DARWINX86, "Darwin-x86");
            types.Add(FREEBSD, "FreeBSD");
            // "FBSD" and "FREEBSD" share the "FreeBSD" label, and the two x86 spellings below
            // share "FreeBSD-x86".
            types.Add(FBSD, "FreeBSD");
            types.Add(FBSDX86, "FreeBSD-x86");
            types.Add(FREEBSDX86, "FreeBSD-x86");
            types.Add(HPUX, "HP-UX");
            types.Add(HPUXIA64, "HP-UX IA64");
            types.Add(IRIX, "IRIX");
            types.Add(IRM, "IRM");
            types.Add(SOLARIS, "Solaris");
            types.Add(SOLARIS_SPARC, "Solaris-SPARC");
            types.Add(OSF, "OSF");
            types.Add(SOLARIS_X86_X64, "Solaris-x8664");
            types.Add(MACINTOSH,"MAC");
        }

        /// <summary>
        /// Comparisons use the current culture and ignore case, so "HP-IA64_pkg" yields "HP-UX
        /// IA64". The same applies to "Linux_64.tar", which yields "Linux-x8664".
        /// </summary>
        public static string getPlatformName(string inputString)
        {
            // This value is returned for null or empty input and whenever no token matches.
            string name = NotApplicable;
            if (!string.IsNullOrEmpty(inputString))
            {
                // Order matters: longer or more specific tokens are tested before the shorter
                // tokens they contain. For example "sol-sparc_" must come before "sol_", "hp-ia64"
                // before "hp_", "WinX64" and "WIN32" before "WIN", and "aix-ppc" before "aix".
                // "MAC" is checked first, so any input containing "mac" in any case maps to MAC.
                // "Darwin" is tested before "WIN", which it contains.
                if (inputString.IndexOf(MACINTOSH, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[MACINTOSH];
                else if (inputString.IndexOf(SOLARIS_X86_X64, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[SOLARIS_X86_X64];
                else if (inputString.IndexOf(OSF, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[OSF];
                else if (inputString.IndexOf(SOLARIS_SPARC, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[SOLARIS_SPARC];
                else if (inputString.IndexOf(SOLARIS, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[SOLARIS];
                else if (inputString.IndexOf(IRM, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[IRM];
                else if (inputString.IndexOf(IRIX, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[IRIX];
                else if (inputString.IndexOf(HPUXIA64, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[HPUXIA64];
                else if (inputString.IndexOf(HPUX, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[HPUX];
                else if (inputString.IndexOf(FREEBSDX86, System.StringComparison.CurrentCultureIgnoreCase) > -1 || inputString.IndexOf(FBSDX86, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[FREEBSDX86];
                else if (inputString.IndexOf(FBSD, System.StringComparison.CurrentCultureIgnoreCase) > -1 || inputString.IndexOf(FREEBSD, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[FBSD];
                else if (inputString.IndexOf(DARWINX86, System.StringComparison.CurrentCultureIgnoreCase) > -1 || inputString.IndexOf(DARWIN32, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[DARWINX86];
                else if (inputString.IndexOf(DARWIN, System.StringComparison.CurrentCultureIgnoreCase) > -1 || inputString.IndexOf(types[DARWIN], System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[DARWIN];
                else if (inputString.IndexOf(LINUXPPC64, System.StringComparison.CurrentCultureIgnoreCase) > -1 || inputString.IndexOf(LINUXPPC, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[LINUXPPC64];
                else if (inputString.IndexOf(LinuxX86, System.StringComparison.CurrentCultureIgnoreCase) > -1 || inputString.IndexOf(LINUX_32, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[LinuxX86];
                else if (inputString.IndexOf(LINUX_64, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[LINUX_64];
                else if (inputString.IndexOf(LINUX, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[LINUX];
                else if (inputString.IndexOf(UNIX, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[UNIX];
                else if (inputString.IndexOf(WinX64, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[WinX64];
                else if (inputString.IndexOf(WIN32, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[WIN32];
                else if (inputString.IndexOf(WIN, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[WIN];
                else if(inputString.IndexOf(AIX_PPC, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[AIX_PPC];
                else if (inputString.IndexOf(AIX, System.StringComparison.CurrentCultureIgnoreCase) > -1)
                    name = types[AIX];
            }
            // A matched Darwin string can also be the label text "Darwin" itself, because that
            // branch searches for both "dwn" and the word "Darwin".
            return name;
        }
    }
}
