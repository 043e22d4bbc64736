/*
 * Holds the settings shared by search queries. These include the keyword text in raw and filtered
 * form, paging, file size bounds, sorting, user and query type, option fields, and sets of client,
 * iDA, filter, search job, tag and tag-user values. A few setters apply rules on the way in:
 * keywords are filtered unless the query is raw, the file size bounds record whether they were
 * given, and a zero sampling increment becomes one. Collection members are filled through Insert
 * methods that skip duplicates, and getters hand out arrays or lazily created lists. As a
 * dmQueryBase, it accepts only SearchAppTypes as a child and pairs itself with
 * CommonFieldsXMLBuilder and CommonFieldsXMLParser.
 */
using System;
using System.Collections.Generic;
using System.Collections;


namespace DM2WebLib.Query_XML_Classes
{
    public class CommonFields : dmQueryBase
    {
        FastRequestSource _querySource;
        string _queryId;
        /// <summary>
        /// _keywordString is the text the query uses, filtered through FQL unless the query is raw.
        /// _origKeywordString keeps the text as given, so that toggling IsRawQuery can rebuild the
        /// form in use.
        /// </summary>
        string _keywordString;
        string _origKeywordString;
        bool _isRawQuery;
        SearchDataResidingOn _searchdata;
        ulong _startoffset;
        ulong _pageSize;
        /// <summary>
        /// The Specified flags are kept apart from the bound values, because a stored value alone
        /// cannot tell an unset minimum from a minimum set to zero.
        /// </summary>
        bool _sizeRangeMinSpecified;
        ulong _sizeRangeMinumum;
        bool _sizeRangeMaxSpecified;
        ulong _sizeRangeMaximum;
        SortFields _sortByField;
        SortDirection _sortDirection;
        string _fqUserName;
        QueryType _queryType;
        bool _searchHintRequired;
        ArrayList _clientList;
        ArrayList _filterList;
        ArrayList _iDAList;
        ulong _samplingIncrement;
        ulong _options;
        //This is a list of type strings because of the possibility
        // we might do an explicit check to notice search 
        // jobids that have been submitted
        List<string> _searchJobIdList;
        SearchJobOptionType _searchJobOption;
        List<string> _searchWithinResultsList;
        string _previousQuery;
        string _queryLanguage;
        List<string> _tagList;
        IntraFieldRelationOperator _tagListOperator;
        List<string> _TagUserPairList;
        IntraFieldRelationOperator _TagUserPairOperator;

        /// <summary>
        /// Defaults are a page size of 10, a sampling increment of 1 and no size bound specified.
        /// All other fields keep their type defaults, so every list field starts out null.
        /// </summary>
        public CommonFields()
        {
            this._sizeRangeMinSpecified = false;
            this._sizeRangeMaxSpecified = false;
            this._pageSize = 10;
            this._samplingIncrement = 1;   //Default value
        }
        public FastRequestSource QuerySource
        {
            set
            {
                this._querySource = value;
            }
            get
            {
                return this._querySource;
            }
        }
        public string QueryId
        {
            get
            {
                return this._queryId;
            }
            set
            {
                this._queryId = value;
            } 
        }
        public string KeyWords
        {
            get
            {
                return this._keywordString;
            }
            // The raw flag is read at the moment of assignment. Setting IsRawQuery after KeyWords
            // still gives the right text, because that setter recomputes it from the stored
            // original.
            set
            {
                if (this._isRawQuery == true)
                {
                    this._keywordString = value;
                }
                else
                {
                    this._keywordString = Utils.FQL.FilterInvalidFQLString(value);
                }
                this._origKeywordString = value;
            }
        }
        public bool IsRawQuery
        {
            set
            {
                // Switching the flag re-derives _keywordString from the original text: raw
                // restores it word for word, and non-raw runs it through FilterInvalidFQLString
                // again.
                this._isRawQuery = value;
                if(value == true)
                {
                    this._keywordString = this._origKeywordString;
                }
                else
                {
                    this._keywordString = Utils.FQL.FilterInvalidFQLString(this._origKeywordString);
                }
            }
            get
            {
                return this._isRawQuery;
            }
        }
        public SearchDataResidingOn SearchDataOn
        {
            set
            {
                this._searchdata = value;
            }
            get
            {
                return this._searchdata;
            }
        }
        public ulong StartOffset
        {
            set
            {
                this._startoffset = value;
            }
            get
            {
                return this._startoffset;
            }
        }
        public ulong PageSize
        {
            set
            {
                this._pageSize = value;
            }
            get
            {
                return this._pageSize;
            }
        }
        public ulong MinumumFileSize
        {
            get
            {
                return this._sizeRangeMinumum;
            }
            // Any assignment, including 0, marks the minimum as specified.
            set
            {
                this._sizeRangeMinumum = value;
                this._sizeRangeMinSpecified = true;
            }
        }
        public ulong MaximumFileSize
        {
            get
            {
                return this._sizeRangeMaximum;
            }
            set
            {
                // A maximum of 0 counts as no maximum and does not set the flag. Once a non-zero
                // value has set the flag, it stays set even if 0 is assigned later.
                this._sizeRangeMaximum = value;
                if(this._sizeRangeMaximum != 0)
                {
                    this._sizeRangeMaxSpecified = true;
                }
            }
        }
        public bool SizeRangeMinSpecified
        {
            get
            {
                return this._sizeRangeMinSpecified;
            }
        }
        public bool SizeRangeMaxSpecified
        {
            get
            {
                return this._sizeRangeMaxSpecified;
            }
        }
        public SortFields SortByField
        {
            set
            {
                this._sortByField = value;
            }
            get
            {
                return this._sortByField;
            }
        }
        public SortDirection SortDirection
        {
            set
            {
                this._sortDirection = value;
            }
            get
            {
                return this._sortDirection;
            }
        }

        public string UserNameFullyQualified
        {
            set
            {
                this._fqUserName = value;
            }
            get
            {
                return this._fqUserName;
            }
        }
        public QueryType Query_Type
        {
            set
            {
                this._queryType = value;
            }
            get
            {
                return this._queryType;
            }
        }

        public bool SearchHintIsRequired
        {
            set
            {
                this._searchHintRequired = value;
            }
            get
            {
                return this._searchHintRequired;
            }
        }

        public ulong[] Clients
        {
            get
            {
                // Returns null when no client was ever inserted. Otherwise it returns a new array
                // copied from the list, so changes to that array do not reach the query.
                if (this._clientList == null)
                {
                    return null;
                }
                return this._clientList.ToArray(typeof(ulong)) as ulong[];
            }
        }
        public ulong[] iDAs
        {
            get
            {
                if (_iDAList == null)
                {
                    return null;
                }
                return this._iDAList.ToArray(typeof(ulong)) as ulong[];
            }
        }
        public string[] Filters
        {
            get
            {
                if (this._filterList == null)
                {
                    return null;
                }
                return this._filterList.ToArray(typeof(string)) as string[];
            }
        }
        public ulong SamplingIncrement
        {
            set
            {
                // The value is unsigned, so only 0 reaches this branch, and it is raised to 1.
                if (value <= 0)
                {
                    _samplingIncrement = 1;
                }
                else
                {
                    _samplingIncrement = value;
                }
            }
            get
            {
                return this._samplingIncrement;
            }
        }
        public ulong Options
        {
            get
            {
                return this._options;
            }
            set
            {
                this._options = value;
            }
        }
        /// <summary>
        /// Job ids are stored as strings and converted on each read with
        /// Utils.CollectionUtils.StringToUlong. Null is returned when none were inserted, and each
        /// read builds a new array.
        /// </summary>
        public ulong[] SearchJobIdList
        {
            get
            {
                List<ulong> searchJobIdList = null;
                if (this._searchJobIdList == null)
                {
                    return null;
                }

                searchJobIdList = this._searchJobIdList.ConvertAll<ulong>(Utils.CollectionUtils.StringToUlong);
                return searchJobIdList.ToArray();
            }
        }

        /// <summary>
        /// Returns the stored list itself, which stays null until the first call to
        /// InsertSearchJobId or InsertSearchJobIdString.
        /// </summary>
        public List<string> JobIdList
        {
            get
            {
                return this._searchJobIdList;
            }
        }

        public SearchJobOptionType SearchJobOption
        {
            set
            {
                this._searchJobOption = value;
            }
            get
            {
                return this._searchJobOption;
            }
        }
        public string PreviousQuery
        {
            set
            {
                this._previousQuery = value;
            }
            get
            {
                return this._previousQuery;
            }
        }
        public List<string> SearchWithinResultsList
        {
            set
            {
                this._searchWithinResultsList = value;
            }
            // The list is created empty on first read, so callers always get a list they can add
            // to. The setter may store null, which the next read replaces with an empty list.
            get
            {
                if (this._searchWithinResultsList == null)
                {
                    this._searchWithinResultsList = new List<string>();
                }

                return this._searchWithinResultsList;
            }
        }
        /// <summary>
        /// Specifies the requested keywords language. Valid language values are present in RFC 5646.
        /// </summary>
        public string QueryLanguage
        {
            set
            {
                this._queryLanguage = value;
            }
            get
            {
                return this._queryLanguage;
            }
        }

        /// <summary>
        /// Created lazily on first read, like TagUserPairList below. Items added straight to the
        /// returned list bypass the duplicate check that InsertTag performs.
        /// </summary>
        public List<string> TagList
        {
            get
            {
                if (this._tagList == null)
                {
                    this._tagList = new List<string>();
                }
                return this._tagList;
            }
        }

        public List<string> TagUserPairList
        {
            get
            {
                if (this._TagUserPairList == null)
                {
                    this._TagUserPairList = new List<string>();
                }
                return this._TagUserPairList;
            }
        }

        public IntraFieldRelationOperator TagOperator
        {
            set
            {
                this._tagListOperator = value;
            }

            get
            {
                return this._tagListOperator;
            }
        }

        public IntraFieldRelationOperator TagUserPairOperator
        {
            set
            {
                this._TagUserPairOperator = value;
            }

            get
            {
                return this._TagUserPairOperator;
            }
        }

        /// <summary>
        /// Only an exact SearchAppTypes child, matched by runtime type name, is accepted; any other
        /// child is reported as an error.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            
            if (queryStructure.GetType().ToString() == typeof(SearchAppTypes).ToString())
            {
                return ValidationReturnTypes.acceptable;

            }
            return ValidationReturnTypes.error;
        }

        /// <summary>
        /// This always returns true, because a newly constructed builder is not null.
        /// </summary>
        protected override bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new CommonFieldsXMLBuilder();
            if (xmlbuilder != null)
            {
                return true;
            }
            return false;

        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new CommonFieldsXMLParser();
            if (xmlParser != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A minimum above the maximum is rejected unless the maximum is 0, which counts as no
        /// upper bound. For example, min 100 with max 50 fails, min 100 with max 0 passes, and min
        /// 50 with max 100 passes.
        /// </summary>
        protected override bool ValidatePrivateData()
        {
            if (this.MinumumFileSize > this.MaximumFileSize)
            {
                if (this.MaximumFileSize == 0)
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
            return false;
        }

        /// <summary>
        /// SearchAppTypes is the one known child, and it is optional; every other type is reported
        /// as not optional.
        /// </summary>
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            /*At this level we do not need any mandatory subnode. Common Field Using back end
             * administrator will have subnode however the common field from the front end 
             * service do not require this as of now.*/
            if (nodeType.ToString() == typeof(SearchAppTypes).ToString())
            {
                return true;
            }
            /* for all other elements we do not hold any valid objects and is not aware 
             * of their existance and their nature*/
            return false;

        }

        /// <summary>
        /// Each element is unboxed and compared by value, and the item is added only if no match
        /// was found; a duplicate returns false. Every element must be a boxed ulong, or the
        /// unboxing cast throws InvalidCastException.
        /// </summary>
        bool Insert(ref ArrayList itemList, ulong item)
        {
            bool existing = false;
            foreach (object e in itemList)
            {
                existing = ((ulong)e == item);
                if (existing == true)
                {
                    break;
                }
            }
            if (existing)
            {
                return false;
            }
            itemList.Add(item);
            return true;
            
        }
        /// <summary>
        /// Duplicates are found with an invariant-culture, case-insensitive comparison, so "Abc" is
        /// rejected when "abc" is present. Null entries in the list are skipped during the scan.
        /// Returns true when the item was added.
        /// </summary>
        bool Insert(ref ArrayList itemList, string item)
        {
            bool existing = false;
            foreach (string e in itemList)
            {
                if (e != null)
                {
                    existing = (e.Equals(item, StringComparison.InvariantCultureIgnoreCase));
                    if (existing == true)
                    {
                        break;
                    }
                }
            }
            if (existing)
            {
                return false;
            }
            itemList.Add(item);
            return true;

        }

        /// <summary>
        /// The list is created on the first insert, which is why Clients returns null until then;
        /// InsertIDA and InsertFilter follow the same pattern.
        /// </summary>
        public bool InsertClient(ulong clientId)
        {
            if (this._clientList == null)
            {
                this._clientList = new ArrayList();
            }
            return this.Insert(ref this._clientList, clientId);
        }

        public bool InsertIDA(ulong iDA)
        {
            if (this._iDAList == null)
            {
                this._iDAList = new ArrayList();
            }
            return this.Insert(ref this._iDAList, iDA);
        }

        public bool InsertFilter(string filterString)
        {
            if (this._filterList == null)
            {
                this._filterList = new ArrayList();
            }
            return this.Insert(ref this._filterList, filterString);
        }

        /// <summary>
        /// The list is created on first use, and the result of CollectionUtils.Insert, given a
        /// current-culture, case-insensitive comparer, is returned.
        /// </summary>
        public bool InsertSearchJobIdString(string searchJobId)
        {
            Utils.CustomStringComparer dummyComparer = new Utils.CustomStringComparer(StringComparison.CurrentCultureIgnoreCase);
            if (this._searchJobIdList == null)
            {
                this._searchJobIdList = new List<string>();
            }
            return Utils.CollectionUtils.Insert<string, Utils.CustomStringComparer>(this._searchJobIdList, searchJobId, dummyComparer);
        }
        /// <summary>
        /// The number is stored as its decimal string, so InsertSearchJobId(42) and
        /// InsertSearchJobIdString("42") both store "42" in the same shared list.
        /// </summary>
        public bool InsertSearchJobId(ulong searchJobId)
        {
            Utils.CustomStringComparer dummyComparer = new Utils.CustomStringComparer(StringComparison.CurrentCultureIgnoreCase);
            if (this._searchJobIdList == null)
            {
                this._searchJobIdList = new List<string>();
            }
            return Utils.CollectionUtils.Insert<string, Utils.CustomStringComparer>(this._searchJobIdList, searchJobId.ToString(), dummyComparer);
        }

        /// <summary>
        /// Tags use the same lazily created list and comparer pattern as the job id inserts, and
        /// InsertTagUserPair below does the same.
        /// </summary>
        public bool InsertTag(string tag)
        {
            Utils.CustomStringComparer dummyComparer = new Utils.CustomStringComparer(StringComparison.CurrentCultureIgnoreCase);
            if (this._tagList == null)
            {
                this._tagList = new List<string>();
            }
            return Utils.CollectionUtils.Insert<string, Utils.CustomStringComparer>(this._tagList, tag, dummyComparer);
        }

        public bool InsertTagUserPair(string tagUserPair)
        {
            Utils.CustomStringComparer dummyComparer = new Utils.CustomStringComparer(StringComparison.CurrentCultureIgnoreCase);
            if (this._TagUserPairList == null)
            {
                this._TagUserPairList = new List<string>();
            }
            return Utils.CollectionUtils.Insert<string, Utils.CustomStringComparer>(this._TagUserPairList, tagUserPair, dummyComparer);
        }
    }

}
