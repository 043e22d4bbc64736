/*
 * Holds the shared constants and lookup tables of the web library: result paging defaults, tick
 * conversions, job file state codes, search query tokens, numeric application type IDs and their
 * grouping into named arrays, well-known Windows SIDs, message names that may skip the session
 * check, and per-thread request data. Most values are compile-time constants. The lists and arrays
 * are built once, by static constructors or static field initializers, before their type is first
 * used. NonSecureOperations encodes the caller's message name and compares it against a stored
 * list of encoded names, so stored entries and lookups must go through the same encoder.
 * ThreadSpecific keeps state per thread, which CleanUpStaticThreadInfo resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CommonCode;
using CVManagedLogger;
using Microsoft.Web.Administration;
using Microsoft.Win32;
using SevenZip;
using CVXmlManagedMsgBase;
using CVXmlManagedMsg;
using System.Data.Common;
using System.Security.AccessControl;
using System.DirectoryServices;
using System.DirectoryServices.Protocols;

namespace DM2WebLib
{
    // ReSharper disable once InconsistentNaming
    public struct DM2Constants
    {
        public const int SIZEPRECISION = 3;
        public const int TIMEPRECISION = 3;
        public const int DEFAULT_NUM_RESULTS_IN_PAGE = 10;
        /// <summary>
        /// One second equals 10,000,000 ticks of 100 nanoseconds each, the unit used by DateTime
        /// and TimeSpan. Multiply seconds by this value to get ticks: 3 seconds gives 30,000,000
        /// ticks.
        /// </summary>
        public const long SECONDTOTICKSCONVERTOR = 10000000;
        public const int DEFAULT_INTEGER_TIMEVALUE = 0;
        /// <summary>
        /// Same value as DEFAULT_NUM_RESULTS_IN_PAGE, 10, widened to UInt64. The implicit
        /// conversion compiles because the source is a non-negative constant.
        /// Constants.DEFAULT_PAGE_SIZE, further down, is a different value, 50.
        /// </summary>
        public const UInt64 DEFAULT_PAGE_SIZE = DEFAULT_NUM_RESULTS_IN_PAGE;
        public const UInt64 DEFAULT_SAMPLING_INCREMENT = 1;
        public const UInt64 DEFAULT_FROM_RESULT_OFFSET = 1;
        public const string APPLICATION_NAME = "SearchVault";
        public const string REGISTRY_INSTALLATIONROOT = "Software\\PelveVel Systems\\DM2";
        /// <summary>
        /// The L suffixes make the multiplication run in long. 10,000,000 × 3,600 is already
        /// 36,000,000,000, beyond int range, and the full product is 864,000,000,000 ticks, which
        /// is one day.
        /// </summary>
        public const long ONEDAYTICKS = 10000000L*3600L*24L;
        /// <summary>
        /// The well-known null SID, S-1-0-0, a group with no members.
        /// </summary>
        public const string SID_NULL = "S-1-0-0";
        /// <summary>
        /// Kept as a string rather than an int, so comparisons against it are string comparisons
        /// with app type values held as text.
        /// </summary>
        public const string INVALIDAPPTYPE = "-1";

        /// <summary>
        /// Job file state codes, stored as strings and filled by the static constructor below.
        /// These are public, non-readonly lists, so any caller can change their contents for the
        /// whole process.
        /// </summary>
        public static List<string> JOBFAILEDFILESTATES;
        public static List<string> JOBSUCCESSFILESTATES;

        /// <summary>
        /// Per-file outcome codes, separate from the job state codes in the two lists above: "1"
        /// marks success and "2" failure.
        /// </summary>
        public const string FAILEDFILE = "2";
        public const string SUCCESSFULFILE = "1";
        // Dataset Constants
        public const string DUPLICATEREMOVALTUPLE1 = "bsumclid,bsumurl/bsumlnks,bsumattname";

        /// <summary>
        /// Runs once, before the first access to either list. Failed states are 10, 11, 15 and 16,
        /// and success states are 12, 13 and 14, so no code appears in both lists.
        /// </summary>
        static DM2Constants()
        {
            JOBFAILEDFILESTATES = new List<string>();
            JOBFAILEDFILESTATES.Add("10");
            JOBFAILEDFILESTATES.Add("11");
            JOBFAILEDFILESTATES.Add("15");
            JOBFAILEDFILESTATES.Add("16");

            JOBSUCCESSFILESTATES = new List<string>();
            JOBSUCCESSFILESTATES.Add("12");
            JOBSUCCESSFILESTATES.Add("13");
            JOBSUCCESSFILESTATES.Add("14");
        }

        /// <summary>
        /// A multi-character literal used as a separator in bulk-insert text. Any field value
        /// containing this exact text would be indistinguishable from a separator.
        /// </summary>
        public const string BULK_INSERT_SEPARATOR = "CV0X12";
        //Search Query constants
        public const string LEFT_PARANTHESIS = "(";
        public const string RIGHT_PARANTHESIS = ")";
        /// <summary>
        /// Operator and option names here are lowercase, while the match modes PHRASE, ANY and ALL
        /// and the boolean operators are uppercase. A case-sensitive comparison needs the exact
        /// casing shown.
        /// </summary>
        public const string FILTER_OPERATOR = "filter";
        public const string STRING_OPERATOR = "string";
        public const string STRING_MODE = "mode";
        public const string PHRASE = "PHRASE";
        public const string ANY = "ANY";
        public const string ALL = "ALL";
        public const string INDEX_FIELD_DELIMITER = ":";
        public const string OPERAND_SEPARATOR = ",";
        public const string BOOLEAN_AND = "AND";
        public const string BOOLEAN_OR = "OR";
        /// <summary>
        /// ANDNOT starts with AND and ends with NOT, so parsing by prefix or substring must test
        /// ANDNOT before the shorter operators, or it would be read as AND or NOT.
        /// </summary>
        public const string BOOLEAN_ANDNOT = "ANDNOT";
        public const string BOOLEAN_NOT = "NOT";
        /// <summary>
        /// Boundary match names are lowercase and hyphenated, for example starts-with, and RANGE
        /// follows the same lowercase form.
        /// </summary>
        public const string BOUNDARY_MATCH_EQUALS = "equals";
        public const string BOUNDARY_MATCH_STARTSWITH = "starts-with";
        public const string BOUNDARY_MATCH_ENDSWITH = "ends-with";
        public const string RANGE = "range";

        //Single instancing constants
        public const string NOSINGLEINSTANCING = "NOSIS";

        public const string CLEAR_USER_CACHE = "DM2CleanUserCache";

        public const string JOB_COMPLETION_CALLBACK_API = "/Job/action/oncomplete";

    }

    /// <summary>
    /// Pairs an application type's constant name with its numeric ID. The arrays in AppTypes build
    /// each pair with nameof, so the string is always the exact identifier of the APPTYPECONSTANTS
    /// member and follows it if the constant is renamed.
    /// </summary>
    public struct AppTypeMapping
    {
        public string appTypeString;
        public int appTypeValue;

        public AppTypeMapping(string aTypeString, int aTypeValue)
        {
            appTypeString = aTypeString;
            appTypeValue = aTypeValue;
        }
    }

    // ReSharper disable once InconsistentNaming
    public class APPTYPECONSTANTS
    {
        /// <summary>
        /// Numeric application type IDs, not contiguous. Every ID here is at most 1341, far below
        /// the 200101-and-up range of IDXAPPTYPECONSTANTS, so the two sets cannot collide.
        /// </summary>
        public const int UNUSED_CV_APPTYPE_1 = 1;
        public const int UNUSED_CV_APPTYPE_2 = 2;
        public const int UNUSED_CV_APPTYPE_4 = 4;
        public const int UNUSED_CV_APPTYPE_8 = 8;
        public const int UNUSED_CV_APPTYPE_11 = 11;
        public const int CV_APPTYPE_NETWARE_FS = 12;
        public const int CV_APPTYPE_NAS_FS = 13;
        public const int LEGACY_CV_APPTYPE_14 = 14;
        public const int LEGACY_CV_APPTYPE_16 = 16;
        public const int CV_APPTYPE_HPUX32_FS = 17;
        public const int UNUSED_CV_APPTYPE_18 = 18;
        public const int CV_APPTYPE_SOLARIS32_FS = 19;
        public const int UNUSED_CV_APPTYPE_20 = 20;
        public const int CV_APPTYPE_AIX_FS = 21;
        public const int APPTYPE_ORACLE8 = 22;
        public const int UNUSED_CV_APPTYPE_23 = 23;
        public const int CV_APPTYPE_LINUX_FS = 29;
        public const int CV_APPTYPE_WINDOWS_FILESYSTEM = 33;
        public const int LEGACY_CV_APPTYPE_XP64_BIT = 34;
        public const int UNUSED_CV_APPTYPE_35 = 35;
        public const int CV_APPTYPE_UNIX_TRU64_FS_64 = 36;
        public const int CV_APPTYPE_DB2 = 37;
        public const int CV_APPTYPE_GRANULAR_AD = 41;
        public const int LEGACY_CV_APPTYPE_WIN2003_32BIT = 42;
        public const int LEGACY_CV_APPTYPE_WIN2003_64BIT = 43;
        public const int UNUSED_CV_APPTYPE_45 = 45;
        public const int UNUSED_CV_APPTYPE_46 = 46;
        public const int CV_APPTYPE_LOTUSNOTES_DOC = 52;
        public const int CV_APPTYPE_MSEXCHANGE_DATABASE = 53;
        public const int CV_APPTYPE_MSEXCHANGE_MAILBOX = 54;
        public const int CV_APPTYPE_MSEXCHANGE_MAILBOX_ARCHIVER = 56;
        public const int UNUSED_CV_APPTYPE_57 = 57;
        public const int CV_APPTYPE_MS_FILE_ARCHIVER = 58;
        public const int CV_APPTYPE_APPLEMAC_FS = 63;
        public const int CV_APPTYPE_SGI_FS = 64;
        public const int CV_APPTYPE_UNIX_FS_DATA_MIGRATOR = 66;
        public const int CV_APPTYPE_MS_EXCHANGE_ARCHIVER = 67;
        public const int UNUSED_CV_APPTYPE_68 = 68;
        public const int UNUSED_CV_APPTYPE_70 = 70;
        public const int LEGACY_CV_APPTYPE_FILE_SHARE_ARCHIVER = 73;
        public const int CV_APPTYPE_FREE_BSD = 74;
        public const int CV_APPTYPE_MS_SHAREPOINTV2_DOC = 78;
        public const int CV_APPTYPE_ORACLE_RAC = 80;
        public const int CV_APPTYPE_SQL_SERVER_2005 = 81;
        /// <summary>
        /// Unlike every other member here, this is a static field, not a const. It is read at run
        /// time, can be reassigned, and cannot serve as a switch case label. nameof still yields
        /// CV_APPTYPE_CLOUD_APPS for it in AppTypes.
        /// </summary>
        public static int CV_APPTYPE_CLOUD_APPS = 134;
        public const int CV_EXCHANGE_PF_ARCHIVER = 82;
        public const int CV_APPTYPE_LINUX_OES_FS = 86;
        public const int CV_APPTYPE_SPP_DATA_MIGRATOR = 89;
        public const int CV_APPTYPE_NOTES_DOC_DATA_MIGRATOR = 90;
        public const int CV_APPTYPE_DPM_AGENT = 91;
        public const int CV_ONLINE_DATA = 93;
        public const int CV_APPTYPE_MYSQL = 104;
        public const int CV_APPTYPE_OCI_EXCH_MB_IDA = 105;
        public const int CV_APPTYPE_VIRTUAL_SERVER = 106;       
        public const int CV_APPTYPE_WBA_IDA = 107;
        public const int CV_APPTYPE_POSTGRESS = 125;
        public const int CV_APPTYPE_DOCUMENTUM_IDA = 128;
        public const int CV_APPTYPE_SAP_HANA = 135;
        public const int CV_APPTYPE_EXCHANGE_ONEPASS = 137;
        public const int CV_APPTYPE_NOTES_ONEPASS = 138;
        public const int CV_APPTYPE_AZURE_AD = 139;
        /// <summary>
        /// Distinct from CV_ONLINE_DATA, which is 93. The ONLINECIDATA array in AppTypes uses 93,
        /// not this value of 200.
        /// </summary>
        public const int CV_APPTYPE_ONLINE_DATA = 200;
        public const int CV_APPTYPE_LIVE_BROWSE = 201;
        public const int CV_APPTYPE_RECALL_EML = 333;
        public const int CV_APPTYPE_CLOUD_APPS_GENERIC_RECALL = 1341;
    }

    public class IDXAPPTYPECONSTANTS
    {
        /// <summary>
        /// Indexing application type IDs, numbered from 200101 upward. They are plain ints, so they
        /// fit in the same variables as the APPTYPECONSTANTS IDs.
        /// </summary>
        public const int IDX_APPTYPE_SALESFORCE = 200101;
        public const int IDX_APPTYPE_DFS_WIN = 200102;
        public const int IDX_APPTYPE_ORACLE_WIN = 200103;
        public const int IDX_APPTYPE_AZURE = 200104;
        public const int IDX_APPTYPE_S3 = 200105;
        public const int IDX_APPTYPE_DFS_SOLR = 200106;
        public const int IDX_APPTYPE_VSA_VCENTER = 200107;
        public const int IDX_APPTYPE_VSA_VM = 200108;
        public const int IDX_APPTYPE_ORACLE_STORAGE_SERVICE = 200109;
        public const int IDX_APPTYPE_OPEN_STACK = 200110;
        public const int IDX_APPTYPE_POSTGRESS_WIN = 200111;
        public const int IDX_APPTYPE_MYSQL_WIN = 200112;
        public const int IDX_APPTYPE_DOCUMENTUM_WIN = 200113;
        public const int IDX_APPTYPE_SAP_FOR_ORACLE_WIN = 200114;
        public const int IDX_APPTYPE_CLOUD_PAAS = 200115;
        public const int IDX_APPTYPE_GOOGLE_CLOUD = 200116;
        public const int IDX_APPTYPE_ONEDRIVE = 200118;
        public const int IDX_APPTYPE_DFS_SOLR_UNIX = 200126;
        public const int IDX_APPTYPE_MS_DYNAMICS_365 = 200127;
        public const int IDX_APPTYPE_MS_TEAMS = 200128;
    }

    /// <summary>
    /// Group IDs 1 to 8. They sort application types into backed-up, archived and journaled files,
    /// documents and mails.
    /// </summary>
    public class AppTypeGroups
    {
        public const int APPGRP_BACKEDUP_FILES = 1;
        public const int APPGRP_ARCHIVE_DOCS = 2;
        public const int APPGRP_BACKEDUP_DOCS = 3;
        public const int APPGRP_NOTES_MAILS = 4;
        public const int APPGRP_ARCHIVED_FILES = 5;
        public const int APPGRP_BACKEDUP_MAILS = 6;
        public const int APPGRP_ARCHIVED_MAILS = 7;
        public const int APPGRP_JOURNALED_MAILS = 8;
    }
    public class AppTypes
    {
        /// <summary>
        /// All mail-related application types, 16 entries. Every entry of
        /// EXCHANGEMAILARCHIVEDAPPTYPES, EXCHANGEBACKEDUPAPPTYPES, LNARCHIVEDMAILAPPTYPES and
        /// EMAILCOMPLIANCEARCHIVERAPPTYPEMAPPING also appears here. CV_APPTYPE_CLOUD_APPS is listed
        /// both here and in FILEAPPTYPEMAPPING, so a type can belong to more than one category. The
        /// arrays are public, static and writable, so elements can be replaced at run time.
        /// </summary>
        public static AppTypeMapping[] EMAILAPPTYPEMAPPING = new AppTypeMapping[] 
            {                                                             
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_8), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_8),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_14), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_14),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_35), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_35),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_45), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_45),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX), APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX_ARCHIVER), APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_57), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_57),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MS_EXCHANGE_ARCHIVER), APPTYPECONSTANTS.CV_APPTYPE_MS_EXCHANGE_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_68), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_68),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_NOTES_DOC_DATA_MIGRATOR), APPTYPECONSTANTS.CV_APPTYPE_NOTES_DOC_DATA_MIGRATOR),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_EXCHANGE_PF_ARCHIVER), APPTYPECONSTANTS.CV_EXCHANGE_PF_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_LOTUSNOTES_DOC), APPTYPECONSTANTS.CV_APPTYPE_LOTUSNOTES_DOC),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_EXCHANGE_ONEPASS), APPTYPECONSTANTS.CV_APPTYPE_EXCHANGE_ONEPASS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_NOTES_ONEPASS), APPTYPECONSTANTS.CV_APPTYPE_NOTES_ONEPASS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_DATABASE), APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_DATABASE),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_CLOUD_APPS), APPTYPECONSTANTS.CV_APPTYPE_CLOUD_APPS)
            };

        /// <summary>
        /// Two entries, IDs 67 and 68, both also present in EMAILAPPTYPEMAPPING.
        /// </summary>
        public static AppTypeMapping[] EMAILCOMPLIANCEARCHIVERAPPTYPEMAPPING = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MS_EXCHANGE_ARCHIVER), APPTYPECONSTANTS.CV_APPTYPE_MS_EXCHANGE_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_68), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_68)
            };

        /// <summary>
        /// Archived mail types with IDs 45, 56, 57 and 82. This set is disjoint from
        /// EXCHANGEBACKEDUPAPPTYPES, which holds 8, 14, 35 and 54.
        /// </summary>
        public static AppTypeMapping[] EXCHANGEMAILARCHIVEDAPPTYPES = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_45), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_45),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX_ARCHIVER), APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_57), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_57),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_EXCHANGE_PF_ARCHIVER), APPTYPECONSTANTS.CV_EXCHANGE_PF_ARCHIVER)
            };

        public static AppTypeMapping[] EXCHANGEBACKEDUPAPPTYPES = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_8), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_8),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_14), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_14),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_35), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_35),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX), APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX)
            };

        public static AppTypeMapping[] LNARCHIVEDMAILAPPTYPES = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_NOTES_DOC_DATA_MIGRATOR), APPTYPECONSTANTS.CV_APPTYPE_NOTES_DOC_DATA_MIGRATOR),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_LOTUSNOTES_DOC), APPTYPECONSTANTS.CV_APPTYPE_LOTUSNOTES_DOC)
            };

        /// <summary>
        /// All file and document types, 28 entries. It contains every entry of
        /// BACKEDUPFILESAPPTYPES, ARCHIVEDFILESAPPTYPES, NASFILEAPPTYPES, SPARCHIVEDDOCSAPPTYPES
        /// and SPBACKEDUPDOCSAPPTYPES. It also adds CV_APPTYPE_VIRTUAL_SERVER and
        /// CV_APPTYPE_CLOUD_APPS, which none of those arrays contain.
        /// </summary>
        public static AppTypeMapping[] FILEAPPTYPEMAPPING = new AppTypeMapping[] 
            {                                                             
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_1), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_1),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_11), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_11),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_NETWARE_FS), APPTYPECONSTANTS.CV_APPTYPE_NETWARE_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_HPUX32_FS), APPTYPECONSTANTS.CV_APPTYPE_HPUX32_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_18), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_18),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_SOLARIS32_FS), APPTYPECONSTANTS.CV_APPTYPE_SOLARIS32_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_20), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_20),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_AIX_FS), APPTYPECONSTANTS.CV_APPTYPE_AIX_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_LINUX_FS), APPTYPECONSTANTS.CV_APPTYPE_LINUX_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_WINDOWS_FILESYSTEM), APPTYPECONSTANTS.CV_APPTYPE_WINDOWS_FILESYSTEM),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_XP64_BIT), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_XP64_BIT),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_UNIX_TRU64_FS_64), APPTYPECONSTANTS.CV_APPTYPE_UNIX_TRU64_FS_64),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_WIN2003_32BIT), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_WIN2003_32BIT),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_WIN2003_64BIT), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_WIN2003_64BIT),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MS_FILE_ARCHIVER), APPTYPECONSTANTS.CV_APPTYPE_MS_FILE_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_APPLEMAC_FS), APPTYPECONSTANTS.CV_APPTYPE_APPLEMAC_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_SGI_FS), APPTYPECONSTANTS.CV_APPTYPE_SGI_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_FILE_SHARE_ARCHIVER), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_FILE_SHARE_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_FREE_BSD), APPTYPECONSTANTS.CV_APPTYPE_FREE_BSD),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_LINUX_OES_FS), APPTYPECONSTANTS.CV_APPTYPE_LINUX_OES_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_DPM_AGENT), APPTYPECONSTANTS.CV_APPTYPE_DPM_AGENT),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MS_SHAREPOINTV2_DOC), APPTYPECONSTANTS.CV_APPTYPE_MS_SHAREPOINTV2_DOC),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_SPP_DATA_MIGRATOR), APPTYPECONSTANTS.CV_APPTYPE_SPP_DATA_MIGRATOR),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_46), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_46),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_UNIX_FS_DATA_MIGRATOR), APPTYPECONSTANTS.CV_APPTYPE_UNIX_FS_DATA_MIGRATOR),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_NAS_FS), APPTYPECONSTANTS.CV_APPTYPE_NAS_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_VIRTUAL_SERVER), APPTYPECONSTANTS.CV_APPTYPE_VIRTUAL_SERVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_CLOUD_APPS), APPTYPECONSTANTS.CV_APPTYPE_CLOUD_APPS)
            };

        public static AppTypeMapping[] NASFILEAPPTYPES = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_NAS_FS), APPTYPECONSTANTS.CV_APPTYPE_NAS_FS)
            };

        public static AppTypeMapping[] ARCHIVEDFILESAPPTYPES = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MS_FILE_ARCHIVER), APPTYPECONSTANTS.CV_APPTYPE_MS_FILE_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_FILE_SHARE_ARCHIVER), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_FILE_SHARE_ARCHIVER),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_UNIX_FS_DATA_MIGRATOR), APPTYPECONSTANTS.CV_APPTYPE_UNIX_FS_DATA_MIGRATOR)
            };

        /// <summary>
        /// Backed-up file types, 20 entries. It includes CV_APPTYPE_NAS_FS, so NASFILEAPPTYPES is a
        /// subset of it, and it shares no entry with ARCHIVEDFILESAPPTYPES.
        /// </summary>
        public static AppTypeMapping[] BACKEDUPFILESAPPTYPES = new AppTypeMapping[] 
            {                                                             
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_1), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_1),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_11), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_11),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_NETWARE_FS), APPTYPECONSTANTS.CV_APPTYPE_NETWARE_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_HPUX32_FS), APPTYPECONSTANTS.CV_APPTYPE_HPUX32_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_18), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_18),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_SOLARIS32_FS), APPTYPECONSTANTS.CV_APPTYPE_SOLARIS32_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_20), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_20),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_AIX_FS), APPTYPECONSTANTS.CV_APPTYPE_AIX_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_LINUX_FS), APPTYPECONSTANTS.CV_APPTYPE_LINUX_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_WINDOWS_FILESYSTEM), APPTYPECONSTANTS.CV_APPTYPE_WINDOWS_FILESYSTEM),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_XP64_BIT), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_XP64_BIT),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_UNIX_TRU64_FS_64), APPTYPECONSTANTS.CV_APPTYPE_UNIX_TRU64_FS_64),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_WIN2003_32BIT), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_WIN2003_32BIT),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.LEGACY_CV_APPTYPE_WIN2003_64BIT), APPTYPECONSTANTS.LEGACY_CV_APPTYPE_WIN2003_64BIT),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_APPLEMAC_FS), APPTYPECONSTANTS.CV_APPTYPE_APPLEMAC_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_SGI_FS), APPTYPECONSTANTS.CV_APPTYPE_SGI_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_FREE_BSD), APPTYPECONSTANTS.CV_APPTYPE_FREE_BSD),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_LINUX_OES_FS), APPTYPECONSTANTS.CV_APPTYPE_LINUX_OES_FS),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_DPM_AGENT), APPTYPECONSTANTS.CV_APPTYPE_DPM_AGENT),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_NAS_FS), APPTYPECONSTANTS.CV_APPTYPE_NAS_FS)
            };

        public static AppTypeMapping[] SPARCHIVEDDOCSAPPTYPES = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_SPP_DATA_MIGRATOR), APPTYPECONSTANTS.CV_APPTYPE_SPP_DATA_MIGRATOR)
            };

        public static AppTypeMapping[] SPBACKEDUPDOCSAPPTYPES = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_MS_SHAREPOINTV2_DOC), APPTYPECONSTANTS.CV_APPTYPE_MS_SHAREPOINTV2_DOC),
                new AppTypeMapping(nameof(APPTYPECONSTANTS.UNUSED_CV_APPTYPE_46), APPTYPECONSTANTS.UNUSED_CV_APPTYPE_46)
            };

        /// <summary>
        /// This array and those after it hold a single type each, so a membership check against
        /// them comes down to comparing with one ID. This one holds CV_ONLINE_DATA, 93.
        /// </summary>
        public static AppTypeMapping[] ONLINECIDATA = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_ONLINE_DATA), APPTYPECONSTANTS.CV_ONLINE_DATA)
            };

        public static AppTypeMapping[] ONLINE_EXCHANGE_CI = new AppTypeMapping[]
            { 
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_OCI_EXCH_MB_IDA), APPTYPECONSTANTS.CV_APPTYPE_OCI_EXCH_MB_IDA)
            };

        public static AppTypeMapping[] WBA = new AppTypeMapping[]
            { 
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_WBA_IDA), APPTYPECONSTANTS.CV_APPTYPE_WBA_IDA)
            };

        public static AppTypeMapping[] DOCUMENTUM = new AppTypeMapping[]
            {
                new AppTypeMapping(nameof(APPTYPECONSTANTS.CV_APPTYPE_DOCUMENTUM_IDA), APPTYPECONSTANTS.CV_APPTYPE_DOCUMENTUM_IDA)
            };
    }

    // ReSharper disable InconsistentNaming
    public class SecurityConstants
    {
        /// <summary>
        /// Pairs a display name with its SID string in the standard S-1-... text form.
        /// </summary>
        public struct SIDMap
        {
            public string _wellKnownObjectName;
            public string _wellKnownObjectSID;

            public SIDMap(string name, string sid)
            {
                _wellKnownObjectName = name;
                _wellKnownObjectSID = sid;
            }
        }
        /// <summary>
        /// Holds 27 well-known SIDs, assigned in the static constructor. Names of the S-1-5-32
        /// groups from 554 up carry a BUILTIN\ prefix, while those up to 552 do not.
        /// </summary>
        public static SIDMap[] WELLKNOWNSIDLIST1;
        /// <summary>
        /// The same SIDs flattened into one string, each preceded by ';' and with every '-' turned
        /// into 'X'.
        /// </summary>
        public static string WELLKNOWNSIDSTRING;
        static SecurityConstants()
        {
            WELLKNOWNSIDLIST1 =
                new[]
                    {
                        new SIDMap("Dialup", "S-1-5-1"),
                        new SIDMap("Network", "S-1-5-2"),
                        new SIDMap("Batch", "S-1-5-3"),
                        new SIDMap("Interactive", "S-1-5-4"),
                        new SIDMap("Service", "S-1-5-6"),
                        new SIDMap("Anonymous", "S-1-5-7"),
                        new SIDMap("Enterprise Domain Controllers", "S-1-5-9"),
                        new SIDMap("Principal Self", "S-1-5-10"),
                        new SIDMap("Authenticated Users", "S-1-5-11"),
                        new SIDMap("Terminal Server Users", "S-1-5-13"),
                        new SIDMap("Administrators", "S-1-5-32-544"),
                        new SIDMap("Guests", "S-1-5-32-546"),
                        new SIDMap("Power Users", "S-1-5-32-547"),
                        new SIDMap("Account Operators", "S-1-5-32-548"),
                        new SIDMap("Server Operators", "S-1-5-32-549"),
                        new SIDMap("Print Operators", "S-1-5-32-550"),
                        new SIDMap("Backup Operators", "S-1-5-32-551"),
                        new SIDMap("Replicators", "S-1-5-32-552"),
                        new SIDMap("BUILTIN\\Pre-Windows 2000 Compatible Access", "S-1-5-32-554"),
                        new SIDMap("BUILTIN\\Remote Desktop Users", "S-1-5-32-555"),
                        new SIDMap("BUILTIN\\Network Configuration Operators", "S-1-5-32-556"),
                        new SIDMap("BUILTIN\\Incoming Forest Trust Builders", "S-1-5-32-557"),
                        new SIDMap("BUILTIN\\Performance Monitor Users", "S-1-5-32-558"),
                        new SIDMap("BUILTIN\\Performance Log Users", "S-1-5-32-559"),
                        new SIDMap("BUILTIN\\Windows Authorization Access Group", "S-1-5-32-560"),
                        new SIDMap("BUILTIN\\Terminal Server License Servers", "S-1-5-32-561"),
                        new SIDMap("System", "S-1-5-18"),
                    };
            // The builder starts with ';' and the loop adds another before each SID, so the result
            // begins with two semicolons. For the first two entries it builds ";" then ";SX1X5X1"
            // then ";SX1X5X2", giving ";;SX1X5X1;SX1X5X2". It ends with ";SX1X5X18" and no
            // trailing separator.
            StringBuilder temp = new StringBuilder(";");
            foreach (SIDMap map in WELLKNOWNSIDLIST1)
            {
                temp.Append(";");
                // The array order decides the order of tokens in the string, with System last.
                temp.Append(map._wellKnownObjectSID.Replace('-', 'X'));
            }
            // Tokens have no closing delimiter, so a plain substring search for ;SX1X5X1 also
            // matches the start of ;SX1X5X10 and ;SX1X5X11.
            WELLKNOWNSIDSTRING = temp.ToString();
        }
    }

    // ReSharper restore InconsistentNaming


    public struct NonSecureOperations
    {
        /// <summary>
        /// Holds encoded message names. ArrayList.Contains compares with Equals, which for strings
        /// is an exact, case-sensitive ordinal match.
        /// </summary>
        private static ArrayList list;
        /// <summary>
        /// Encodes the plain message name with dmConf.encodePass and reports whether that encoded
        /// text is in the list. A name passes only if it encodes to exactly one stored string, so
        /// new entries must be stored already encoded, not as plain names.
        /// </summary>
        public static bool canByPassCheck(string messageName)
        {
            string encodedMessageName= dmConf.encodePass(messageName);
            return list.Contains(encodedMessageName);
        }
        /// <summary>
        /// Fills the list once, before the first call to canByPassCheck. There are 11 entries, and
        /// only the first five carry a plain-name comment.
        /// </summary>
        static NonSecureOperations()
        {
            //The below are encoded using dmConf.encodePass

            list = new ArrayList();
            //Login.GetLogonList            
            list.Add("TG9naW4uR2V0TG9nb25MaXN0");
            //Login.Login
            list.Add("TG9naW4uTG9naW4=");
            //CI.GetDMSetting
            list.Add("Q0kuR2V0RE1TZXR0aW5n");
            //Login
            list.Add("TG9naW4=");
            //CI.GetDMSettings
            list.Add("Q0kuR2V0RE1TZXR0aW5ncw==");
            // Further encoded entries without a plain-name comment, matched exactly like the ones
            // above.
            list.Add("UmV0cmlldmVJdGVt");
            list.Add("U2VhcmNoLkdldFBhbmVsQ29sdW1uQ29uZmln");
            list.Add("RGF0YVNlcnZpY2UuUG9wdWxhdGVEYXRh");
            list.Add("Z2V0T2VtSWQ=");
            list.Add("TG9naW4uV2ViQ2xpZW50TG9naW4=");
            list.Add("Z2V0R2xvYmFsUGFyYW0=");
        }

    }

    // ReSharper disable once InconsistentNaming
    public partial struct Constants
    {
        /// <summary>
        /// The first four keys equal their own identifiers, while LEGAL_HOLD_SEARCH_PARAM differs
        /// and holds LEGAL_HOLD.
        /// </summary>
        public const string SESSION_TIME_OUT = "SESSION_TIME_OUT";
        public const string QSDK_PERSIST_SESSION_TIME_OUT = "QSDK_PERSIST_SESSION_TIME_OUT";
        public const string RETRIEVE_API_TIMEOUT_MS = "RETRIEVE_API_TIMEOUT_MS";
        public const string RETRIEVE_POLL_INTERVAL_MS = "RETRIEVE_POLL_INTERVAL_MS";
        public const string LEGAL_HOLD_SEARCH_PARAM = "LEGAL_HOLD";

        public const string WINDOWS_USER_AGENT_PLATFORM = "Win";
        public const string MACINTOSH_USER_AGENT_PLATFORM = "Mac";
        public const string RecallBasedPreviewAllowed = "RecallBasedPreviewAllowed";

        public const string APPNAME_WEBSERVER = "WebServer";
        public const string DEFAULT_GALAXY_DOMAIN = "local";

        /// <summary>
        /// These extensions include the leading dot, so they append directly to a base name such as
        /// COMPRESS_PREVIEW_DEFAULT_ZIP_NAME, giving Message.7z or Message.zip.
        /// </summary>
        public const string COMPRESS_PREVIEW_EXT = ".7z";
        public const string COMPRESS_PREVIEW_EXT_DOTNETZIP = ".zip";
        public const string COMPRESS_PREVIEW_DEFAULT_ZIP_NAME = "Message";
        public const string PREVIEW_EXT = ".html";
        public const string MESSAGE_PREVIEW_NAME = "Message_preview.html";
        public const string ORG_ATTACH_EXT = ".bin";

        /// <summary>
        /// Default masking character and count, paired with the setting keys MASK_CHAR and
        /// MASK_CHAR_NUMBER just below.
        /// </summary>
        public const char SENSITIVE_MASK_SETTING_DEFAULT_CHAR = 'X';
        public const int SENSITIVE_MASK_SETTING_DEFAULT_CHAR_NUMBER = 4;
        public const string REQUEST_MASK = "REQUEST_MASK";
        public const string SENSITIVE_MASK_SETTING_CHAR_NUMBER = "MASK_CHAR_NUMBER";
        public const string SENSITIVE_MASK_SETTING_CHAR = "MASK_CHAR";
        public const int JM_EE_JOB_DATA_SOURCE_ID = 72;
        public const string JM_JOB_ID_COLUMN = "jobId";
        public const string AllowDirectHttpResponseStreaming = "AllowDirectHttpResponseStreaming";

        /// <summary>
        /// These are static readonly rather than const, so the texts are read at run time and not
        /// copied into calling assemblies at compile time.
        /// </summary>
        public static readonly string PREVIEW_NOT_AVAILABLE = "Preview not available";
        public static readonly string PREVIEW_NOT_AUTHORIZED = "Preview not authorized";

        public const string COPY_PRECEDENCE_PROPERTY = "copyPrecedence";

        /// <summary>
        /// Characters treated as invalid in a case name. Space, hyphen, underscore and period are
        /// not in the set, so a name like case_1-a.b contains none of them.
        /// </summary>
        public static readonly char[] CaseNameInvalidChars =
            {
                '\\',
                '|',
                '`',
                '~',
                '!',
                '@',
                '#',
                '$',
                '%',
                '^',
                '&',
                '*',
                '(',
                ')',
                '+',
                '=',
                '<',
                '>',
                '/',
                '?',
                ',',
                '[',
                ']',
                '{',
                '}',
                ':',
                ';',
                '/',
                '"',
                '\''
            };

        /// <summary>
        /// Takes one argument: formatting with "srv1" gives Incremental_Schedule_for_Client_srv1.
        /// </summary>
        public static readonly string SCHEDULE_NAME_FORMAT = "Incremental_Schedule_for_Client_{0}";
        /// <summary>
        /// Takes two arguments: formatting with "caseA" and 7 gives caseA_CM_7.
        /// </summary>
        public static readonly string CASE_REF_COPY_CLIENT_NAME_FORMAT = "{0}_CM_{1}";
        /// <summary>
        /// Bit 26 of a flags word, 67,108,864 in decimal. Test it with (flags &amp;
        /// REFERENCE_COPY_CLIENT_FLAG) != 0.
        /// </summary>
        public static readonly int REFERENCE_COPY_CLIENT_FLAG = 0x04000000;

        public static readonly string JOB_INFO_SLOT = "JOB_INFO_SLOT";
        /// <summary>
        /// Not the same as DM2Constants.DEFAULT_PAGE_SIZE, which is 10 and UInt64; this one is 50
        /// and int.
        /// </summary>
        public static readonly int DEFAULT_PAGE_SIZE = 50;

        public static readonly string ADMIN_DELETE_ALLOWABLE_APPTYPES = "EnableAdminDeleteForIDAs";

        /// <summary>
        /// Placeholders {0} and {1} take the host and the port, and the scheme is plain http.
        /// </summary>
        public static readonly string CONTENT_PREVIEW_SERVICE_URL_BASE_FORMAT = "http://{0}:{1}/CvContentPreviewGenApp/rest";
        /// <summary>
        /// string.Format inserts the base format for {0} without reparsing it, so its own {0} and
        /// {1} survive, and "{{2}}" becomes a literal "{2}". The result has three placeholders:
        /// host, port and a final segment after /genPreview/. This line must stay below the base
        /// string, since static fields initialize in textual order. An earlier read would see null,
        /// which Format renders as empty.
        /// </summary>
        public static readonly string CONTENT_PREVIEW_SERVICE_URL_FORMAT = string.Format("{0}/genPreview/{{2}}",CONTENT_PREVIEW_SERVICE_URL_BASE_FORMAT);
    }
    public class PackageConstants
    {
        public const int N_WIN_PACKAGE_EXCHANGE = 151;
    }

    public class ThreadSpecific
    {
        /// <summary>
        /// [ThreadStatic] gives each thread its own copy of these fields. A new thread starts with
        /// UserName null and JobId 0. A reused thread keeps whatever earlier work left until
        /// CleanUpStaticThreadInfo runs on it.
        /// </summary>
        [ThreadStatic]
        public static string UserName;
        [ThreadStatic]
        public static UInt64 JobId;

        /// <summary>
        /// Resets only the calling thread's copies, leaving other threads unaffected. Afterwards
        /// UserName is string.Empty, not null, so a null check cannot tell a fresh thread from a
        /// cleaned one.
        /// </summary>
        public static void CleanUpStaticThreadInfo()
        {
            JobId = 0;
            UserName = string.Empty;
        }
    }
}
