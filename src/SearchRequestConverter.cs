/*
 * Builds a CVSearchReq in one of two ways: by translating a legacy SearchRequest, or from keyword,
 * mode, user and paging arguments. Callers can then extend it with query parameters, file paths
 * and per-client security filters. The translating constructor runs convert once. It creates a
 * fresh request, copies the keyword, raw query and security scope, then fills the processing
 * parameters, the field filters sorted into common, file and email groups, and the discovery
 * filters built from owner lists. Filter helpers reach their group through getGroup and
 * ensureSearchGroup, which create at most one group of each kind on demand, plus its filter list,
 * so every helper can simply append. Exceptions during conversion are caught and recorded in
 * errors rather than thrown, so getNewRequest can hand back a partly filled request.
 */
using DM2ContentIndexingMsg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DM2WebLib
{
    /// <summary>
    /// This class will go through old and new DM2 Search Request code and convert each mapped field from old to new.
    /// 
    /// Errors raised during the conversion are collected in an internal list.
    /// To get the converted request object, use getNewRequest method
    /// </summary>
    public class SearchRequestConverter
    {
        /// <summary>
        /// The initial old request, passed to the constructor to start the conversion
        /// </summary>
        private SearchRequest oldRequest;

        /// <summary>
        /// The new converted SearchRequest
        /// </summary>
        private CVSearchReq newRequest;

        /// <summary>
        /// List of temp Errors used while converting.
        /// </summary>
        private List<Error> errors;

        /// <summary>
        /// Constructor. Receives an old request and converts it.
        /// </summary>
        /// <param name="oldRequest"></param>
        public SearchRequestConverter(SearchRequest oldRequest)
        {
            // The list must exist before convert runs, because convert's catch block adds to it.
            errors = new List<Error>();
            this.oldRequest = oldRequest;
            // Conversion happens eagerly here; a failure inside it does not reach the caller and
            // only shows up as an entry in errors.
            convert();
        }
        /// <summary>
        /// Simple getter method for CVSearchRequest
        /// </summary>
        /// <returns></returns>
        public CVSearchReq getNewRequest()
        {
            // Returns the same instance that AddQueryParameters, AddFilePath and
            // AddSearchForClient keep modifying, so later calls on this converter change a request
            // already handed out.
            return newRequest;
        }

        /// <summary>
        /// With this constructor errors and oldRequest stay unset; the public Add methods only
        /// touch newRequest, so they can still be used to extend the wrapped request.
        /// </summary>
        public SearchRequestConverter(CVSearchReq request)
        {
            newRequest = request;
        }

        /// <summary>
        /// A very basic Constructor to create a CVSearchRequest from scratch.
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="mode"></param>
        /// <param name="user"></param>
        /// <param name="startIndex"></param>
        /// <param name="pageSize"></param>
        public SearchRequestConverter(string keyword, SiteMode mode, string user, int startIndex, int pageSize)
        {
            newRequest = new CVSearchReq();
            CvAdvancedSearchGroup advSearchGrp = new CvAdvancedSearchGroup();
            newRequest.advSearchGrp = advSearchGrp;
            advSearchGrp.cvSearchKeyword = new CVSearchKeyword();
            advSearchGrp.cvSearchKeyword.keyword = keyword;
            newRequest.mode = mode;
            newRequest.userInformation = new UserInfo();
            newRequest.userInformation.userGuid = user;
            newRequest.searchProcessingInfo = new SearchProcessingInfo();
            // Non-positive page sizes fall back to 50: pageSize 0 or -3 gives 50, while pageSize
            // 20 stays 20.
            newRequest.searchProcessingInfo.pageSize = (uint)(pageSize > 0 ? pageSize : 50);
            // Negative start indexes are clamped to the first result: startIndex -5 gives offset
            // 0, startIndex 10 gives offset 10.
            newRequest.searchProcessingInfo.resultOffset = (long)(startIndex > -1 ? startIndex : 0);
        }

        /// <summary>
        /// Chains to the basic constructor, then limits results to the given content ids by putting
        /// a single CONTENTID field into the common group's filter.
        /// </summary>
        public SearchRequestConverter(string keyword, SiteMode mode, string user, int startIndex, int pageSize, List<string> documentIds) : this(keyword, mode, user, startIndex, pageSize)
        {
            //Create new  CVSearchGroup
            this.ensureSearchGroup(GroupName.COMMONGRP);
            FieldValue fieldDocIds = this.getFieldValue(documentIds, "CONTENTID");
            // OR lets a document match any one of the listed ids; getFieldValue defaults to AND.
            // The assignment below replaces the whole filter of commonFilter[0], which
            // ensureSearchGroup has just guaranteed exists.
            fieldDocIds.intraFieldOp = IRBooleanOperator.OR;
            //Add Filter with the Content DOC ID List - from Old Code ...
            newRequest.advSearchGrp.commonFilter[0].filter = new CVSearchFilter()
            {
                filters = new List<FieldValue> { fieldDocIds }
            };
        }

        /// <summary>
        /// Appends one SearchParameters per dictionary entry, with valtype left unset, unlike
        /// addParam. Nothing happens without a request or with a null or empty dictionary. Existing
        /// parameters with the same name are kept, and a second entry is added next to them.
        /// </summary>
        public void AddQueryParameters(Dictionary<string, string> queryParamList)
        {
            if (this.newRequest != null && queryParamList != null && queryParamList.Count > 0)
            {
                // The basic constructor creates searchProcessingInfo without a parameter list, so
                // the list is created on first use here.
                if (this.newRequest.searchProcessingInfo.queryParams == null)
                {
                    this.newRequest.searchProcessingInfo.queryParams = new List<SearchParameters>();
                }
                foreach (KeyValuePair<string, string> entry in queryParamList)
                {
                    SearchParameters sp = new SearchParameters();
                    sp.param = entry.Key;
                    sp.value = entry.Value;
                    this.newRequest.searchProcessingInfo.queryParams.Add(sp);
                }
            }
        }
        /// <summary>
        /// Method will go through all the fields received from the Old Code initial object SearchRequest.
        /// Each field will be converted to the new field.
        /// </summary>
        private void convert()
        {
            // A failure in any step skips every later step; if setSearchParameters throws, for
            // example, no field or discovery filters are built.
            try
            {
                // Only errors from the current conversion are kept.
                errors.Clear();

                // Any earlier request is discarded, so the conversion always starts from an empty
                // structure.
                this.newRequest = new CVSearchReq();
                CvAdvancedSearchGroup advSearchGrp = new CvAdvancedSearchGroup();
                newRequest.advSearchGrp = advSearchGrp;
                advSearchGrp.cvSearchKeyword = new CVSearchKeyword();
                // Converted requests always use SITE_6000, whereas the basic constructor takes the
                // mode as an argument.
                newRequest.mode = SiteMode.SITE_6000;

                // Without cFieldsAllUsers the request gets no request id, keyword or security
                // groups, and its keyword object keeps a null keyword.
                if (oldRequest.cFieldsAllUsers != null)
                {
                    newRequest.requestId = oldRequest.cFieldsAllUsers.searchRequestId;
                    advSearchGrp.cvSearchKeyword.keyword = oldRequest.cFieldsAllUsers.keyWords;
                    // Only the value 1 switches to raw querying; in that case the same keywords
                    // serve as both keyword and rawQuery.
                    if (oldRequest.cFieldsAllUsers.isRawQuery == 1)
                    {
                        advSearchGrp.modeOfQuerying = SearchMode.RAWQUERY;
                        advSearchGrp.rawQuery = oldRequest.cFieldsAllUsers.keyWords;
                    }
                    // Called only inside this check because setCVGalaxySecurityGroups reads
                    // cFieldsAllUsers without testing it for null.
                    this.setCVGalaxySecurityGroups();
                }

                // old code had the method that generates all the Parameters going within the generation of the Query
                setSearchParameters();

                // old code had the method that generates all the Parameters going within the SearchProcessingInfo
                setSearchProcessingInfo();

                // The common, file and email groups are created here only if some field actually
                // needs them; getGroup builds each group on first use.
                setFields();
                // Discovery filters depend on cFieldsAdminComp alone, so they are built even when
                // cFieldsAllUsers is null.
                this.setDiscoveryFilter();
            }
            catch (Exception ex)
            {                
                // The exception is turned into an Error and stored, not rethrown.
                errors.Add(Utils.ErrorUtil.buildError(ex));
            }
        }

        /// <summary>
        /// Method will set all fields of the query.
        /// It will interact with multiple other methods that will use the oldRequest.cFieldsAllUsers and oldRequest.appTypeSpecific files objects.
        /// </summary>
        private void setFields()
        {
            if (this.newRequest.advSearchGrp == null)
            {
                this.newRequest.advSearchGrp = new CvAdvancedSearchGroup();
            }

            // An empty list here is later treated by ensureSearchGroup like null and replaced with
            // a new list holding one group.
            if (this.newRequest.advSearchGrp.commonFilter == null)
            {
                this.newRequest.advSearchGrp.commonFilter = new List<CVSearchGroup>();
            }

            //Si oldRequest.cFieldsAllUsers es null, no hacemos nada ...
            if (oldRequest.cFieldsAllUsers != null)
            {
                //List of Tags
                List<string> tags = oldRequest.cFieldsAllUsers.tags;
                if (tags != null && tags.Count > 0)
                {
                    // All tags go into a single TAGS field that keeps getFieldValue's default AND
                    // between values, unlike the OR used for content ids and owners.
                    FieldValue fieldTags = this.getFieldValue(tags, "TAGS");
                    // Null comes back when every tag is null or empty, and then no field is added.
                    if (fieldTags != null)
                    {
                        this.getGroup(GroupName.COMMONGRP).filter.filters.Add(fieldTags);
                    }
                }

                //Set the Fields for the E-Mail filters ...
                this.setEmailFields();

                //Set the Fields for the File filters ...
                this.setFileFields();
            }
        }

        /// <summary>
        /// Turns the admin owner list and owner group list into separate discovery filters that
        /// share one mode, chosen from the email and file owner flags.
        /// </summary>
        private void setDiscoveryFilter()
        {
            if (oldRequest.cFieldsAdminComp != null)
            {
                // A list counts only if it is present and has at least one entry.
                bool ownerList = oldRequest.cFieldsAdminComp.ownerList != null && oldRequest.cFieldsAdminComp.ownerList.Count > 0;
                bool groupList = oldRequest.cFieldsAdminComp.ownerGroupList != null && oldRequest.cFieldsAdminComp.ownerGroupList.Count > 0;
                // The discovery list is created only when a filter will be added, because
                // buildDiscoveryFilter appends to it without checking for null.
                if (ownerList || groupList)
                {
                    //if some discovery fields have been added to the Now Search Request Initialize it
                    if (this.newRequest.advSearchGrp == null)
                    {
                        this.newRequest.advSearchGrp = new CvAdvancedSearchGroup();
                    }

                    if (this.newRequest.advSearchGrp.discoveryFilter == null)
                    {
                        this.newRequest.advSearchGrp.discoveryFilter = new List<CVDiscoveryFilter>();
                    }
                }

                // Each list gets its own CVDiscoveryFilter, so having both lists yields two
                // filters in the request.
                if (ownerList)
                {
                    this.buildDiscoveryFilter(oldRequest.cFieldsAdminComp.ownerList);
                }

                if (groupList)
                {
                    this.buildDiscoveryFilter(oldRequest.cFieldsAdminComp.ownerGroupList);
                }
            }
        }

        private void buildDiscoveryFilter(List<string> inputs)
        {
            // Owners are passed with an empty field name. Null comes back when every entry is null
            // or empty, and in that case no filter is added.
            FieldValue ownerField = this.getFieldValue(inputs, string.Empty);
            if (ownerField == null)
            {
                return;
            }
            // OR makes any listed owner match.
            ownerField.intraFieldOp = IRBooleanOperator.OR;
            CVDiscoveryFilter newDisFilter = new CVDiscoveryFilter();
            newDisFilter.filters = new List<FieldValue>();
            // Flag example for the mode below: email 1 and file 0 gives EMAIL, email 0 and file 2
            // gives FILE, and both 0 or both positive gives FILEANDEMAIL. A negative flag paired
            // with 0 matches no branch and leaves mode unassigned.
            newDisFilter.filters.Add(ownerField);

            //Set the Mode of the filter
            if ((oldRequest.cFieldsAdminComp.searchEmailOwners == 0 && oldRequest.cFieldsAdminComp.searchFileOwners == 0) ||
            (oldRequest.cFieldsAdminComp.searchEmailOwners > 0 && oldRequest.cFieldsAdminComp.searchFileOwners > 0))
            {
                // if none of the options have been selected, or if both have been selected
                // we are searching both files and email
                newDisFilter.mode = DiscoveryOptions.FILEANDEMAIL;
            }
            else if (oldRequest.cFieldsAdminComp.searchEmailOwners > 0)
            {
                // if only search email Owners is set to true, we are searching on email only
                newDisFilter.mode = DiscoveryOptions.EMAIL;
            }
            else if (oldRequest.cFieldsAdminComp.searchFileOwners > 0)
            {
                // if only search file Owners is set to true, we are searching on file only
                newDisFilter.mode = DiscoveryOptions.FILE;
            }

            //Finally add the filter
            this.newRequest.advSearchGrp.discoveryFilter.Add(newDisFilter);
        }

        /// <summary>
        /// Adds file filters to the single file group. This runs only from setFields, after
        /// cFieldsAllUsers has already been checked.
        /// </summary>
        private void setFileFields()
        {
            if (this.oldRequest.cFieldsAllUsers != null)
            {

                //File Filters - 1 Set - not based on applicationType
                if (this.oldRequest.cFieldsAllUsers.sizeRangeMax > 0 || this.oldRequest.cFieldsAllUsers.sizeRangeMin > 0)
                {
                    // If only one bound is set, the other goes in as "0"; min 100 with max 0
                    // yields the values "100" and "0".
                    long _min = oldRequest.cFieldsAllUsers.sizeRangeMin;
                    long _max = oldRequest.cFieldsAllUsers.sizeRangeMax;
                    // The range overload returns null only when both strings are empty, which a
                    // long's ToString never produces, so the add below needs no null check.
                    FieldValue fieldSize = this.getFieldValue(_min.ToString(), _max.ToString(), "SIZEINKB");
                    this.getGroup(GroupName.FILEGRP).filter.filters.Add(fieldSize);
                }
            }

            if (this.oldRequest.appTypeSpecific != null && this.oldRequest.appTypeSpecific.files != null)
            {
                //File Filters - 2 Set - based on applicationType
                GFilesQuery appTypeFile = this.oldRequest.appTypeSpecific.files;
                if (!string.IsNullOrEmpty(appTypeFile.fileName))
                {
                    // The name is known to be non-empty at this point, so getFieldValue returns a
                    // field here.
                    FieldValue fieldFile = this.getFieldValue(createList(appTypeFile.fileName), "FILE_NAME");
                    if (fieldFile != null)
                    {
                        this.getGroup(GroupName.FILEGRP).filter.filters.Add(fieldFile);
                    }
                }

                if (!string.IsNullOrEmpty(appTypeFile.folderPath))
                {
                    // The folder path goes in as a CI_URL value, the same field that AddFilePath
                    // uses.
                    FieldValue fieldPath = this.getFieldValue(createList(appTypeFile.folderPath), "CI_URL");
                    if (fieldPath != null)
                    {
                        this.getGroup(GroupName.FILEGRP).filter.filters.Add(fieldPath);
                    }
                }

                // A range is added only when both ends are nonzero and differ: from 100 with to
                // 100 is skipped, as is from 0. A from value later than to is passed through
                // unchanged.
                if (appTypeFile.modifiedFromDate != 0 && appTypeFile.modifiedToDate != 0 && appTypeFile.modifiedFromDate != appTypeFile.modifiedToDate)
                {
                    FieldValue fieldModified = this.getFieldValue(appTypeFile.modifiedFromDate.ToString(), appTypeFile.modifiedToDate.ToString(), "MODIFIEDTIME");
                    this.getGroup(GroupName.FILEGRP).filter.filters.Add(fieldModified);
                }
            }
        }

        /// <summary>
        /// Each non-empty email header field becomes its own field in the single email group, whose
        /// filter getGroup sets to AND between fields.
        /// </summary>
        private void setEmailFields()
        {
            if (this.oldRequest.appTypeSpecific != null && this.oldRequest.appTypeSpecific.eMail != null)
            {
                GEMailQuery email = this.oldRequest.appTypeSpecific.eMail;
                if (!string.IsNullOrEmpty(email.from))
                {
                    FieldValue fieldEmailFrom = this.getFieldValue(createList(email.from), "EMAIL_FROM");
                    if (fieldEmailFrom != null)
                    {
                        this.getGroup(GroupName.EMAILBODYHEADERGRP).filter.filters.Add(fieldEmailFrom);
                    }

                }

                if (!string.IsNullOrEmpty(email.subject))
                {
                    FieldValue fieldEmailSubject = this.getFieldValue(createList(email.subject), "EMAIL_SUBJECT");
                    if(fieldEmailSubject != null)
                    {
                        getGroup(GroupName.EMAILBODYHEADERGRP).filter.filters.Add(fieldEmailSubject);
                    }
                    
                }

                if(!string.IsNullOrEmpty(email.to))
                {
                    FieldValue fieldEmailTo = getFieldValue(createList(email.to), "EMAIL_TO");
                    if (fieldEmailTo != null)
                    {
                        getGroup(GroupName.EMAILBODYHEADERGRP).filter.filters.Add(fieldEmailTo);
                    }
                }

                if (!string.IsNullOrEmpty(email.cc))
                {
                    FieldValue fieldEmailCc = getFieldValue(createList(email.cc), "EMAIL_CC");
                    if (fieldEmailCc != null)
                    {
                        getGroup(GroupName.EMAILBODYHEADERGRP).filter.filters.Add(fieldEmailCc);
                    }
                }

                if(!string.IsNullOrEmpty(email.bcc))
                {
                    FieldValue fieldEmailBcc = getFieldValue(createList(email.bcc), "EMAIL_BCC");
                    if(fieldEmailBcc != null)
                    {
                        getGroup(GroupName.EMAILBODYHEADERGRP).filter.filters.Add(fieldEmailBcc);
                    }
                }

                if (!string.IsNullOrEmpty(email.attachmentName))
                {
                    FieldValue fieldAttachmentName = getFieldValue(createList(email.attachmentName), "EMAIL_ATTACHMENTNAME");
                    if (fieldAttachmentName != null)
                    {
                        getGroup(GroupName.EMAILBODYHEADERGRP).filter.filters.Add(fieldAttachmentName);
                    }
                }

                //email.recipient is a list of strings . .and Value should reflect that
                if (email.recipient != null && email.recipient.Count > 0)
                {
                    // All recipients form one multi-value field and keep the default AND between
                    // values.
                    FieldValue fieldRecepientList = getFieldValue(email.recipient, "EMAIL_RECIPIENTLIST");
                    if (fieldRecepientList != null)
                    {
                        getGroup(GroupName.EMAILBODYHEADERGRP).filter.filters.Add(fieldRecepientList);
                    }
                }

                // The same rule as for the modified-time range applies: both ends must be nonzero
                // and different.
                if(email.receiveFromDate != 0 && email.receiveToDate != 0 && email.receiveFromDate != email.receiveToDate)
                {
                    FieldValue fieldReceiveDate = getFieldValue(email.receiveFromDate.ToString(), email.receiveToDate.ToString(), "EMAIL_RECEIVED_TIME");
                    getGroup(GroupName.EMAILBODYHEADERGRP).filter.filters.Add(fieldReceiveDate);
                }
            }
        }

        private List<string> createList(string value)
        {
            return new List<string>() { value };
        }

        private void setSearchProcessingInfo()
        {
            // This runs before the early return, so even without cFieldsAllUsers the request has a
            // processing info with an empty parameter list.
            ensureSearchParamObject();

            if (this.oldRequest.cFieldsAllUsers == null)
            {
                return;
            }

            // The legacy paging values overwrite whatever is there, with no defaulting such as the
            // basic constructor's 50.
            newRequest.searchProcessingInfo.pageSize = oldRequest.cFieldsAllUsers.pageSize;
            newRequest.searchProcessingInfo.resultOffset = oldRequest.cFieldsAllUsers.fromResultOffset; 

            // LegacySearchSortName maps the legacy sort name, and the valtype that addParam looked
            // up is replaced with the literal phrase type.
            SearchParameters pSortFieldName = this.addParam("SORTFIELD");
            pSortFieldName.value = LegacySearchSortName.getNewSortName(oldRequest.cFieldsAllUsers.sortBy);
            pSortFieldName.valtype = SearchUtils.getLiteralPhraseValueType();

            SearchParameters pSortDirection = this.addParam("SORT_STYLE");
            // Any positive sortDirection means descending and 0 or below means ascending; 1 gives
            // the enum name DECENDING as the value.
            pSortDirection.value = oldRequest.cFieldsAllUsers.sortDirection > 0 ? SortDir.DECENDING.ToString() : SortDir.ASCENDING.ToString();
            pSortDirection.valtype = SearchUtils.getLiteralPhraseValueType();

            //Setup the userInformation.user-Name
            if(this.newRequest.userInformation == null)
            {
                // In the conversion path, userInformation is created only here.
                this.newRequest.userInformation = new UserInfo();
            }            
            newRequest.userInformation.userName = oldRequest.cFieldsAllUsers.userName;
        }

        /// <summary>
        /// Safe to call repeatedly; both parameter setters call it because addParam appends to
        /// queryParams without a null check.
        /// </summary>
        private void ensureSearchParamObject()
        {
            if (this.newRequest.searchProcessingInfo == null)
            {
                this.newRequest.searchProcessingInfo = new SearchProcessingInfo();
            }

            if (this.newRequest.searchProcessingInfo.queryParams == null)
            {
                this.newRequest.searchProcessingInfo.queryParams = new List<SearchParameters>();
            }
        }

        /// <summary>
        /// Each flag is added only when it is enabled, so a disabled option adds no parameter at
        /// all rather than a "false" one.
        /// </summary>
        private void setSearchParameters()
        {
            this.ensureSearchParamObject();

            if (oldRequest.cFieldsAllUsers != null)
            {
                if (oldRequest.cFieldsAllUsers.lemmatization == true)
                {
                    this.addParam("ENABLE_LEMMATIZATION").value = oldRequest.cFieldsAllUsers.lemmatization == true ? "true" : "false";
                }

                if (!string.IsNullOrEmpty(oldRequest.cFieldsAllUsers.language))
                {
                    this.addParam("LANGUAGE").value = oldRequest.cFieldsAllUsers.language;
                }

                if (oldRequest.cFieldsAllUsers.synonymSearch == true)
                {
                    this.addParam("ENABLE_SYNONYM").value = oldRequest.cFieldsAllUsers.synonymSearch == true ? "true" : "false";
                }
            }
        }

        /// <summary>
        /// Convenience method to add a new SearchParameter to the initial newRequest structure
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        private SearchParameters addParam(string paramName)
        {
            // The valtype comes from SearchUtils by parameter name, and callers may overwrite it.
            // queryParams must already exist, which ensureSearchParamObject guarantees.
            SearchParameters param = new SearchParameters();
            param.param = paramName;
            param.valtype = SearchUtils.getValueTypeForField(paramName);
            this.newRequest.searchProcessingInfo.queryParams.Add(param);
            return param;
        }

        /// <summary>
        /// Each group object receives an InterGroupOP - which is the AND or OR between each group
        /// File and Email are OR groups, Common Filter is an AND group
        /// </summary>
        /// <param name="group"></param>
        private CVSearchGroup ensureSearchGroup(GroupName group)
        {
            // At most one group exists per kind, and later calls return the first element. Only
            // COMMONGRP, FILEGRP and EMAILBODYHEADERGRP are handled; any other value leaves
            // searchGroup null before the assignments below.
            CVSearchGroup searchGroup = null;
            if (this.newRequest.advSearchGrp == null)
            {
                this.newRequest.advSearchGrp = new CvAdvancedSearchGroup();
            }

            if (group == GroupName.COMMONGRP)
            {
                //the user can once per call construct a new filter field. . no multiples per call
                if (this.newRequest.advSearchGrp.commonFilter == null || this.newRequest.advSearchGrp.commonFilter.Count == 0)
                {
                    //groups
                    this.newRequest.advSearchGrp.commonFilter = new List<CVSearchGroup>();
                    // This group becomes element 0, which every later call for the same kind
                    // reuses.
                    searchGroup = new CVSearchGroup();
                    this.newRequest.advSearchGrp.commonFilter.Add(searchGroup);
                }
                else
                {
                    searchGroup = this.newRequest.advSearchGrp.commonFilter[0];
                }
            }
            else if (group == GroupName.FILEGRP)
            {
                if (this.newRequest.advSearchGrp.fileFilter == null || this.newRequest.advSearchGrp.fileFilter.Count == 0)
                {
                    this.newRequest.advSearchGrp.fileFilter = new List<CVSearchGroup>();
                    searchGroup = new CVSearchGroup();
                    this.newRequest.advSearchGrp.fileFilter.Add(searchGroup);
                }
                else
                {
                    searchGroup = this.newRequest.advSearchGrp.fileFilter[0];
                }
            }
            else if (group == GroupName.EMAILBODYHEADERGRP)
            {
                if (this.newRequest.advSearchGrp.emailFilter == null || this.newRequest.advSearchGrp.emailFilter.Count == 0)
                {
                    this.newRequest.advSearchGrp.emailFilter = new List<CVSearchGroup>();
                    searchGroup = new CVSearchGroup();
                    this.newRequest.advSearchGrp.emailFilter.Add(searchGroup);
                }
                else
                {
                    searchGroup = this.newRequest.advSearchGrp.emailFilter[0];
                }
            }

            // The identifier, id and operator are reassigned on every call, including for a reused
            // group.
            searchGroup.groupIdentifier = group;

            //deprecated Id sent to the Back-End
            searchGroup.groupId = (int)group;

            if ((group == GroupName.EMAILBODYHEADERGRP) || (group == GroupName.FILEGRP))
            {
                searchGroup.interGroupOP = IRBooleanOperator.OR;
            }
            else
            {
                searchGroup.interGroupOP = IRBooleanOperator.AND;
            }

            return searchGroup;
        }

        /// <summary>
        /// Returns the group for a kind with a filter and filter list in place, ready for
        /// appending. interFilterOP is set to AND only when the filter is created here, so a filter
        /// built elsewhere, such as in the content-id constructor, keeps its own setting.
        /// </summary>
        public CVSearchGroup getGroup(GroupName group)
        {
            CVSearchGroup searchGroup = this.ensureSearchGroup(group);

            if (searchGroup.filter == null)
            {
                searchGroup.filter = new CVSearchFilter();
                searchGroup.filter.interFilterOP = IRBooleanOperator.AND;
            }

            if (searchGroup.filter.filters == null)
            {
                searchGroup.filter.filters = new List<FieldValue>();
            }

            return searchGroup;
        }

        /// <summary>
        /// Wraps one value in a list; the result is null when that value is null or empty.
        /// </summary>
        private FieldValue getFieldValue(string baseValue, string fieldFriendlyName)
        {
            List<string> baseValues = new List<string>();
            baseValues.Add(baseValue);
            return getFieldValue(baseValues, fieldFriendlyName);
        }

        private FieldValue getFieldValue(List<string> baseValues, string fieldFriendlyName)
        {
            // The flag ends true only for a non-empty list whose entries are all null or empty:
            // ["", null] gives null, ["", "a"] gives a field, and a null or empty list still gives
            // a field with no usable values.
            bool areAllValuesNull = false;
            if (baseValues != null && baseValues.Count > 0)
            {
                foreach (string value in baseValues)
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        areAllValuesNull = false;
                        break;
                    }
                    areAllValuesNull = true;
                }
            }

            if (areAllValuesNull)
            {
                return null;
            }

            FieldValue fieldValue = new FieldValue();
            fieldValue.fieldValues = new Value();
            // The caller's list object is stored as is, so later changes to that list appear in
            // the filter.
            fieldValue.fieldValues.values = baseValues;
            fieldValue.field = fieldFriendlyName;
            fieldValue.fieldValues.valtype = SearchUtils.getValueTypeForField(fieldFriendlyName);
            // AND is the default between values; callers that need any-of matching switch to OR.
            fieldValue.intraFieldOp = IRBooleanOperator.AND;
            return fieldValue;
        }

        /// <summary>
        /// Builds a two-value range, from first and then to. It returns null only when both ends
        /// are null or empty, and it asks getValueTypeForField for the type with an extra true
        /// argument.
        /// </summary>
        private FieldValue getFieldValue(string fromValue, string toValue, string fieldFriendlyName)
        {
            if (string.IsNullOrEmpty(toValue) && string.IsNullOrEmpty(fromValue))
            {
                return null;
            }
            FieldValue fieldValue = new FieldValue();
            fieldValue.field = fieldFriendlyName;
            fieldValue.fieldValues = new Value();
            fieldValue.fieldValues.values = new List<string>();
            fieldValue.fieldValues.valtype = SearchUtils.getValueTypeForField(fieldFriendlyName, true);
            fieldValue.fieldValues.values.Add(fromValue);
            fieldValue.fieldValues.values.Add(toValue);
            fieldValue.intraFieldOp = IRBooleanOperator.AND;
            return fieldValue;
        }

        private void setCVGalaxySecurityGroups()
        {
            GCFieldsAllUsers oldFields = this.oldRequest.cFieldsAllUsers;
            List<CVGalaxySecurityGroup> results = new List<CVGalaxySecurityGroup>();
            CVGalaxySecurityGroup newGroup = new CVGalaxySecurityGroup();
            newGroup.clients = new List<CVGalaxySecurityClient>();

            // The comparison ignores case: "Offline" gives DATAONLY_SEARCH and "ONLINE" gives
            // PRIMARY_SEARCH. Any other value, null included, leaves searchType unassigned.
            if (string.Compare("offline", this.oldRequest.cFieldsAllUsers.searchPrimarySecondary, true) == 0)
            {
                newGroup.searchType = CVSearchType.DATAONLY_SEARCH;
            }  
            else if (string.Compare("online", this.oldRequest.cFieldsAllUsers.searchPrimarySecondary, true) == 0)
            {
                newGroup.searchType = CVSearchType.PRIMARY_SEARCH;
            }
                
            CVGalaxySecurityClient tempClient = null;
            // Each positive client id gets its own entry carrying all the iDA ids as strings;
            // clients [3, 0, 5] with iDAs [2] produce clients 3 and 5, each with ["2"].
            if (oldFields.client != null && oldFields.client.Count > 0)
            {
                //Client is a list of String in the old Object - Create a list of Clients;
                foreach (int client in oldFields.client)
                {
                    if (client > 0)
                    {
                        tempClient = new CVGalaxySecurityClient();
                        tempClient.appTypeGroups = new List<string>();
                        tempClient.clientId = client;

                        if (oldFields.iDAs != null)
                        {
                            //IDA is a list of Strings in the old Object - Create a List of AppTypeGroups
                            foreach (int ida in oldFields.iDAs)
                            {
                                tempClient.appTypeGroups.Add(ida.ToString());
                            }
                        }

                        newGroup.clients.Add(tempClient);
                    }
                }
            }
            else if (oldFields.iDAs != null && oldFields.iDAs.Count > 0)
            {
                // This path is used only when there are no client ids, and it yields a single
                // entry holding every iDA id.
                tempClient = new CVGalaxySecurityClient();
                tempClient.appTypeGroups = new List<string>();
                //Setting clientId to "0" so AppMgr can process only the IDA Ids that match what I have under AppTypeGroups
                tempClient.clientId = 0;

                //IDA is a list of Strings in the old Object - Create a List of AppTypeGroups
                foreach (int ida in oldFields.iDAs)
                {
                    tempClient.appTypeGroups.Add(ida.ToString());
                }

                newGroup.clients.Add(tempClient);
            }

            // Without any client the group, and the searchType chosen for it, is dropped, and
            // galaxyFilter becomes an empty list.
            if (newGroup.clients.Count > 0)
            {
                results.Add(newGroup);
            }

            if (this.newRequest.advSearchGrp == null)
            {
                this.newRequest.advSearchGrp = new CvAdvancedSearchGroup();
            }
            // This replaces any existing galaxyFilter rather than appending to it, unlike
            // AddSearchForClient.
            this.newRequest.advSearchGrp.galaxyFilter = results;
        }

        /// <summary>
        /// First adds a client scope whose applicationType is PRIMARY_AND_SECONDARY_SEARCH, then,
        /// for a non-blank path, a CI_URL filter in the file group.
        /// </summary>
        public void AddFilePath(string clientName, string path)
        {
            AddSearchForClient(clientName, CVSearchType.PRIMARY_AND_SECONDARY_SEARCH);

            // Blank or whitespace-only paths add no filter; any other path makes getFieldValue
            // return a field.
            if (!string.IsNullOrWhiteSpace(path))
            {
                CVSearchGroup group = this.getGroup(GroupName.FILEGRP);
                FieldValue fileUrl = getFieldValue(path, "CI_URL");
                // Each call adds a separate CI_URL field to the same file group, and these fields
                // are combined by that filter's interFilterOP.
                fileUrl.intraFieldOp = IRBooleanOperator.OR;
                group.filter.filters.Add(fileUrl);
            }
        }

        public void AddSearchAllEmailsForClient(string clientName)
        {
            // The email type is passed on as the security group's applicationType.
            AddSearchForClient(clientName, CVSearchType.DATAONLY_EMAIL_SEARCH);
        }

        /// <summary>
        /// The given type goes into applicationType, while searchType is always DATAONLY_SEARCH. A
        /// blank clientName leaves clients unassigned. The request structure is created if it is
        /// missing, so this works after any constructor, and each call appends another security
        /// group.
        /// </summary>
        public void AddSearchForClient(string clientName,CVSearchType type)
        {
            CVGalaxySecurityGroup groupFilter = new CVGalaxySecurityGroup();
            groupFilter.applicationType = type; 
            groupFilter.searchType = CVSearchType.DATAONLY_SEARCH; 
            if (!string.IsNullOrWhiteSpace(clientName))
            {
                CVGalaxySecurityClient client = new CVGalaxySecurityClient();
                client.clientName = clientName;
                groupFilter.clients = new List<CVGalaxySecurityClient>();
                groupFilter.clients.Add(client);
            }
            if(this.newRequest == null)
            {
                this.newRequest = new CVSearchReq();
            }
            if(this.newRequest.advSearchGrp == null)
            {
                this.newRequest.advSearchGrp = new CvAdvancedSearchGroup();
            }
            if(this.newRequest.advSearchGrp.galaxyFilter == null)
            {
                this.newRequest.advSearchGrp.galaxyFilter = new List<CVGalaxySecurityGroup>();
            }
            this.newRequest.advSearchGrp.galaxyFilter.Add(groupFilter);
        }

    }
}
