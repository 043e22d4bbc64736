// Stand-in for the DM2ContentIndexingDataContract assembly: the data-contract result items, search
// request and error that the library's custom-property and compliance-mode helpers read and fill.
using System;
using System.Collections.Generic;

namespace DM2ContentIndexingDataContract
{
    [Flags]
    public enum ComplianceSearchMode
    {
        NotSet = 0,
        BasicSearch = 1
    }

    public enum ERetrieveAllContext
    {
    }

    public class Error
    {
        public string errLogMessage;
        public int errorCode;
    }

    public class NameValueMap
    {
        public string name;
        public string value;
    }

    public class NameValueMaps
    {
        public List<NameValueMap> nameValues;
    }

    public class GResultItem
    {
        public NameValueMaps customProperties;
        public string fileName;
        public string folderPath;
        public string modifiedTime;
        public string sizeKB;
        public string turboGuid;
        public string appId;
        public string documentId;
        public string aFileId;
        public string aFileOffset;
    }

    public class GResultItems
    {
    }

    public class CvAdvancedSearchGroup
    {
        public ComplianceSearchMode searchMode;
    }

    public class CVSearchReq
    {
        public CvAdvancedSearchGroup advSearchGrp;
    }
}
