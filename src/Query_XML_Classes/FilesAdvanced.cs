/*
 * Holds the criteria of a file search: a folder path, file names, three pairs of date bounds and
 * two accessor lists, with the path and each list paired with an intra-field operator. It plugs
 * into dmQueryBase by overriding its hooks, writing through FilesAdvancedXMLBuilder and reading
 * through FilesAdvancedXMLParser, which fills the object via the public setters. File names arrive
 * as one ";"-separated FileName string that is split into FileNames. DateTime.MinValue marks a
 * date bound as unset, and ValidatePrivateData accepts the object once any single criterion is
 * set.
 */
using System;
using System.Collections.Generic;
using DM2WebLib.Utils;

namespace DM2WebLib.Query_XML_Classes
{
    public class FilesAdvanced : dmQueryBase
    {
        /// <summary>
        /// Left null by the constructor; ValidatePrivateData treats null and whitespace-only alike
        /// as no folder criterion.
        /// </summary>
        private string _folderPath;
        private IntraFieldRelationOperator _folderPathIntraOperator;

        /// <summary>
        /// Every date field starts at DateTime.MinValue, which the builder, the parser and
        /// ValidatePrivateData all treat as no bound.
        /// </summary>
        private DateTime _modifiedFromDate;
        private DateTime _modifiedToDate;

        private DateTime _createdFromDate;
        private DateTime _createdToDate;

        private DateTime _accessedFromDate;
        private DateTime _accessedToDate;

        /// <summary>
        /// Filled through InsertFileName, one entry per ';'-separated token given to FileName.
        /// </summary>
        private List<string> _fileNames;
        private IntraFieldRelationOperator _fileNameIntraOperator;

        private List<string> _fqFileaccessorList;
        private IntraFieldRelationOperator _fqFileAccessListIntraOperator;

        private List<string> _fqFileaccessorGroupList;
        private IntraFieldRelationOperator _fqFileAccessGroupListIntraOperator;
        private bool _fqFileAccessGroupBreakdown;

        /// <summary>
        /// The lists start empty so the Count checks in ValidatePrivateData and the builder never
        /// meet a null list. The operators keep their enum's zero value.
        /// </summary>
        public FilesAdvanced()
        {
            _modifiedFromDate = DateTime.MinValue;
            _modifiedToDate = DateTime.MinValue;

            _createdFromDate = DateTime.MinValue;
            _createdToDate = DateTime.MinValue;

            _accessedFromDate = DateTime.MinValue;
            _accessedToDate = DateTime.MinValue;

            _fqFileaccessorList = new List<string>();
            _fqFileaccessorGroupList = new List<string>();
            _fqFileAccessGroupBreakdown = false;

            _fileNames = new List<string>();
        }

        public string FolderPath { get => _folderPath; set => _folderPath = value; }
        public IntraFieldRelationOperator FolderPathIntraOperator { get => _folderPathIntraOperator; set => _folderPathIntraOperator = value; }
        public DateTime ModifiedFromDate { get => _modifiedFromDate; set => _modifiedFromDate = value; }
        public DateTime ModifiedToDate { get => _modifiedToDate; set => _modifiedToDate = value; }
        public DateTime CreatedFromDate { get => _createdFromDate; set => _createdFromDate = value; }
        public DateTime CreatedToDate { get => _createdToDate; set => _createdToDate = value; }
        public DateTime AccessedFromDate { get => _accessedFromDate; set => _accessedFromDate = value; }
        public DateTime AccessedToDate { get => _accessedToDate; set => _accessedToDate = value; }

        /// <summary>
        /// Setting splits the value on ';' and passes each token to InsertFileName without clearing
        /// the list first, so earlier names stay; a null or empty value changes nothing. Getting
        /// joins the entries with ';', or returns "" for a null or empty list.
        /// </summary>
        public string FileName
        {
            set
            {
                if (!String.IsNullOrEmpty(value))
                    Utils.CollectionUtils.ExtractTokens(value, ";", new Utils.CollectionUtils.GenericOperation<string>(InsertFileName),
                                                        new Utils.CollectionUtils.TypeConvertor<string, string>(Utils.CollectionUtils.StringConvertor));
            }
            get
            {
                string temp = String.Empty;
                if (_fileNames != null && _fileNames.Count > 0)
                    temp = Utils.CollectionUtils.ConvertItemsToDelimiterSeparatedString(_fileNames, ";", new Utils.CollectionUtils.TypeConvertor<string, string>(Utils.CollectionUtils.StringConvertor));
                return temp;
            }
        }

        /// <summary>
        /// A list assigned here skips the filtering in InsertFileName; a null list is tolerated by
        /// FileName, InsertFileName and ValidatePrivateData.
        /// </summary>
        public List<string> FileNames { get => _fileNames; set => _fileNames = value; }
        public IntraFieldRelationOperator FileNameIntraOperator { get => _fileNameIntraOperator; set => _fileNameIntraOperator = value; }

        /// <summary>
        /// ValidatePrivateData reads this list and the group list without a null check, so neither
        /// may be null when validation runs.
        /// </summary>
        public List<string> FQFileAccessList { get => _fqFileaccessorList; set => _fqFileaccessorList = value; }
        public IntraFieldRelationOperator FQFileAccessListIntraOperator { get => _fqFileAccessListIntraOperator; set => _fqFileAccessListIntraOperator = value; }

        public List<string> FQFileAccessGroupList { get => _fqFileaccessorGroupList; set => _fqFileaccessorGroupList = value; }
        public IntraFieldRelationOperator FQFileAccessGroupListIntraOperator { get => _fqFileAccessGroupListIntraOperator; set => _fqFileAccessGroupListIntraOperator = value; }

        public Boolean FQFileAccessGroupBreakdown
        {
            get { return _fqFileAccessGroupBreakdown; }
            set { _fqFileAccessGroupBreakdown = value; }
        }

        #region Query Builders
        protected override bool CreateQueryBuilder(out DM2WebLib.IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new FilesAdvancedXMLBuilder();
            if (xmlbuilder != null)
                return true;

            return false;
        }
        protected override Boolean CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new FilesAdvancedXMLParser();
            if (xmlParser != null)
                return true;

            return false;
        }
        #endregion

        /// <summary>
        /// Compares full runtime type names, so only an exact FilesAdvanced yields error; any other
        /// structure yields ignored.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            if (queryStructure.GetType().ToString() == typeof(FilesAdvanced).ToString())
            {
                return ValidationReturnTypes.error;
            }
            return ValidationReturnTypes.ignored;
        }

        /// <summary>
        /// Filters the name through FQL.FilterInvalidFQLString and creates the list if it is null.
        /// It then returns the result of CollectionUtils.Insert, called with a comparer built for
        /// CurrentCultureIgnoreCase. It is also the per-token callback of the FileName setter.
        /// </summary>
        public Boolean InsertFileName(string name)
        {
            Utils.CustomStringComparer comparer = new Utils.CustomStringComparer(StringComparison.CurrentCultureIgnoreCase);

            string strippedName = FQL.FilterInvalidFQLString(name);
            if (_fileNames == null)
                _fileNames = new List<string>();

            return Utils.CollectionUtils.Insert(_fileNames, strippedName, comparer);
        }

        /// <summary>
        /// Returns false only when every criterion is empty: all six dates MinValue, folder path
        /// null or whitespace, no file names and both accessor lists empty. Example: with only
        /// CreatedToDate set, the first test fails and the result is true.
        /// </summary>
        protected override bool ValidatePrivateData()
        {
            if (_accessedFromDate == DateTime.MinValue && _accessedToDate == DateTime.MinValue
              && _createdFromDate == DateTime.MinValue && _createdToDate == DateTime.MinValue)
            {
                if (_folderPath == null || _folderPath.Trim().Length == 0)
                {
                    if (_modifiedFromDate == DateTime.MinValue && _modifiedToDate == DateTime.MinValue)
                    {
                        if (_fileNames == null || _fileNames.Count == 0)
                        {
                            if ((_fqFileaccessorGroupList.Count == 0) && (_fqFileaccessorList.Count == 0))
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }
        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
            return false;
        }
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            return true;
        }
    }
}
