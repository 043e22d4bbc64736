/*
 * Static helper class for code that handles backed-up, archived, mail and document data. The
 * static constructor runs first and builds the lowercase system-user list, then one integer-keyed
 * dictionary per AppTypes list, then the well-known SID dictionary. The is* predicates, the
 * GetAppTypeDescription chain and the *List getters read those shared dictionaries, and never
 * change them. The remaining members work on their own inputs: size, Unix-time and GUID
 * conversions, XML and FQL escaping, file-name cleanup, tag splitting, backup and job labels, and
 * process-name checks.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using MongoDB.Driver;
using MongoDB.Bson;
using System.Collections.Generic;
using DM2WebLib.Commserve;
using DM2WebLib.Webconfig;
using DM2WebLib.Utils;

namespace DM2WebLib
{
	/// <summary>
	/// Stateless apart from the static dictionaries and the system-user list, so every member is
	/// called on the type and all callers share one set of maps.
	/// </summary>
	public class Utilities
	{
       
		/// <summary>
		/// Each map below is keyed by app type value, with the display string as the value. The
		/// predicates only test whether a key is present and never read the string.
		/// </summary>
		static private Dictionary<int, string> fileAppTypesMap = null;
		static private Dictionary<int, string> archivedFiles = null;
		static private Dictionary<int, string> backedupFiles = null;
		static private Dictionary<int, string> sharepointArchivedDocs = null;
		static private Dictionary<int, string> sharepointBackedupDocs = null;
		static private Dictionary<int, string> lotusNotesArchivedMails = null;
        static private Dictionary<int, string> emailAppTypesMap = null;
        static private Dictionary<int, string> emailComplianceArchiverAppTypesMap = null;
		static private Dictionary<int, string> exchangeArchivedMails = null;
        static private Dictionary<int, string> exchangeBackedupMails = null;
        static private Dictionary<int, string> onlineCIAppTypes = null;
        /// <summary>
        /// Keyed by SID string rather than by int, unlike the app type maps;
        /// InitializeWellKnownSids fills it.
        /// </summary>
        static private Dictionary<string, string> wellKnownSidsList1 = null;
        static private Dictionary<int, string> onlineExchangeCIAppTypes = null;
        static private Dictionary<int, string> nasAppTypeMap = null;
        static private Dictionary<int, string> wbaAppTypeMap = null;
        static private Dictionary<int, string> DocumentumAppTypeMap = null;
        /// <summary>
        /// Indexes into the parts of a "user/tag" pair after splitting on '/': the user id comes
        /// first at 0, then the tag id at 1.
        /// </summary>
        private const int TAG_ID = 1;
        private const int USER_ID = 0;

        /// <summary>
        /// from exchange shouldn't be considered as known sid actually. But as of now our reporting APIs
        /// consider this as a well known sid. We should not be returning failure for such SIDs, but we should not
        /// even attempt to resolve these sids as well.
        /// </summary>
        static List<string> systemUserNames = null;


		/// <summary>
		/// Runs once, before the first use of any member. If any step throws, for example a
		/// duplicate key in one of the lists, every later use of Utilities throws
		/// TypeInitializationException.
		/// </summary>
		static Utilities ()
		{
            // Stored lowercased so IsSystemUser can compare a lowercased name with a plain
            // Contains and match any casing.
            systemUserNames = new List<string> {"_+_EventOrganizerPublicUser_".ToLower(),
                                                "OutlookAddinContentStore".ToLower(),
                                                "_+_PublicSharingUser_".ToLower(),
                                                "_+_DummyWebReportsTagUser_".ToLower(),
                                                "_+_SRM_Advisory_#User{1Name".ToLower()};


			// App type maps are built before the SID map. Neither step depends on the other, but
			// both must finish before any predicate is called.
			InitializeAppTypeMaps();
			InitializeWellKnownSids( );
		}

		/// <summary>
		/// Assigns a fresh dictionary to each field and fills it from the matching AppTypes list.
		/// Dictionary.Add throws ArgumentException if a list repeats a value, so each list must
		/// hold unique appTypeValue entries. Calling this again replaces the dictionaries; it does
		/// not update them in place.
		/// </summary>
		public static void InitializeAppTypeMaps()
		{
			//FileSystem
			fileAppTypesMap = new Dictionary<int,string>();
			foreach (AppTypeMapping entity in AppTypes.FILEAPPTYPEMAPPING)
			{
				fileAppTypesMap.Add( entity.appTypeValue, entity.appTypeString );
			}

            //NAS
            nasAppTypeMap = new Dictionary<int, string>();
            foreach (AppTypeMapping entity in AppTypes.NASFILEAPPTYPES)
            {
                nasAppTypeMap.Add(entity.appTypeValue, entity.appTypeString);
            }

			//Archived Files
			archivedFiles = new Dictionary<int,string>();
			foreach (AppTypeMapping entity in AppTypes.ARCHIVEDFILESAPPTYPES)
			{
				archivedFiles.Add( entity.appTypeValue, entity.appTypeString );
			}

			//Backedup Files
			backedupFiles = new Dictionary<int,string>();
			foreach (AppTypeMapping entity in AppTypes.BACKEDUPFILESAPPTYPES)
			{
				backedupFiles.Add( entity.appTypeValue, entity.appTypeString );
			}

			//Sharepoint Archived Docs
			sharepointArchivedDocs = new Dictionary<int,string>();
			foreach (AppTypeMapping entity in AppTypes.SPARCHIVEDDOCSAPPTYPES)
			{
				sharepointArchivedDocs.Add( entity.appTypeValue, entity.appTypeString );
			}

			//Sharepoint Backedup Docs
			sharepointBackedupDocs = new Dictionary<int,string>();
			foreach (AppTypeMapping entity in AppTypes.SPBACKEDUPDOCSAPPTYPES)
			{
				sharepointBackedupDocs.Add( entity.appTypeValue, entity.appTypeString );
			}

			//Lotus Notes Archived Mails
			lotusNotesArchivedMails = new Dictionary<int,string>();
			foreach (AppTypeMapping entity in AppTypes.LNARCHIVEDMAILAPPTYPES)
			{
				lotusNotesArchivedMails.Add( entity.appTypeValue, entity.appTypeString );
			}

            //Email
            emailAppTypesMap = new Dictionary<int, string>();
            foreach (AppTypeMapping entity in AppTypes.EMAILAPPTYPEMAPPING)
            {
                emailAppTypesMap.Add(entity.appTypeValue, entity.appTypeString);
            }

            // Compliance archiver types get their own map so both isArchivedMailType and
            // isArchiveExMailType can check them next to the Exchange archive types.
            emailComplianceArchiverAppTypesMap = new Dictionary<int, string>();
            foreach (AppTypeMapping entity in AppTypes.EMAILCOMPLIANCEARCHIVERAPPTYPEMAPPING)
            {
                emailComplianceArchiverAppTypesMap.Add(entity.appTypeValue, entity.appTypeString);
            }

            //Exchange Archived Entries / Email Archived Entries
            exchangeArchivedMails = new Dictionary<int, string>();
            foreach (AppTypeMapping entity in AppTypes.EXCHANGEMAILARCHIVEDAPPTYPES)
            {
                exchangeArchivedMails.Add(entity.appTypeValue, entity.appTypeString);
            }

            //Exchange Backedup Entries
            exchangeBackedupMails = new Dictionary<int, string>();
            foreach (AppTypeMapping entity in AppTypes.EXCHANGEBACKEDUPAPPTYPES)
            {
                exchangeBackedupMails.Add(entity.appTypeValue, entity.appTypeString);
            }

            // Online Content Indexing data,
            onlineCIAppTypes = new Dictionary<int, string>();
            // Online content-indexing types are also counted by isFileSystemTypeIDA and appended
            // by FileAndOnlineCIAppTypesList, so they behave as file system types in those places.
            foreach (AppTypeMapping entity in AppTypes.ONLINECIDATA) {
                onlineCIAppTypes.Add(entity.appTypeValue, entity.appTypeString);
            }

            // Exchange Online Content Indexing data
            onlineExchangeCIAppTypes = new Dictionary<int, string>();
            foreach (AppTypeMapping entity in AppTypes.ONLINE_EXCHANGE_CI)
            {
                onlineExchangeCIAppTypes.Add(entity.appTypeValue, entity.appTypeString);
            }

            //WBA
            wbaAppTypeMap = new Dictionary<int, string>();
            foreach (AppTypeMapping entity in AppTypes.WBA)
            {
                wbaAppTypeMap.Add(entity.appTypeValue, entity.appTypeString);
            }

            // Documentum
            DocumentumAppTypeMap = new Dictionary<int, string>();
            foreach (AppTypeMapping entity in AppTypes.DOCUMENTUM)
            {
                DocumentumAppTypeMap.Add(entity.appTypeValue, entity.appTypeString);
            }
        }

        /// <summary>
        /// True only when appId is a key of the compliance archiver map; the mapped string is
        /// ignored.
        /// </summary>
        public static bool isComplianceArchiverApptype(int appId)
        {
            String outVal = null;
            if (emailComplianceArchiverAppTypesMap.TryGetValue(appId, out outVal))
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// Counts both plain file system types and online content-indexing types, so a type listed
		/// only in ONLINECIDATA still returns true here.
		/// </summary>
		public static bool isFileSystemTypeIDA(int appId)
		{
			String outVal = null;
			if (fileAppTypesMap.TryGetValue( appId, out outVal ))
			{
				return true;
			}

            // Reached only when the value is not a plain file system type.
            if (onlineCIAppTypes.TryGetValue( appId, out outVal ))
            {
                return true;
            }

			return false;
		}

		public static bool isArchivedFileType( int appId )
		{
			String outVal = null;
			if (archivedFiles.TryGetValue( appId, out outVal ))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Membership in any one of three maps is enough: Exchange archived, compliance archiver,
		/// or Lotus Notes archived. The checks stop at the first hit.
		/// </summary>
		public static bool isArchivedMailType( int appId )
		{
            // The maps are read as the static constructor built them; rebuilding them here would
            // let a lookup on another thread see a map that is replaced and not yet refilled.
			string outVal = null;
            if (exchangeArchivedMails.TryGetValue(appId, out outVal))
			{
				return true;
			}

            if (emailComplianceArchiverAppTypesMap.TryGetValue(appId, out outVal))
            {
                return true;
            }

            if (lotusNotesArchivedMails.TryGetValue(appId, out outVal))
			{
				return true;
			}

            return false;
		}

        /// <summary>
        /// Same as isArchivedMailType without the Lotus Notes map, so a Lotus Notes archive type
        /// returns false here.
        /// </summary>
        public static bool isArchiveExMailType(int appId)
        {
            string outVal = null;
            if (exchangeArchivedMails.TryGetValue(appId, out outVal))
            {
                return true;
            }

            if (emailComplianceArchiverAppTypesMap.TryGetValue(appId, out outVal))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike isFileSystemTypeIDA, this checks only the online content-indexing map.
        /// </summary>
        public static bool isOnlineFileSystemTypeIDA(int appId)
        {
            string outVal = null;
            if (onlineCIAppTypes.TryGetValue(appId, out outVal))
            {
                return true;
            }

            return false;
        }

        public static bool isOnlineExchangeTypeIDA(int appId)
        {
            string outVal = null;
            if (onlineExchangeCIAppTypes.TryGetValue(appId, out outVal))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Either SharePoint map counts: archived or backed up documents.
        /// </summary>
        public static bool isSharePointTypeIDA(int appId)
		{
			String outVal = null;
			if (sharepointArchivedDocs.TryGetValue( appId, out outVal ) || sharepointBackedupDocs.TryGetValue( appId, out outVal ))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses the Lotus Notes archived-mail map, the only Lotus Notes map this class builds.
		/// </summary>
		public static bool isLotusNotesTypeIDA(int appId)
		{
			String outVal = null;
			if (lotusNotesArchivedMails.TryGetValue( appId, out outVal ))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// For the cloud apps type the answer depends only on dataType, and the email map is not
		/// read at all. For example (CV_APPTYPE_CLOUD_APPS, 2) gives true, while
		/// (CV_APPTYPE_CLOUD_APPS, 1) gives false even if that app type were in the email map.
		/// </summary>
		public static bool isEmailTypeIDA(int appType, int dataType)
		{
			bool toReturn = false;	

			if(appType==APPTYPECONSTANTS.CV_APPTYPE_CLOUD_APPS)
			{
				toReturn = (dataType == 2);
			}
			else
			{
				String outVal = null;
				if (emailAppTypesMap.TryGetValue( appType, out outVal ))
				{
					toReturn = true;
				}
			}
			return toReturn;
		}

		/// <summary>
		/// A single constant comparison; there is no cloud map.
		/// </summary>
		public static bool isCloudTypeIDA(int appType)
        {
            return APPTYPECONSTANTS.CV_APPTYPE_CLOUD_APPS == appType;
		}

        /// <summary>
        /// One-argument overload: a plain email-map lookup with no cloud apps special case, so the
        /// cloud apps type is true here only if it is also in EMAILAPPTYPEMAPPING.
        /// </summary>
        public static bool isEmailTypeIDA(int appId)
		{
			String outVal = null;
            if (emailAppTypesMap.TryGetValue(appId, out outVal))
			{
				return true;
			}

			return false;
		}
        
        #region Public Getter Methods

        /// <summary>
        /// Each getter copies the keys into a new array, so a caller can change the array without
        /// touching the map. The order is the dictionary's key enumeration order.
        /// </summary>
        public static int[] FileAppTypesList
		{
			get
			{
				int[] appTypes = new int[fileAppTypesMap.Keys.Count];
				fileAppTypesMap.Keys.CopyTo(appTypes, 0);
				return appTypes;
			}
		}

        /// <summary>
        /// Concatenates file system keys and online content-indexing keys. A value present in both
        /// maps appears twice in the result.
        /// </summary>
        public static int[] FileAndOnlineCIAppTypesList
        {
            get
            {
                int[] appTypes = new int[fileAppTypesMap.Keys.Count + onlineCIAppTypes.Keys.Count];
                fileAppTypesMap.Keys.CopyTo(appTypes, 0);
                onlineCIAppTypes.Keys.CopyTo(appTypes, fileAppTypesMap.Keys.Count);
                return appTypes;
            }
        }

        public static int[] ArchivedFilesAppTypeList
		{
			get
			{
				int[] appTypes = new int[archivedFiles.Keys.Count];
				archivedFiles.Keys.CopyTo(appTypes, 0);
				return appTypes;
			}
		}

		public static int[] BackedupFilesAppTypeList
		{
			get
			{
				int[] appTypes = new int[backedupFiles.Keys.Count];
				backedupFiles.Keys.CopyTo(appTypes, 0);
				return appTypes;
			}
		}

		public static int[] SPArchivedDocsAppTypeList
		{
			get
			{
				int[] appTypes = new int[sharepointArchivedDocs.Keys.Count];
				sharepointArchivedDocs.Keys.CopyTo(appTypes, 0);
				return appTypes;
			}
		}

		public static int[] SPBackedupDocsAppTypeList
		{
			get
			{
				int[] appTypes = new int[sharepointBackedupDocs.Keys.Count];
				sharepointBackedupDocs.Keys.CopyTo(appTypes, 0);
				return appTypes;
			}
		}

        public static int[] LNArchivedMailsAppTypeList
		{
			get
			{
				int[] appTypes = new int[lotusNotesArchivedMails.Keys.Count];
				lotusNotesArchivedMails.Keys.CopyTo(appTypes, 0);
				return appTypes;
			}
		}

        public static int[] EmailAppTypesList
		{
			get
			{
                int[] appTypes = new int[emailAppTypesMap.Keys.Count];
                emailAppTypesMap.Keys.CopyTo(appTypes, 0);
				return appTypes;
			}
		}

        /// <summary>
        /// Returns the live dictionary, not a copy, so a caller that adds or removes entries
        /// changes what both isEmailTypeIDA overloads and EmailAppTypesList see.
        /// </summary>
        public static Dictionary<int, string> EmailAppTypesMap
        {
            get
            {
                return emailAppTypesMap;
            }
        }

        public static int[] EmailComplianceArchiverAppTypesList
        {
            get
            {
                int[] appTypes = new int[emailComplianceArchiverAppTypesMap.Keys.Count];
                emailComplianceArchiverAppTypesMap.Keys.CopyTo(appTypes, 0);
                return appTypes;
            }
        }

        public static int[] ExArchivedMailsAppTypesList
        {
            get
            {
                int[] appTypes = new int[exchangeArchivedMails.Keys.Count];
                exchangeArchivedMails.Keys.CopyTo(appTypes, 0);
                return appTypes;
            }
        }

        public static int[] ExBackedupMailsAppTypesList
        {
            get
            {
                int[] appTypes = new int[exchangeBackedupMails.Keys.Count];
                exchangeBackedupMails.Keys.CopyTo(appTypes, 0);
                return appTypes;
            }
        }

        public static int[] OnlineAppTypesList {
            get {
                int[] appTypes = new int[onlineCIAppTypes.Keys.Count];
                onlineCIAppTypes.Keys.CopyTo(appTypes, 0);
                return appTypes;
            }
        }

        public static int[] ExchOnlineAppTypesList {
            get {
                int[] appTypes = new int[onlineExchangeCIAppTypes.Keys.Count];
                onlineExchangeCIAppTypes.Keys.CopyTo(appTypes, 0);
                return appTypes;
            }
        }
        #endregion

		#region GeneralUtilityMethods

        /// <summary>
        /// Through isFileSystemTypeIDA, online content-indexing types count too. The literal 1341
        /// is accepted as well, without any map lookup.
        /// </summary>
        public static bool IsFileSystemRecall(int appTypeId)
        {
            return isFileSystemTypeIDA(appTypeId) || isCloudTypeIDA(appTypeId) || isSharePointTypeIDA(appTypeId) || appTypeId == 1341;
        }

        /// <summary>
        /// Picks the largest binary unit (powers of 1024) the value reaches and prints it with two
        /// decimals in the current culture's "N2" format. For example 1536 gives "1.50 KB" and
        /// 3221225472 gives "3.00 GB".
        /// </summary>
        public static string getSizeString(double size)
        {
            string sizestr = "";
            double dblOutput = size;

            // The PB and TB thresholds use 1024.0 so the product is computed as a double. The GB
            // and smaller products fit in an int.
            if (dblOutput >= (1024.0 * 1024 * 1024 * 1024 * 1024))
            {
                dblOutput /= (1024.0 * 1024 * 1024 * 1024 * 1024);
                sizestr = dblOutput.ToString("N2") + " PB";
            }
            else if (dblOutput >= (1024.0 * 1024 * 1024 * 1024))
            {
                dblOutput /= (1024.0 * 1024 * 1024 * 1024);
                sizestr = dblOutput.ToString("N2") + " TB";
            }
            else if (dblOutput >= (1024 * 1024 * 1024))
            {
                dblOutput /= (1024 * 1024 * 1024);
                sizestr = dblOutput.ToString("N2") + " GB";
            }
            else if (dblOutput >= (1024 * 1024))
            {
                dblOutput /= (1024 * 1024);
                sizestr = dblOutput.ToString("N2") + " MB";
            }
            else if (dblOutput >= (1024))
            {
                dblOutput /= 1024;
                sizestr = dblOutput.ToString("N2") + " KB";
            }
            else if ((int)dblOutput == 0)
            {
                // Values below 1 that truncate to zero, for example 0.7, print as the bare "0"
                // with no unit. Something like 512.9 falls to the next branch and prints "512
                // Bytes".
                sizestr = "0";
            }
            else
            {
                sizestr = (int)dblOutput + " Bytes";
            }

            return sizestr;
        }

        /// <summary>
        /// ToUniversalTime converts the input before the epoch is subtracted; an Unspecified kind
        /// is treated as local time. The cast to int drops fractional seconds, so 1970-01-01
        /// 00:00:01.9 UTC gives 1.
        /// </summary>
        public static int DateTimeToUnixTime(DateTime argTime)
        {
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return (int)(argTime.ToUniversalTime() - time).TotalSeconds;
        }

        /// <summary>
        /// Returns a UTC DateTime. For example 86400 seconds becomes 864000000000 ticks, which is
        /// 1970-01-02 00:00:00 UTC.
        /// </summary>
        public static DateTime UnixTimeToDateTime(UInt64 unixTime)
        {
            DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // There are 10,000,000 ticks per second. The multiplication is done in UInt64 before
            // the cast to Int64.
            Int64 retval = (Int64)(unixTime * 10000000);
            TimeSpan toAdd = new TimeSpan(retval);
            DateTime dt1 = time.Add(toAdd);
            return new DateTime(dt1.Ticks, DateTimeKind.Utc);
        }

        public static string ConvertToValidXML(string inString)
        {
            // Check for the special characters in XML
            CharacterDictionary cDict = new CharacterDictionary(inString);
            return cDict.EncodedString;
        }

		/// <summary>
		/// Reads the "Base" value from the product's subkey under HKEY_LOCAL_MACHINE. A missing
		/// subkey throws ApplicationException.
		/// </summary>
		public static string GetModuleWorkingDirectory() 
		{
			RegistryKey ol = Registry.LocalMachine.OpenSubKey( "Software\\PelveVel Systems\\DM2" );
			if (null == ol) 
			{
				throw new ApplicationException( "Application not installed properly" );
			}

			// The as-cast yields null if the value is absent or not stored as a string, so callers
			// can receive null without an exception.
			string dir = ol.GetValue( "Base" ) as String;

			// Do not close this key
			return dir;
		}
		#endregion

		#region StringOperationMehtods
        /// <summary>
        /// Function to encode special characters
        /// </summary>
        /// <param name="inString"></param>
        /// <returns></returns>
        public static string EncodeSpecialCharacter(string inString)
        {
            return CharacterDictionary.EncodeSpecialUnicodeCharacters(inString);
        }

        public static string EncodeSpecialCharacter(char inChar)
        {
            return CharacterDictionary.GetXMLEncoding(inChar);
        }

        public static string EncodeSpecialCharacter(string inString, char replaceChar)
        {
            return CharacterDictionary.ReplaceSpecialUnicodeCharacters(inString, replaceChar);
        }

        
        /// <summary>
        /// Function to extract phrases
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string[] ExtractPhrasesAsStrings(String str) {
            // Splits str into pieces outside and inside double quotes. Quoted pieces keep their
            // quotes, and surrounding spaces are kept. For example `ab "cd ef" gh` gives "ab ",
            // "\"cd ef\"", " gh". An unterminated phrase loses its opening quote: `ab "cd` gives
            // "ab ", "cd". Input with no quotes gives a single element equal to str. A null
            // argument throws NullReferenceException at the first IndexOf.
            bool inPhrase = false;
            int index = -1;
            int offset = -1;
            ArrayList words = new ArrayList();
            // offset is the position after which to look for the next quote. Once str is cut so
            // that it begins at an opening quote, offset 0 makes the search start at index 1,
            // which finds the closing quote.
            while ((index = str.IndexOf('\"', offset + 1)) != -1) {
                if (inPhrase) {
                    words.Add(str.Substring(0, index + 1));
                    if (index != str.Length - 1) {
                        str = str.Substring(index + 1);
                        offset = -1;
                        index = -1;
                    }
                    else {
                        str = null;
                        break;
                    }
                    inPhrase = false;
                }
                else {
                    // When the quote is the first character there is no text before it to emit, so
                    // only the phrase state flips.
                    if (index != 0) {
                        words.Add(str.Substring(0, index));
                        str = str.Substring(index);
                    }
                    inPhrase = true;
                    offset = 0;
                    index = -1;
                }
            }
            // After the loop, str holds the text after the last closing quote, or an unterminated
            // phrase starting with its quote. It is null when a phrase ended exactly at the end of
            // the string.
            if ((str != null) && (str.Length > 0)) {
                if (!inPhrase) {
                    words.Add(str);
                }
                else {
                    // A lone trailing quote with nothing after it adds nothing.
                    if (!str.Equals("\""))
                        words.Add(str.Substring(1));
                }
            }
            String[] returnStrings = null;
            // words is empty only when str was empty or a single quote character. Both cases
            // return one empty string, so callers always get at least one element.
            if (words.Count == 0) {
                returnStrings = new String[1];
                if (str.Equals("\""))
                    returnStrings[0] = "";
                else
                    returnStrings[0] = str;
            }
            else {
                returnStrings = new String[words.Count];
                for (int i = 0; i < words.Count; i++) {
                    returnStrings[i] = words[i] as String;
                }
            }
            return (returnStrings);
        }

        /// <summary>
        /// Returns "" for null or empty input. Otherwise it escapes backslashes and double quotes
        /// for a quoted FQL literal and then trims the result.
        /// </summary>
        public static String ParseStringForFQLWhiteSpaces(String inString)
        {
            string parsedString = "";
            if (inString == null || inString.Length == 0) {
                return(parsedString);
            }
            // Backslashes must be doubled before quotes are escaped; the other order would double
            // the backslash added in front of each quote. Example: a"b\c becomes a\"b\\c.
            parsedString = inString.Replace("\\", "\\\\");
            parsedString = parsedString.Replace("\"", "\\\"");

            return(parsedString.Trim());
        }

        /// <summary>
        /// Builds an FQL "contains" term. Several phrase pieces become a list of quoted terms
        /// joined by " , ". A single quoted argument is kept as an exact phrase. Any other argument
        /// has its edge characters stripped and is wrapped as "*text*".
        /// </summary>
        public static string ParseStringForFQLWildCardContains(string arg)
        {
            if(arg == null)
            {
                return "";
            }
            // For `ab "cd ef"` this gives "ab " and "\"cd ef\"", and the loop produces `"ab " ,
            // "cd ef"`. Pieces are not trimmed and get no wildcards.
            string[] inputStrings = ExtractPhrasesAsStrings(arg);
            if (inputStrings.Length > 1)
            {
                bool first = true;
                StringBuilder returnStrings = new StringBuilder("");
                foreach (string inputString in inputStrings)
                {
                    if (first)
                    {
                        if (inputString.StartsWith("\"") && inputString.EndsWith("\""))
                            returnStrings.Append(inputString);
                        else
                            returnStrings.Append("\"" + inputString + "\"");
                        first = false;
                    }
                    else
                    {
                        if (inputString.StartsWith("\"") && inputString.EndsWith("\""))
                            returnStrings.Append(" , " + inputString);
                        else
                            returnStrings.Append(" , \"" + inputString + "\"");
                    }
                }

                return returnStrings.ToString();
            }

            // A fully quoted argument is trimmed inside its quotes, and an empty "" pair yields an
            // empty string, not a term.
            if (arg.StartsWith("\"") && arg.EndsWith("\""))
            {
                if (arg.Length == 2)
                {
                    return "";
                }
                else
                    return "\"" + arg.Substring(1, arg.Length - 2).Trim() + "\"";
            }

            int start;
            int end;
            // Moves start and end inward past every character for which
            // CharacterDictionary.GetXMLEncoding returns non-null, so only the span between the
            // first and last such-free characters gets wildcards.
            for (start = 0, end = arg.Length - 1; start <= end; start++)
            {
		        if (CharacterDictionary.GetXMLEncoding(arg.ToCharArray()[start]) == null) {
			        break;
		        }
	        }

	        for (; start <= end; end--)
            {
		        if (CharacterDictionary.GetXMLEncoding(arg.ToCharArray()[end]) == null) {
			        break;
		        }		
            }

	        // If one character or none remains between start and end, the argument is returned
	        // quoted and trimmed without asterisks. For example an empty argument gives "\"\"".
	        if (start >= end) {
		        return "\"" + arg.Trim( ) + "\"";
	        }
	        return "\"*" + arg.Substring( start, ( end - start ) + 1 ).Trim() + "*\"";
        }

        /// <summary>
        /// Drops trailing characters that have an XML encoding and appends a trailing asterisk. For
        /// example "abc" gives "\"abc*\"". If every character has an encoding, or arg is empty, the
        /// argument is returned quoted without a wildcard.
        /// </summary>
        public static string ParseStringForFQLWildCardStartWith(string arg)
        {
            if (arg == null)
            {
                return "";
            }
            int end;
            // Scans from the end backward and stops at the first character with no encoding,
            // leaving end at -1 when there is none.
            for (end = arg.Length - 1; 0 <= end; end--)
            {
                if (CharacterDictionary.GetXMLEncoding(arg[end]) == null)
                {
                    break;
                }
            }

            if (0 > end)
            {
                return "\"" + arg.Trim() + "\"";
            }
            return "\"" + arg.Substring(0, end + 1).Trim() + "*\"";
        }

        /// <summary>
        /// Mirror of the start-with form: skips leading characters with an XML encoding and
        /// prefixes an asterisk, so "abc" gives "\"*abc\"". If start reaches the length, no
        /// wildcard is added.
        /// </summary>
        public static string ParseStringForFQLWildCardEndWith(string arg)
        {
            if (arg == null)
            {
                return "";
            }
            int start;
            for (start = 0; start <= arg.Length - 1; start++)
            {
                if (CharacterDictionary.GetXMLEncoding(arg[start]) == null)
                {
                    break;
                }
            }
            if (arg.Length == start)
            {
                return "\"" + arg.Trim() + "\"";
            }
            return "\"*" + arg.Substring(start, arg.Length - start).Trim() + "\"";
        }
        #endregion

        #region security Utilities
        /// <summary>
        /// Add throws on a repeated SID in WELLKNOWNSIDLIST1. Because this runs from the static
        /// constructor, that would make the whole class unusable.
        /// </summary>
        public static void InitializeWellKnownSids() {
            wellKnownSidsList1 = new Dictionary<string, string>();
            foreach (SecurityConstants.SIDMap entity in SecurityConstants.WELLKNOWNSIDLIST1) {
                wellKnownSidsList1.Add(entity._wellKnownObjectSID, entity._wellKnownObjectName);
            }
        }

        /// <summary>
        /// A fresh array of the SID keys in dictionary enumeration order; the names are not
        /// returned.
        /// </summary>
        public static string[] GetWellKnowSidList1() {
            string[] appTypes = new string[wellKnownSidsList1.Keys.Count];
            wellKnownSidsList1.Keys.CopyTo(appTypes, 0);
            return appTypes;
        }
        /// <summary>
        /// An exact, case-sensitive key lookup in the SID dictionary. optionalParamList is not
        /// read. A null sid makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public static bool isAWellKnownSID1(String sid, params Object[] optionalParamList) {
            String outVal = null;
            if (wellKnownSidsList1.TryGetValue(sid, out outVal)) {
                return true;
            }

            return false;
        }
        #endregion

        #region File Name Parsing Methods

        /// <summary>
        /// Replaces each character Windows rejects in file names with a space, so "a/b:c" becomes
        /// "a b c". Null and empty strings are returned as they are.
        /// </summary>
        public static string FormatFileNameString(string FileName)
        {
            if (FileName == null) return FileName;
            if (FileName.Length <= 0) return FileName;
            //Replace all \, /, :, *, ?, ", <, >, |
            FileName = FileName.Replace("\\", " ");
            FileName = FileName.Replace("/", " ");
            FileName = FileName.Replace(":", " ");
            FileName = FileName.Replace("*", " ");
            FileName = FileName.Replace("<", " ");
            FileName = FileName.Replace(">", " ");
            FileName = FileName.Replace("\"", " ");
            FileName = FileName.Replace("?", " ");
            FileName = FileName.Replace("|", " ");
            return FileName;
        }

        /// <summary>
        /// Same set of characters as FormatFileNameString plus '+', all replaced with '_'. For
        /// example "a+b?c" becomes "a_b_c".
        /// </summary>
        public static string EscapeFileNameForIIS(string FileName)
        {
            if (FileName == null) return FileName;
            if (FileName.Length <= 0) return FileName;
            //Replace all \, /, :, *, ?, ", <, >, |
            FileName = FileName.Replace("\\", "_");
            FileName = FileName.Replace("/", "_");
            FileName = FileName.Replace(":", "_");
            FileName = FileName.Replace("*", "_");
            FileName = FileName.Replace("<", "_");
            FileName = FileName.Replace(">", "_");
            FileName = FileName.Replace("\"", "_");
            FileName = FileName.Replace("?", "_");
            FileName = FileName.Replace("|", "_");
            FileName = FileName.Replace("+", "_");
            return FileName;
        }
        #endregion

        #region XML parsing Methods
        /// <summary>
        /// Replaces markup characters and a few symbols with character references. Null and empty
        /// strings are returned unchanged.
        /// </summary>
        public static string FormatXMLString(string xml)
        {
            if (xml == null) return xml;
            if (xml.Length <= 0) return xml;
            //Replace all <, >, &, £, €, ¥, P, (), (r), (tm), ", '
            xml = xml.Replace("&", "&#38;");
            xml = xml.Replace("©", "&#169;");
            xml = xml.Replace("®", "&#174;");
            xml = xml.Replace("™", "&#153;");
            xml = xml.Replace("<", "&#60;");
            xml = xml.Replace(">", "&#62;");
            xml = xml.Replace("\"", "&quot;");
            xml = xml.Replace("'", "&apos;");
            xml = xml.Replace("£", "&#163;");
            xml = xml.Replace("€", "&#128;");
            xml = xml.Replace("¥", "&#165;");
            return xml;
        }

        /// <summary>
        /// Unlike FormatXMLString, this leaves &amp;, &lt;, &gt; and double quotes unchanged. Only
        /// the symbols and the apostrophe are replaced.
        /// </summary>
        public static string FormatXMLAttributes(string xml)
        {
            if (xml == null) return xml;
            if (xml.Length <= 0) return xml;
            //Replace all <, >, &, £, €, ¥, P, (), (r), (tm), ", '
            xml = xml.Replace("©", "&#169;");
            xml = xml.Replace("®", "&#174;");
            xml = xml.Replace("™", "&#153;");
            xml = xml.Replace("'", "&apos;");
            xml = xml.Replace("£", "&#163;");
            xml = xml.Replace("€", "&#128;");
            xml = xml.Replace("¥", "&#165;");
            return xml;
        }


        // Convert the TAB char SPC NEW_Line CR and LF chars to be compliant with the 
        // XML language standards
        public static string EscapeWhiteSpaces(string str)
        {
            // Control characters 9 to 13 become numeric character references, so a tab turns into
            // "&#9;". Every other code from 0 to 31 becomes a space. Characters from 32 upward are
            // untouched.
            if (str == null) return str;
            if (str.Length <= 0) return str;
            // Each pass replaces one control character across the whole string. The inserted text
            // "&#n;" contains no control characters, so later passes never rewrite earlier output.
            for (int i = 0; i < 32; i++)
            {
                switch (i)
                {
                    case 9: //TAB
                    case 10: //NEW_Line
                    case 13: //CR
                    case 12: //CF
                    case 11: //Vertical TAB
                        {
                            str = str.Replace(((char)i).ToString(), "&#" + i.ToString() + ";");
                        }
                        break;

                    case 0: // NULL'
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                        str = str.Replace(((char)i).ToString(), " ");
                        break;
                }
            }
            return str;
        }
        #endregion

        #region Other Methods
        /// <summary>
        /// Maps the job status codes 1 to 4 to labels; any other code gives "Unknown".
        /// </summary>
        public static string getJobStatus(int status)
        {
            string jobStatus = "";
            switch (status)
            {
                case 1:
                    jobStatus = "Completed";
                    break;
                case 2:
                    jobStatus = "Failed";
                    break;
                case 3:
                    jobStatus = "Completed with errors";
                    break;
                case 4:
                    jobStatus = "Killed";
                    break;
                default:
                    jobStatus = "Unknown";
                    break;
            }

            return jobStatus;
        }

        /// <summary>
        /// The backup level chooses the label. For levels 1, 2 and 4 the app type can change it:
        /// getBackupType(4, 2) gives "Transaction Log", while getBackupType(33, 2) gives
        /// "Incremental". Levels 64 and 128 both give "Synthetic Full", and an unlisted level gives
        /// "Unknown".
        /// </summary>
        public static string getBackupType(int appTypeId, int level)
        {
            string backupType = "";
            switch (level)
            {
                case 1:
                    switch (appTypeId)
                    {
                        case 45:
                        case 56:
                        case 57:
                        case 58:
                        case 73:
                            backupType = "New Index";
                            break;
                        default:
                            backupType = "Full";
                            break;
                    }
                    break;


                case 2:
                    switch (appTypeId)
                    {
                        case 4:
                        case 5:
                        case 16:
                        case 70:
                        case 81:
                            backupType = "Transaction Log";
                            break;
                        default:
                            backupType = "Incremental";
                            break;
                    }

                    break;


                case 512:
                    backupType = "ASR";
                    break;



                case 4:
                    switch (appTypeId)
                    {
                        case 37:
                        case 62:
                            backupType = "Delta";
                            break;
                        default:
                            backupType = "Differential";
                            break;
                    }
                    break;


                case 64:
                case 128:
                    backupType = "Synthetic Full";
                    break;


                case 256:
                    backupType = "Trans. Log No Trunc.";
                    break;


                case 1024:
                    backupType = "Offline Full";
                    break;

                case 32768:
                    backupType = "Online Full";
                    break;

                case 2048:
                    backupType = "Snapshot";
                    break;


                case 4096:
                    backupType = "Create Replica";
                    break;


                case 8192:
                    backupType = "Update Replica";
                    break;


                default:
                    backupType = "Unknown";
                    break;
            }

            return backupType;
        }

        /// <summary>
        /// Replaces every '-' with 'X'. A null argument throws NullReferenceException.
        /// </summary>
        public static string reformatSID(String origSID)
        {
            return origSID.Replace('-', 'X');
        }

        /// <summary>
        /// Puts a space after each parenthesis and after any text before one, so "f(a)" becomes "f
        /// ( a ) ". Adjacent parentheses gain an extra space each, because the empty text between
        /// them is still followed by " ".
        /// </summary>
        public static string identifyParentheses(String instring)
        {
            char[] brackets = new char[] { '(', ')' };
            StringBuilder outstring = new StringBuilder("");
            int strindex = 0;
            int idx = 0;
            while (true)
            {
                // strindex always points just past the last parenthesis handled. When none remain,
                // the rest of the string is appended unchanged.
                idx = instring.IndexOfAny(brackets, strindex);
                if (idx == -1)
                {
                    outstring.Append(instring.Substring(strindex));
                    break;
                }
                else
                {
                    outstring.Append(instring.Substring(strindex, (idx - strindex)) + " ");
                    outstring.Append(instring.Substring(idx, 1) + " ");
                    strindex = idx + 1;
                }
            }
            return outstring.ToString();
        }

        /// <summary>
        /// The order of checks matters. Online types must be tested before isFileSystemTypeIDA,
        /// which also accepts them and would label them "FileSystem". A value in several maps gets
        /// the first matching label, starting with "ComplianceArchiver".
        /// </summary>
        public static String GetAppTypeDescription(int appid)
        {
            if (isComplianceArchiverApptype(appid))
                return "ComplianceArchiver";
            if (isOnlineFileSystemTypeIDA(appid))
                return "OnlineFileSystem";
            else if (isSharePointTypeIDA(appid))
                return "SharePoint";
            else if (isLotusNotesTypeIDA(appid))
                return "LotusNotes";
            else if (isFileSystemTypeIDA(appid))
                return "FileSystem";
            else if (isEmailTypeIDA(appid))
                return "Email";
            else return "Not Supported";
        }

        /// <summary>
        ///  Tag format for values return from converter <ConverterTags><Tag><UserID>VALUE</UserID><TagID>VALUE</TagID></Tag><Tag>...</Tag></ConverterTags>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ArrayList parseTags(String value)
        {
            // Expects entries separated by ';', each shaped "user/tag". For example "u1/t1;u2/t2"
            // gives two Tag objects with UserID u1, TagID t1 and UserID u2, TagID t2. Null or
            // empty input returns null, not an empty list.
            String[] tags;
            ArrayList lstTags = null;

            if (!String.IsNullOrEmpty(value))
            {
                // RemoveEmptyEntries skips blank entries from doubled or trailing separators, so
                // "u1/t1;;" still yields a single tag.
                tags = value.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                if ((tags != null) && (tags.Length > 0))
                {
                    lstTags = new ArrayList();

                    for (int index = 0; index < tags.Length; index++)
                    {
                        // Each entry needs at least two non-empty parts after splitting on '/'. An
                        // entry like "u1" makes t[TAG_ID] throw IndexOutOfRangeException.
                        String[] t = tags[index].Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        DM2WebLib.Result_XML_Classes.Tag newTag = new DM2WebLib.Result_XML_Classes.Tag();
                        newTag.TagID = t[TAG_ID];
                        newTag.UserID = t[USER_ID];
                        lstTags.Add(newTag);
                    }
                }
            }

            return lstTags;
        }

        /// <summary>
        ///  Tag format for values return from converter <ConverterTags><Tag><UserID>VALUE</UserID><TagID>VALUE</TagID></Tag><Tag>...</Tag></ConverterTags>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static String getTagID(String value)
        {
            // Returns the second '/'-separated part of one "user/tag" pair, for example "t1" from
            // "u1/t1", or String.Empty for null or empty input.
            String retTagID = String.Empty;
            if (!String.IsNullOrEmpty(value))
            {
                retTagID = value.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[TAG_ID];
            }

            return retTagID;
        }

        /// <summary>
        ///  Tag format for values return from converter <ConverterTags><Tag><UserID>VALUE</UserID><TagID>VALUE</TagID></Tag><Tag>...</Tag></ConverterTags>
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static String getUserID(String value)
        {
            // Returns the first '/'-separated part, for example "u1" from "u1/t1".
            String retUserID = String.Empty;
            if (!String.IsNullOrEmpty(value))
            {
                retUserID = value.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[USER_ID];
            }

            return retUserID;
        }

        /// <summary>
        /// Returns value as it is.
        /// </summary>
        public static String parseDynamicTeaser(String value)
        {
            return value;
        }

        /// <summary>
        /// Null gives NONE. Otherwise opType is unboxed as int, so it must hold a boxed Int32; any
        /// other boxed type throws InvalidCastException. Codes with no matching case also give
        /// NONE.
        /// </summary>
        public static CommonMsg.OperationType GetOperationTypeEnum(Object opType)
        {
            CommonMsg.OperationType ot = CommonMsg.OperationType.NONE;
            if (opType != null)
            {
                switch ((int)opType)
                {
                    case CommonMsg.OptType.ADD:
                        ot = CommonMsg.OperationType.ADD;
                        break;
                    case CommonMsg.OptType.CLEAR_ACL:
                        ot = CommonMsg.OperationType.CLEAR_ACL;
                        break;
                    case CommonMsg.OptType.COPY_OBJECT:
                        ot = CommonMsg.OperationType.COPY_OBJECT;
                        break;
                    case CommonMsg.OptType.MOVE_OBJECT:
                        ot = CommonMsg.OperationType.MOVE_OBJECT;
                        break;
                    case CommonMsg.OptType.REMOVE:
                        ot = CommonMsg.OperationType.REMOVE;
                        break;
                    case CommonMsg.OptType.RENAME_OBJECT:
                        ot = CommonMsg.OperationType.RENAME_OBJECT;
                        break;
                    case CommonMsg.OptType.SET_PROPERTIES:
                        ot = CommonMsg.OperationType.SET_PROPERTIES;
                        break;
                    case CommonMsg.OptType.NONE:
                    default:
                        ot = CommonMsg.OperationType.NONE;
                        break;                    
                }
            }

            return ot;
        }

        /// <summary>
        /// A membership test against the NAS map built from NASFILEAPPTYPES.
        /// </summary>
        public static Boolean isNASApptype(int apptype)
        {
            String outVal = null;
            if (nasAppTypeMap.TryGetValue(apptype, out outVal))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Judged only by the current process name. "w3wp" is compared ignoring case, while the
        /// two-argument Compare used for "aspnet_wp" is case-sensitive.
        /// </summary>
        public static Boolean isWebContext()
        {
            bool isWebContext = false;
            string processName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            if ( ( string.Compare(processName ,"w3wp",true) == 0 ) || 
				( string.Compare(processName, "aspnet_wp" ) == 0 ))
            {
                isWebContext = true;
            }
            return isWebContext;
        }


        /// <summary>
        /// True when the process name equals "CvLegalHold", ignoring case.
        /// </summary>
        public static Boolean isCvLegalHoldProcess()
        {
            bool isCvLegalHoldProcess = false;
            string processName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
            if (string.Compare(processName, "CvLegalHold", true) == 0)
            {
                isCvLegalHoldProcess = true;
            }

            return isCvLegalHoldProcess;
        }

        /// <summary>
        /// True when either process check passes: a web worker process or the legal hold process.
        /// </summary>
        public static Boolean isSecurityVerificationRequired()
        {
            bool isSecurityVerificationRequired = false;
            if (Utilities.isWebContext() || Utilities.isCvLegalHoldProcess())
            {
                isSecurityVerificationRequired = true;
            }

            return isSecurityVerificationRequired;
        }

        /// <summary>
        /// Any exception from the Guid constructor, including one for null or a malformed string,
        /// is swallowed and reported as false.
        /// </summary>
        public static Boolean isValidGUID(String guidStr)
        {
            Boolean isValid = false;
            try
            {
                // The constructor is called only for its validation; the parsed value is
                // discarded.
                new Guid(guidStr);
                isValid = true;
            }
            catch
            { }

            return isValid;
        }

        public static Boolean isWBAAppType(Int32 apptype)
        {
            String outVal = null;
            if (wbaAppTypeMap.TryGetValue(apptype, out outVal))
            {
                return true;
            }

            return false;
        }

        public static Boolean isDocumentumTypeIDA(Int32 apptype)
        {
            String outVal = null;
            if (DocumentumAppTypeMap.TryGetValue(apptype, out outVal))
            {
                return true;
            }

            return false;
        }

        #endregion Other Methods

        /// <summary>
        /// Converts the value with no time zone adjustment, since DateTime subtraction ignores
        /// Kind, and truncates to whole seconds. DateTime.MinValue is treated as "no date" and
        /// gives 0.
        /// </summary>
        public static int getUnixTimeFromDateTime(DateTime date)
        {
            int retVal = 0;
            if (date != DateTime.MinValue)
            {
                DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                retVal = (int)(date - sTime).TotalSeconds;
            }
            else
            {
                retVal = 0;
            }
            return retVal;
        }

        /// <summary>
        /// The millisecond counterpart of getUnixTimeFromDateTime, with the same MinValue-to-0 rule
        /// and no time zone adjustment.
        /// </summary>
        public static Int64 GetDateTimeInMilliSeconds(DateTime date)
        {
            Int64 retVal = 0;
            if (date != DateTime.MinValue)
            {
                DateTime sTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                retVal = (Int64)(date - sTime).TotalMilliseconds;
            }
            else
            {
                retVal = 0;
            }
            return retVal;
        }

        
        /// <summary>
        /// A value of 0 counts as older regardless of days. Otherwise the UTC time from
        /// getDateTimeFromUnixSeconds is compared with local now minus days times 24 hours.
        /// </summary>
        public static bool isUnixTimeOlderByGivenDays( int unixSeconds, int days )
        {
            DateTime dtOldest = DateTime.Now.Subtract( new TimeSpan( days * 24 , 0 ,0 ) ) ;
            return ( ( unixSeconds == 0 ) || ( Utilities.getDateTimeFromUnixSeconds( unixSeconds ) < dtOldest ) );
        }

        /// <summary>
        /// Compares dtTime with local now minus the given number of days; equality counts as not
        /// older.
        /// </summary>
        public static bool isDateTimeOlderByGivenDays(DateTime dtTime, int days)
        {
            DateTime dtOldest = DateTime.Now.Subtract(new TimeSpan(days * 24, 0, 0));
            return (dtTime < dtOldest);
        }

        /// <summary>
        /// Returns false for a null or empty table. Otherwise it builds a DataTable.Select filter
        /// comparing colName with value as a quoted string.
        /// </summary>
        public static bool isDataRowEntryExist( DataTable dt, string colName, object value )
        {
            if ( dt == null || dt.Rows.Count == 0 )
                return false;

            // Single quotes are doubled so the value stays one filter literal: O'Brien becomes
            // 'O''Brien'. colName is inserted without escaping.
            string filterValue = Convert.ToString(value).Replace("'", "''");
            DataRow[] rows = dt.Select( string.Format( "{0} = '{1}'", colName, filterValue) );
            if ( rows != null && rows.Length > 0 )
                return true;

            return false;
        }

        /// <summary>
        /// Adds the seconds to the UTC epoch and returns a UTC DateTime. For example 60 gives
        /// 1970-01-01 00:01:00 UTC.
        /// </summary>
        public static DateTime getDateTimeFromUnixSeconds(long unixSeconds)
        {
            DateTime retVal = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            DateTime lDate = retVal.AddSeconds(unixSeconds);

            return lDate;
        }

        /// <summary>
        /// Uses the braced form, the same as passing false.
        /// </summary>
        public static string GetExchangeFormatGuid(string guid)
        {
            return GetExchangeFormatGuid(guid, false);
        }

        /// <summary>
        /// The Guid is parsed only for validation. The output is built from the input text, with
        /// dashes turned into 'X' and braces added unless newExchangeFormat is true. Invalid, null
        /// or empty input is logged and gives string.Empty.
        /// </summary>
        public static String GetExchangeFormatGuid(string guid, bool newExchangeFormat)
        {
            String methodName = "Utilities:GetExchangeFormatGuid";
            string exchangeFormatGuid = string.Empty;
            LogUtil.getLogger().DebugLvl(methodName, 5, "Input Guid : [{0}]", guid ?? "Null/Empty");

            if ((!string.IsNullOrEmpty(guid)))
            {
                try
                {
                    // Throws FormatException for malformed text, which the catch below turns into
                    // an empty result.
                    Guid g = new Guid(guid);
                    exchangeFormatGuid = guid.Replace("-", "X");
                    if (!newExchangeFormat)
                    {
                        exchangeFormatGuid = "{" + exchangeFormatGuid + "}";
                    }
                    LogUtil.getLogger().DebugLvl(methodName, 5, "After conversion to exch format : [{0}]", exchangeFormatGuid);
                }
                catch (Exception e)
                {
                    LogUtil.getLogger().DebugLvl(methodName, 1, "Exception : [{0}]", e);
                }
            }

            return exchangeFormatGuid;
        }

        /// <summary>
        /// Produces the 32 lowercase hex digits of the Guid's byte array. Because ToByteArray
        /// reverses the bytes of the first three groups, 00112233-4455-6677-8899-aabbccddeeff
        /// becomes 33221100554477668899aabbccddeeff.
        /// </summary>
        public static String GetOctetFormatGuid(string guid)
        {
            String methodName = "Utilities:GetOctetFormatGuid";
            string octetFormatGuid = string.Empty;
            LogUtil.getLogger().DebugLvl(methodName, 5, "Input Guid : [{0}]", guid ?? "Null/Empty");

            if ((!string.IsNullOrEmpty(guid)))
            {
                try
                {
                    Guid g = new Guid(guid);
                    // BitConverter writes "33-22-11-..." with dashes, which the next line removes
                    // before lowercasing.
                    octetFormatGuid = BitConverter.ToString(g.ToByteArray()) ?? string.Empty;
                    octetFormatGuid = !string.IsNullOrEmpty(octetFormatGuid) ? octetFormatGuid.Replace("-", "").ToLower() : string.Empty;
                    LogUtil.getLogger().DebugLvl(methodName, 5, "After conversion to octet format: [{0}]", octetFormatGuid);
                }
                catch (Exception e)
                {
                    LogUtil.getLogger().DebugLvl(methodName, 2, "Exception : [{0}]", e);
                }
            }

            return octetFormatGuid;
        }

        /// <summary>
        /// Two lowercase hex digits per byte, in array order: {0x0A, 0xFF} gives "0aff". An empty
        /// array gives "". A null array throws NullReferenceException.
        /// </summary>
        public static string ByteArrayToHexString( byte [] msgKey )
        {
            StringBuilder sb = new StringBuilder();
            foreach( byte entty in msgKey )
            {
                sb.Append(entty.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a 32-character lowercase hex id from the MD5 hash of the UTF-8 string
        /// "guid:modifiedTime:size". The same three inputs always give the same id, and any change
        /// to the input format changes every id.
        /// </summary>
        public static string GenerateturboGUID( string fileGUID , int fileModifiedTime , long fileSizeInBytes )
        {
            String turboGUID = String.Empty;
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // For fileGUID "g", time 10 and size 2048, the hashed text is "g:10:2048".
                string hashInput = string.Format("{0}:{1}:{2}", fileGUID, fileModifiedTime.ToString(), fileSizeInBytes.ToString());
                turboGUID = Utilities.ByteArrayToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(hashInput)));
                LogUtil.getLogger().DebugLvl("Utilities::GenerateturboGUID", 10, "TurboGUID is generated [{0}] for hashInput [{1}].", turboGUID, hashInput);
            }

            return turboGUID;
        }

        /// <summary>
        /// Method to find out whether user is a system user. We dont need to resolve / fetch properties of these users
        /// as these are internal to exchange
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public static Boolean IsSystemUser(String username) {
            // Null and empty names become string.Empty, which is not in the list, so they return
            // false. Other names are lowercased and matched exactly against the stored lowercase
            // names.
            return  (systemUserNames.Contains(((String.IsNullOrEmpty(username)) ? string.Empty : username.ToLower())));
        }
	} // End of class
} // End of namespace
