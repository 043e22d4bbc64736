/*
 * Plain data holders carry the settings for exporting search results. ExportResultsInput gathers
 * mode flags, naming and path strings, field lists and per-field value conversions. It links to
 * ExportSummaryInput for summary text and to ExportFLAInput for duplicate and sort options. There
 * is no logic here: callers fill the public fields before handing the object on.
 */
using System.IO;
using System.Collections.Generic;
using ManagedLogging;

namespace DM2WebLib
{
	public class ExportResultsInput
	{
		public bool streamedMode;
		public bool rawMode;
		public int fileType;

		public string downloadGUID;
		public string exportName;
		public string downloadPath;

		public string[] displayFieldNames;
		public string[] fields;	

		public DM2ContentIndexingMsg.CVExportSearchWriter outputType;
    	public DM2ContentIndexingMsg.CVExportSearchType exportType;
        public List<int> excludeFieldsIndex;

        /// <summary>
        /// Conversions here are keyed by field name, while transformFields below keys them by field
        /// position.
        /// </summary>
        public Dictionary<string, ValueConverter.ValueConverterInput> convertFields;
		public Dictionary<int, ValueConverter.ValueConverterInput> transformFields;
		public ExportSummaryInput summaryInfo;

		public ExportFLAInput flaInfo;
		
		public ReportWriter reportWriter;

        public StreamWriter commentsWriterfile;
        public bool detailedStatisticsExport;
        public bool getSummary;
	}

	public class ExportFLAInput
	{
		public string duplicateBy;
		public string sortBy;
	}

	public class ExportSummaryInput
	{
		public string userName;
		public string timezoneId;

		public string keyword;
		public string appliedFilters;
		public string clients;
	}

}
