/*
 * Defines string constants named for Solr import and index parameters. Because they are const
 * fields, their values are copied into every assembly that references them, so changing one needs
 * those assemblies rebuilt.
 */
namespace DM2WebLib
{
    public class SolrImportIndexParamsConstants
    {
        // Common for Given/Remote
        public const string REMOTESOLR_DEFTYPE = "remotesolr.defType";
        public const string EDISMAX = "edismax";
        public const string SORTFIELD = "sortField";
        public const string WITH_CONTENT = "withcontent";
        public const string REMOTESOLR_EXCLUDE = "remotesolr.exclude";
        public const string EXTRACT_ZIPPED_FIELDS = "extractZippedFieldsDocs";
        public const string USE_BINDOC = "useBinDoc";
        /// <summary>
        /// Lowercase text, unlike bool.ToString(), which gives True and False.
        /// </summary>
        public const string TRUE = "true";
        public const string FALSE = "false";
        /// <summary>
        /// "q" is the standard Solr query parameter name.
        /// </summary>
        public const string QUERY_PARAMETER = "q";
        public const string ASTERISK_KEYWORD = "*.*";
        public const string CVLITERAL = "cvliteral.";
        public const string DEFAULT_COLLECTION = "collection1";
        public const string OPERATION_TYPE = "operation_type";

        /// <summary>
        /// Ends with a dot, so appending a name forms a dotted key: REMOTESOLR + "defType" equals
        /// REMOTESOLR_DEFTYPE.
        /// </summary>
        public const string REMOTESOLR = "remotesolr.";
        public const string SOLR_FM_DS = "solr.fm.ds";
        public const string SOLR_PROCESSOR = "solr.processor";
        public const string NOSORT = "nosort";
        /// <summary>
        /// This and the next constant, as well as ENABLE_EXCLUSION_PATTERNS, share the
        /// solr.transformfieldoption. prefix.
        /// </summary>
        public const string SOLR_TRANSFORMFIELDOPTION_FIELDSMAPOVERRIDE = "solr.transformfieldoption.fieldsmapoverride";
        public const string SOLR_TRANSFORMFIELDOPTION_SKIPALLMERGEFIELDS = "solr.transformfieldoption.skipallmergefields";
        public const string UPDATE_PROCESSOR_LIST = "updateprocessorlist";
        public const string EXCLUDE_FIELDS = "excludeFields";
        public const string BODY_TO_CONTENT = "body:content";
        public const string ENABLE_EXCLUSION_PATTERNS = "solr.transformfieldoption.enableexclusionpatterns";
        public const string SOLR_FIELD_MAPPING_FILE_NAME = "solr.fieldmappingfile";
        /// <summary>
        /// These two are file names, not parameter keys.
        /// </summary>
        public const string MAILBOX_MAPPING_INI_FILE = "mailbox_mapping.ini";
        public const string FIELD_MAPPING_INI_FILE = "fieldMappingFile.ini";
    }
}
