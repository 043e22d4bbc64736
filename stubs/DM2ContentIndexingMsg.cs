// Stand-in for the DM2ContentIndexingMsg message assembly: the index search request and its parts,
// the legacy search request, result items, browse data, errors, server and user descriptions that the
// library reads and fills. Plain data holders; enum member names are the text sent on the wire.
using System;
using System.Collections.Generic;

namespace DM2ContentIndexingMsg
{
    public enum ValueDataType
    {
        STRING,
        INTEGER,
        DATETYPE,
        BOOLTYPE
    }

    public enum ModifierType
    {
        MATCHING_TYPE_LITERAL,
        VALUE_RANGE,
        ORDER_BY
    }

    public enum ModifierValue
    {
        NONE,
        BOOLEAN
    }

    public enum CloudSourceType
    {
    }

    public enum CloudSubSourceType
    {
    }

    public enum CVExportSearchWriter
    {
    }

    public enum CVExportSearchType
    {
    }

    public enum SiteMode
    {
        SITE_6000,
        SearchOnly,
        PreviewOnly
    }

    public enum GroupName
    {
        COMMONGRP,
        FILEGRP,
        EMAILBODYHEADERGRP
    }

    public enum IRBooleanOperator
    {
        AND,
        OR
    }

    [Flags]
    public enum ComplianceSearchMode
    {
        unknown = 0,
        Keyword = 1
    }

    public enum CVSearchType
    {
        PRIMARY_SEARCH = 1,
        DATAONLY_SEARCH,
        PRIMARY_AND_SECONDARY_SEARCH,
        DATAONLY_EMAIL_SEARCH
    }

    public enum CloudServerType
    {
        SOLR_CLOUD,
        SOLR_MASTER_SHARD
    }

    public enum SearchProvider
    {
        WINDOWS_INDEX_SEARCH,
        ELASTIC_SEARCH,
        AZURE_INDEX_SEARCH
    }

    public enum DiscoveryOptions
    {
        FILEANDEMAIL,
        FILE,
        EMAIL
    }

    public enum SortDir
    {
        ASCENDING,
        DECENDING
    }

    public enum SearchMode
    {
        RAWQUERY = 1
    }

    public class Modifier
    {
        public string field;
        public string value;
        public ValueDataType valDataType;
    }

    public class ValueType
    {
        public ValueDataType valTyp;
        public List<Modifier> modifiers;
    }

    public class Value
    {
        public List<string> values;
        public ValueType valtype;
    }

    public class Tag
    {
        public string id;
        public string name;
        public string fullName;
    }

    public class Error
    {
        public string errLogMessage;
        public int errorCode;
    }

    public class BrowseData
    {
        public string folderName;
        public string fullPath;
        public long itemCount;
        public List<BrowseData> browseData;
    }

    public class NameValueMap
    {
        public string name;
        public string value;
        public List<string> values;
    }

    public class NameValueMaps
    {
        public List<NameValueMap> nameValues;
    }

    public class GResultItem
    {
        public NameValueMaps customProperties;
    }

    public class DomainInfo
    {
        public string domainName;
        public string serviceUserName;
        public string servicePassword;
        public int serviceType;
    }

    public class UserInfo
    {
        public string userName;
        public string userGuid;
        public DomainInfo domain;
    }

    public class SearchParameters
    {
        public string param;
        public string value;
        public ValueType valtype;
    }

    public class SearchProcessingInfo
    {
        public List<SearchParameters> queryParams;
        public uint pageSize;
        public long resultOffset;
    }

    public class FieldValue
    {
        public string field;
        public Value fieldValues;
        public GroupName groupType;
        public IRBooleanOperator intraFieldOp;
        public bool useCaching;
    }

    public class CVSearchFilter
    {
        public List<FieldValue> filters;
        public IRBooleanOperator interFilterOP;
    }

    public class CVSearchGroup
    {
        public CVSearchFilter filter;
        public List<CVSearchFilter> filters;
        public int groupId;
        public GroupName groupIdentifier;
        public IRBooleanOperator interGroupOP;
    }

    public class CVSearchKeyword
    {
        public string keyword;
    }

    public class CVDiscoveryFilter
    {
        public DiscoveryOptions mode;
        public List<FieldValue> filters;
    }

    public class CVGalaxySecurityClient
    {
        public int clientId;
        public string clientName;
        public List<string> appTypeGroups;
    }

    public class CVGalaxySecurityGroup
    {
        public List<CVGalaxySecurityClient> clients;
        public CVSearchType searchType;
        public CVSearchType applicationType;
    }

    public class CvAdvancedSearchGroup
    {
        public ComplianceSearchMode searchMode;
        public CVSearchKeyword cvSearchKeyword;
        public SearchMode modeOfQuerying;
        public string rawQuery;
        public List<CVSearchGroup> commonFilter;
        public List<CVSearchGroup> fileFilter;
        public List<CVSearchGroup> emailFilter;
        public List<CVDiscoveryFilter> discoveryFilter;
        public List<CVGalaxySecurityGroup> galaxyFilter;
    }

    public class CVSearchReq
    {
        public CvAdvancedSearchGroup advSearchGrp;
        public SiteMode mode;
        public string requestId;
        public SearchProcessingInfo searchProcessingInfo;
        public UserInfo userInformation;
    }

    public class GFilesQuery
    {
        public string fileName;
        public string folderPath;
        public long modifiedFromDate;
        public long modifiedToDate;
    }

    public class GEMailQuery
    {
        public string attachmentName;
        public string bcc;
        public string cc;
        public string from;
        public long receiveFromDate;
        public long receiveToDate;
        public List<string> recipient;
        public string subject;
        public string to;
    }

    public class GCFieldsAllUsers
    {
        public List<int> client;
        public int fromResultOffset;
        public List<int> iDAs;
        public int isRawQuery;
        public string keyWords;
        public string language;
        public bool lemmatization;
        public uint pageSize;
        public string searchPrimarySecondary;
        public string searchRequestId;
        public long sizeRangeMax;
        public long sizeRangeMin;
        public string sortBy;
        public int sortDirection;
        public bool synonymSearch;
        public List<string> tags;
        public string userName;
    }

    public class GCFieldsAdminComp
    {
        public List<string> ownerList;
        public List<string> ownerGroupList;
        public int searchEmailOwners;
        public int searchFileOwners;
    }

    public class GAppTypeSpecific
    {
        public GFilesQuery files;
        public GEMailQuery eMail;
    }

    public class SearchRequest
    {
        public GAppTypeSpecific appTypeSpecific;
        public GCFieldsAdminComp cFieldsAdminComp;
        public GCFieldsAllUsers cFieldsAllUsers;
    }

    public class GProcessingInfo
    {
        public int? updatedRows;
        public int? totalHits;
        public string timeTakenSeconds;
    }

    public class CVIndexOperationResp
    {
        public GProcessingInfo processingInfo;
        public List<Error> errList;
        public List<long> jobIds;
    }

    public class CIServer
    {
        public int backupSetType;
        public int basePort;
        public string ccn;
        public string cIServerURL;
        public int clientId;
        public string clientName;
        public int cloudID;
        public string collections;
        public string context;
        public string credentials;
        public int engineID;
        public string engineName;
        public string entityGUID;
        public int entityType;
        public string hostName;
        public int indexServerClientId;
        public string internalCloudName;
        public CloudServerType serverType;
        public SearchProvider type;
        public string version;
        public int schemaVersion;
    }

    public class RetentionTagInfo
    {
        public string tagId;
    }
}
