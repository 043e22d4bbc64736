/*
 * Extension helpers for search requests, index-server lists, name/value message maps,
 * index-operation responses and aggregate exceptions. Most filter helpers are layered overloads.
 * The request overload walks emailFilter, fileFilter and commonFilter. Each group overload checks
 * the group's single filter before its filters list, and each filter overload scans its FieldValue
 * entries. Get, Append and IsFilterPresent stop at the first hit, while GetFilterValues merges
 * within a group list and Remove touches every level. The Add* helpers on a request first build
 * any missing containers and then write into the first fileFilter group.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DM2ContentIndexingMsg;
using DM2WebLib.Utils;

namespace DM2WebLib.CustomGen
{
    public static class CustomExtensionCommon
    {
        /// <summary>
        /// If items is null or empty, source is left unchanged. Otherwise items is enumerated once
        /// by Count() and again by ToList() before the append.
        /// </summary>
        public static void AddSafeRange<TSource>(this List<TSource> source, IEnumerable<TSource> items)
        {
            if (items != null && items.Count() > 0)
            {
                source.AddRange(items?.ToList());
            }
        }

        /// <summary>
        /// Lazily yields the first element seen for each key, in source order, and does nothing
        /// until enumerated. For example, keying ["a","bb","c"] by length yields "a" and "bb",
        /// because "c" repeats the key 1.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// The chunk count is the ceiling of Count/size. For 10 items with size 4 that is
        /// ceiling(2.5) = 3, giving lists of 4, 4 and 2 items. Each chunk is a new list built by
        /// Skip/Take from the start of source, and an empty source yields no chunks.
        /// </summary>
        public static IEnumerable<List<T>> Partition<T>(this IList<T> source, Int32 size)
        {
            for (int i = 0; i < Math.Ceiling(source.Count / (Double)size); i++)
                yield return new List<T>(source.Skip(size * i).Take(size));
        }

        /// <summary>
        /// The name match here is exact and case-sensitive, unlike the NameValueMaps helpers below.
        /// The first matching entry wins, and null is returned when none matches.
        /// </summary>
        public static string GetCustomProperty(this GResultItem item, string field)
        {
            return item.customProperties.nameValues.FirstOrDefault(nv => nv.name == field)?.value;
        }

        /// <summary>
        /// Finds the first entry whose name matches field ignoring case, then converts it through
        /// the single-map GetValue. A conversion exception is swallowed, so the method returns
        /// false with result left at default. For example, a value of "abc" read as int throws
        /// FormatException and gives false. A null map or null list also gives false.
        /// </summary>
        public static bool TryGetValue<T>(this NameValueMaps input, string field, out T result)
        {
            var ret = false;
            result = default;

            var res = input?.nameValues?.FirstOrDefault(v => string.Equals(v.name, field, StringComparison.InvariantCultureIgnoreCase));
            if (res != null)
            {
                try
                {
                    // The found entry's name already matches field under the same comparison, so
                    // the single-map GetValue does convert rather than fall back to default.
                    result = res.GetValue<T>(field);
                    ret = true;
                }
                catch (Exception)
                {
                }
            }
            return ret;
        }

        /// <summary>
        /// Uses the same lookup as TryGetValue, but conversion exceptions propagate to the caller.
        /// A missing entry or a null map returns default(T), for example 0 for int.
        /// </summary>
        public static T GetValue<T>(this NameValueMaps input, string field)
        {
            var ret = input?.nameValues?.FirstOrDefault(v => string.Equals(v.name, field, StringComparison.InvariantCultureIgnoreCase));
            if (ret != null)
            {
                return ret.GetValue<T>(field);
            }
            return default;
        }
        /// <summary>
        /// Converts only when this map's own name matches field ignoring case, and returns
        /// default(T) otherwise. Convert.ChangeType parses the string value, so "42" becomes 42 for
        /// int and "True" becomes true for bool. A null value with a value-type T throws
        /// InvalidCastException.
        /// </summary>
        public static T GetValue<T>(this NameValueMap input, string field)
        {
            T result = default;
            if (string.Equals(input.name, field, StringComparison.InvariantCultureIgnoreCase))
            {
                result = (T)Convert.ChangeType(input.value, typeof(T));
            }
            return result;
        }
        /// <summary>
        /// Returns the multi-value list of the first entry whose name matches ignoring case, or
        /// null if none matches. The list returned is the entry's own instance, so changing it
        /// changes the map.
        /// </summary>
        public static List<string> GetValues(this NameValueMaps input, string field)
        {
            return input?.nameValues?.FirstOrDefault(nv => string.Equals(nv.name, field, StringComparison.InvariantCultureIgnoreCase))?.values;
        }
        /// <summary>
        /// Always appends a new entry, even when the name already exists. Every lookup in this
        /// class returns the first match, so a later duplicate is never read. The value is stored
        /// as its ToString() text, and null stays null.
        /// </summary>
        public static void AddValue<T>(this NameValueMaps input, string field, T value)
        {
            input.nameValues = input.nameValues ?? new List<NameValueMap>();

            input.nameValues.Add(new NameValueMap {
                    name = field, 
                    value = value != null ? value.ToString() : null
                }                
            );
        }
        /// <summary>
        /// Stores a copied list in the values member, not in value. It is therefore read back
        /// through GetValues; GetValue on the same name converts the single value member, not this
        /// list.
        /// </summary>
        public static void AddValues(this NameValueMaps input, string field, IEnumerable<string> values)
        {
            input.nameValues = input.nameValues ?? new List<NameValueMap>();

            input.nameValues.Add(new NameValueMap
            {
                name = field,
                values = values != null ? values.ToList() : null
            }
            );
        }

        /// <summary>
        /// Builds a new CIServer by assigning each listed member from the source. A member not
        /// listed here keeps its default in the copy. Reference-typed members end up pointing at
        /// the same objects as the source.
        /// </summary>
        public static CIServer Clone(this CIServer sourceServer)
        {
            return new CIServer
            {
                backupSetType = sourceServer.backupSetType,
                basePort = sourceServer.basePort,
                ccn = sourceServer.ccn,
                cIServerURL = sourceServer.cIServerURL,
                clientId = sourceServer.clientId,
                clientName = sourceServer.clientName,
                cloudID = sourceServer.cloudID,
                collections = sourceServer.collections,
                context = sourceServer.context,
                credentials = sourceServer.credentials,
                engineID = sourceServer.engineID,
                engineName = sourceServer.engineName,
                entityGUID = sourceServer.entityGUID,
                entityType = sourceServer.entityType,
                hostName = sourceServer.hostName,
                indexServerClientId = sourceServer.indexServerClientId,
                internalCloudName = sourceServer.internalCloudName,
                serverType = sourceServer.serverType,
                type = sourceServer.type,
                version = sourceServer.version,
                schemaVersion = sourceServer.schemaVersion
            };
        }

        /// <summary>
        /// Returns true when every server is SOLR_CLOUD. Otherwise it is true only if every server
        /// has schemaVersion 2. For example, [SOLR_CLOUD with version 1, another type with version
        /// 2] is not all cloud and not all version 2, so it returns false. An empty list returns
        /// true.
        /// </summary>
        public static bool IsV2Schema(this List<CIServer> servers)
        {
            return !servers.All(s => s.serverType == CloudServerType.SOLR_CLOUD) ? servers.All(s => s.schemaVersion == 2) : true;
        }

        /// <summary>
        /// Only the first server is examined. An empty list, or a null or empty URL, gives false. A
        /// SOLR_MASTER_SHARD server with a URL gives true without any parsing.
        /// </summary>
        public static bool HasCollectionName(this List<CIServer> servers)
        {
            var ret = false;
            if (servers.Count > 0 && !string.IsNullOrEmpty(servers[0].cIServerURL))
            {
                if (servers[0].serverType == CloudServerType.SOLR_MASTER_SHARD)
                {
                    ret = true;
                }
                else
                {
                    // The collection name is the text after the last "/solr/". A URL ending in
                    // "…/solr/coll1" yields "coll1" and returns true. A URL ending in "…/solr/",
                    // or one with no "/solr/" at all, yields nothing and returns false.
                    var delimiter = "/solr/";
                    string collectionName = null;
                    var solrPosition = servers[0].cIServerURL?.LastIndexOf(delimiter) ?? -1;
                    if (solrPosition != -1)
                    {
                        collectionName = servers[0].cIServerURL.Substring(solrPosition + delimiter.Length);
                    }

                    ret = !string.IsNullOrEmpty(collectionName);
                }
            }

            return ret;
        }

        /// <summary>
        /// Flattening unwraps nested AggregateExceptions, so each leaf exception is logged once in
        /// full. It is followed by a level-1 debug line that carries the ErrorCode for a
        /// CustomException, or UNKNOWN_EXCEPTION for any other type.
        /// </summary>
        public static void Log(this AggregateException ae, string caller)
        {
            foreach (var ex in ae?.Flatten().InnerExceptions)
            {
                LogUtil.getLogger().logException(caller, ex);
                if (ex is CustomException ce)
                {
                    LogUtil.getLogger().DebugLvl(caller, 1, $"AggregateException InnerException :{ce.ErrorCode} - [{ex.Message}]");
                }
                else
                {
                    LogUtil.getLogger().DebugLvl(caller, 1, $"AggregateException InnerException :UNKNOWN_EXCEPTION - [{ex.Message}]");
                }
            }
        }

        /// <summary>
        /// A null request, a null advSearchGrp, or an unknown mode all resolve to Keyword. This is
        /// the same default that IsSet applies.
        /// </summary>
        public static ComplianceSearchMode GetComplianceSearchMode(this CVSearchReq req)
        {
            var searchMode = req?.advSearchGrp?.searchMode ?? ComplianceSearchMode.unknown;
            return searchMode != ComplianceSearchMode.unknown ? searchMode : ComplianceSearchMode.Keyword;
        }

        /// <summary>
        /// Treats the modes as bit flags, after first mapping unknown to Keyword. It returns true
        /// when any bit of inputMode is also set in searchMode. A combined mode that includes
        /// Keyword therefore answers true for Keyword.
        /// </summary>
        public static bool IsSet(this ComplianceSearchMode searchMode, ComplianceSearchMode inputMode)
        {
            if (searchMode == ComplianceSearchMode.unknown)
            {
                searchMode = ComplianceSearchMode.Keyword;
            }

            return (searchMode & inputMode) > 0;
        }

        /// <summary>
        /// The field match is exact and case-sensitive, and null entries are skipped through the
        /// null-conditional. A null or empty list returns false.
        /// </summary>
        public static bool IsFieldPresent(this List<FieldValue> fieldValues, string field)
        {
            var flag = false;

            if (fieldValues?.Count > 0)
            {
                foreach (var fv in fieldValues)
                {
                    if (fv?.field == field)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            return flag;
        }

        public static bool IsFilterPresent(this CVSearchFilter searchFilter, string field)
        {
            var flag = false;
            if (searchFilter != null && searchFilter.filters?.Count > 0)
            {
                flag = searchFilter.filters.IsFieldPresent(field);
            }

            return flag;
        }

        /// <summary>
        /// Null filter entries are skipped, and the loop stops at the first filter that holds the
        /// field.
        /// </summary>
        public static bool IsFilterPresent(this List<CVSearchFilter> searchFilters, string field)
        {
            var flag = false;

            if (searchFilters?.Count > 0)
            {
                foreach (var searchFilter in searchFilters)
                {
                    if (searchFilter != null)
                    {
                        flag = searchFilter.IsFilterPresent(field);
                        if (flag)
                        {
                            break;
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Each group's single filter is checked before its filters list. The loop breaks as soon
        /// as flag becomes true, so flag is still false when a later group starts.
        /// </summary>
        public static bool IsFilterPresent(this List<CVSearchGroup> searchGroups, string field)
        {
            var flag = false;

            if (searchGroups?.Count > 0)
            {
                foreach (var sg in searchGroups)
                {
                    if (sg.filter != null)
                    {
                        flag = sg.filter.IsFilterPresent(field);
                    }

                    if (!flag && sg != null && sg.filters?.Count > 0)
                    {
                        flag = sg.filters.IsFilterPresent(field);
                    }

                    if (flag)
                    {
                        break;
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// Checks commonFilter first, then emailFilter, then fileFilter, stopping at the first
        /// group that has the field. GetFilterValues, AppendFilterValues and GetFieldValue use a
        /// different order that starts with emailFilter.
        /// </summary>
        public static bool IsFilterPresent(this CVSearchReq searchReq, string field)
        {
            var flag = searchReq?.advSearchGrp?.commonFilter?.IsFilterPresent(field) ?? false;

            if (!flag)
            {
                flag = searchReq?.advSearchGrp?.emailFilter?.IsFilterPresent(field) ?? false;
            }

            if (!flag)
            {
                flag = searchReq?.advSearchGrp?.fileFilter?.IsFilterPresent(field) ?? false;
            }

            return flag;
        }

        /// <summary>
        /// The parameter name is compared ignoring case. A null or empty list returns false.
        /// </summary>
        public static bool IsParamPresent(this List<SearchParameters> queryParams, string paramName)
        {
            var idx = -1;
            if (queryParams?.Count > 0)
            {
                idx = queryParams.FindIndex(qp => string.Compare(qp.param, paramName, true) == 0);
            }

            return idx >= 0;
        }

        /// <summary>
        /// Uses the first parameter whose name matches ignoring case. Convert.ToBoolean accepts
        /// "true" or "False" in any case and turns a null value into false, but throws
        /// FormatException on any other text. A missing parameter returns defaultValue.
        /// </summary>
        public static bool GetParamBoolValue(this List<SearchParameters> queryParams, string paramName, bool defaultValue)
        {
            var result = defaultValue;
            if (queryParams?.Count > 0)
            {
                foreach (var qp in queryParams)
                {
                    if (string.Compare(qp.param, paramName, true) == 0)
                    {
                        result = Convert.ToBoolean(qp.value);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Collects values from every FieldValue with this exact field name, not only the first
        /// one, and keeps their order. The result is never null, though it may be empty.
        /// </summary>
        public static List<string> GetFilterValues(this CVSearchFilter searchFilter, string field)
        {
            var values = new List<string>();

            if (searchFilter.filters?.Count > 0)
            {
                foreach (var f in searchFilter.filters)
                {
                    if (f.field == field && f.fieldValues?.values?.Count > 0)
                    {
                        values.AddRange(f.fieldValues.values.Select(v => v));
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// The values list is copied into a new list, so editing the clone's values leaves the
        /// original untouched. Null or empty source values become an empty list. Members that are
        /// not listed take their defaults.
        /// </summary>
        public static FieldValue Clone(this FieldValue fv)
        {
            var values = new List<string>();

            if (fv.fieldValues?.values?.Count > 0)
            {
                values = fv.fieldValues.values.ToList();
            }

            return new FieldValue
            {
                field = fv.field,
                useCaching = fv.useCaching,
                groupType = fv.groupType,
                intraFieldOp = fv.intraFieldOp,
                fieldValues = new Value
                {
                    values = values
                }
            };
        }

        /// <summary>
        /// Concatenates matching values from every filter in list order, returning an empty list
        /// when there are none.
        /// </summary>
        public static List<string> GetFilterValues(this List<CVSearchFilter> searchFilters, string field)
        {
            var values = new List<string>();

            if (searchFilters?.Count > 0)
            {
                searchFilters.ForEach(filter =>
                {
                    var fieldValues = filter.GetFilterValues(field);
                    if (fieldValues?.Count > 0)
                    {
                        values.AddRange(fieldValues);
                    }
                });
            }

            return values;
        }

        /// <summary>
        /// For each group, the single filter's values are used, and the filters list is consulted
        /// only when the single filter yields nothing. Results from all groups are then merged.
        /// </summary>
        public static List<string> GetFilterValues(this List<CVSearchGroup> searchGroups, string field)
        {
            var values = new List<string>();

            foreach(var group in searchGroups)
            {
                List<string> fieldValues = null;

                if(group.filter != null)
                {
                    fieldValues = group.filter.GetFilterValues(field);
                }

                if (fieldValues == null || fieldValues.Count == 0)
                {
                    if (group.filters?.Count > 0)
                    {
                        fieldValues = group.filters.GetFilterValues(field);
                    }
                }

                if (fieldValues?.Count > 0)
                {
                    values.AddRange(fieldValues);
                }
            }

            return values;
        }

        /// <summary>
        /// Tries emailFilter, then fileFilter, then commonFilter, and returns the first non-empty
        /// result without merging the three groups. If every group is missing, the result is null;
        /// otherwise it may be an empty list.
        /// </summary>
        public static List<string> GetFilterValues(this CVSearchReq searchRequest, string fieldName)
        {
            var values = searchRequest?.advSearchGrp?.emailFilter?.GetFilterValues(fieldName);

            if (values == null || values.Count == 0)
            {
                values = searchRequest?.advSearchGrp?.fileFilter?.GetFilterValues(fieldName);
            }

            if (values == null || values.Count == 0)
            {
                values = searchRequest?.advSearchGrp?.commonFilter?.GetFilterValues(fieldName);
            }

            return values;
        }

        /// <summary>
        /// Appends to the first FieldValue with this exact field, creating its Value and values
        /// list if they are missing. When no entry has the field, nothing is created and the method
        /// returns false.
        /// </summary>
        public static bool AppendFilterValues(this CVSearchFilter searchfilter, string field, List<string> values)
        {
            var added = false;
            if(searchfilter != null && searchfilter.filters?.Count > 0)
            {
                var fv = searchfilter.filters.Find(f => f.field == field);
                if(fv != null)
                {
                    fv.fieldValues = fv.fieldValues ?? new Value();
                    fv.fieldValues.values = fv.fieldValues.values ?? new List<string>();
                    fv.fieldValues.values.AddRange(values);
                    added = true;
                }
            }

            return added;
        }

        /// <summary>
        /// Stops at the first filter that accepted the values, so they are appended only once.
        /// </summary>
        public static bool AppendFilterValues(this List<CVSearchFilter> searchfilters, string field, List<string> values)
        {
            var flag = false;

            foreach (var filter in searchfilters)
            {
                flag = filter.AppendFilterValues(field, values);
                if(flag)
                {
                    break;
                }
            }
            return flag;
        }

        /// <summary>
        /// Within a group the single filter is tried before the filters list. The loop ends at the
        /// first success, so the values land in exactly one place.
        /// </summary>
        public static bool AppendFilterValues(this List<CVSearchGroup> searchGroups, string field, List<string> values)
        {
            var flag = false;

            foreach (var group in searchGroups)
            {
                if (group.filter != null)
                {
                    flag = group.filter.AppendFilterValues(field, values);
                }

                if (!flag)
                {
                    if (group.filters?.Count > 0)
                    {
                        flag = group.filters.AppendFilterValues(field, values);
                    }
                }

                if (flag)
                {
                    break;
                }
            }

            return flag;
        }

        /// <summary>
        /// Tries emailFilter, then fileFilter, then commonFilter. The values are appended only in
        /// the first group that already holds the field.
        /// </summary>
        public static bool AppendFilterValues(this CVSearchReq searchRequest, string fieldName, List<string> values)
        {
            var flag = searchRequest?.advSearchGrp?.emailFilter?.AppendFilterValues(fieldName, values) ?? false;

            if (!flag)
            {
                flag = searchRequest?.advSearchGrp?.fileFilter?.AppendFilterValues(fieldName, values) ?? false;
            }

            if (!flag)
            {
                flag = searchRequest?.advSearchGrp?.commonFilter?.AppendFilterValues(fieldName, values) ?? false;
            }

            return flag;
        }

        /// <summary>
        /// Returns the first entry with the exact field name, or null. A null filters list also
        /// gives null.
        /// </summary>
        public static FieldValue GetFieldValue(this CVSearchFilter searchfilter, string fieldName)
        {
            return searchfilter.filters?.Find(fv => fv.field == fieldName);
        }

        public static FieldValue GetFieldValue(this List<CVSearchFilter> searchfilters, string fieldName)
        {
            FieldValue retFV = null;

            foreach (var filter in searchfilters)
            {
                retFV = filter.GetFieldValue(fieldName);
                if (retFV != null)
                {
                    break;
                }
            }

            return retFV;
        }

        /// <summary>
        /// Within a group the single filter is tried before the filters list. The loop breaks on
        /// the first non-null result, so retFV is still null when each later group starts.
        /// </summary>
        public static FieldValue GetFieldValue(this List<CVSearchGroup> searchgroups, string fieldName)
        {
            FieldValue retFV = null;

            foreach (var group in searchgroups)
            {
                if (group.filter != null)
                {
                    retFV = group.filter.GetFieldValue(fieldName);
                }

                if (retFV == null)
                {
                    if (group.filters?.Count > 0)
                    {
                        retFV = group.filters.GetFieldValue(fieldName);
                    }
                }

                if (retFV != null)
                {
                    break;
                }
            }

            return retFV;
        }

        /// <summary>
        /// Uses the same emailFilter, fileFilter, commonFilter order as GetFilterValues and
        /// AppendFilterValues. The returned instance is live, so changing it changes the request.
        /// </summary>
        public static FieldValue GetFieldValue(this CVSearchReq searchRequest, string fieldName)
        {
            FieldValue ret = null;

            ret = searchRequest?.advSearchGrp?.emailFilter?.GetFieldValue(fieldName);

            if(ret == null)
            {
                ret = searchRequest?.advSearchGrp?.fileFilter?.GetFieldValue(fieldName);
            }

            if (ret == null)
            {
                ret = searchRequest?.advSearchGrp?.commonFilter?.GetFieldValue(fieldName);
            }

            return ret;
        }

        /// <summary>
        /// Reads the ENABLE_NEW_COMPLIANCE_SEARCH parameter and parses it with bool.TryParse, which
        /// accepts "true" or "false" in any case. A missing, empty or unparsable value yields
        /// false.
        /// </summary>
        public static bool EnableNewComplianceSearch(this CVSearchReq searchReq)
        {
            var strResult = searchReq.GetQueryParam("ENABLE_NEW_COMPLIANCE_SEARCH");
            bool result = false;
            if (!string.IsNullOrEmpty(strResult) && bool.TryParse(strResult, out bool boolResult))
            {
                result = boolResult;
            }
            return result;
        }

        /// <summary>
        /// The parameter name is matched with exact, case-sensitive string equality, unlike
        /// IsParamPresent. The first occurrence wins, and null is returned if any level along the
        /// path is null.
        /// </summary>
        public static string GetQueryParam(this CVSearchReq searchRequest, string paramName)
        {
            string retValue = null;

            var index = searchRequest?.searchProcessingInfo?.queryParams?.FindIndex(p => string.Equals(paramName, p.param)) ?? -1;
            if(index != -1)
            {
                retValue = searchRequest.searchProcessingInfo.queryParams[index].value;
            }

            return retValue;
        }

        /// <summary>
        /// Creates advSearchGrp, the fileFilter list, its first group, that group's filter and the
        /// filter's list whenever any of them is missing. It then appends a new FieldValue to the
        /// first group's filter. Existing entries for the same field are not checked, and the
        /// caller's values list is stored as the same instance.
        /// </summary>
        public static void AddFieldToFileFilter(this CVSearchReq searchRequest, string field, List<string> values, IRBooleanOperator intraFieldOp = IRBooleanOperator.OR)
        {
            searchRequest.advSearchGrp = searchRequest.advSearchGrp ?? new CvAdvancedSearchGroup();
            searchRequest.advSearchGrp.fileFilter = searchRequest.advSearchGrp.fileFilter ?? new List<CVSearchGroup>();
            if(searchRequest.advSearchGrp.fileFilter.Count == 0)
            {
                searchRequest.advSearchGrp.fileFilter.Add(new CVSearchGroup());
            }

            searchRequest.advSearchGrp.fileFilter[0].filter = searchRequest?.advSearchGrp?.fileFilter[0].filter ?? new CVSearchFilter();
            searchRequest.advSearchGrp.fileFilter[0].filter.filters = searchRequest?.advSearchGrp?.fileFilter[0].filter.filters
                                                                   ?? new List<FieldValue>();
            searchRequest.advSearchGrp.fileFilter[0].filter.filters.Add(new FieldValue {
                field = field,
                fieldValues = new Value { 
                    values = values
                },
                intraFieldOp = intraFieldOp
            }
            );
        }

        /// <summary>
        /// Follows the same container-building path as AddFieldToFileFilter, but appends the
        /// caller's FieldValue instance itself rather than a new one.
        /// </summary>
        public static void AddFieldValueToFileFilter(this CVSearchReq searchRequest, FieldValue fieldValue)
        {
            searchRequest.advSearchGrp = searchRequest.advSearchGrp ?? new CvAdvancedSearchGroup();
            searchRequest.advSearchGrp.fileFilter = searchRequest.advSearchGrp.fileFilter ?? new List<CVSearchGroup>();
            if (searchRequest.advSearchGrp.fileFilter.Count == 0)
            {
                searchRequest.advSearchGrp.fileFilter.Add(new CVSearchGroup());
            }

            searchRequest.advSearchGrp.fileFilter[0].filter = searchRequest?.advSearchGrp?.fileFilter[0].filter ?? new CVSearchFilter();
            searchRequest.advSearchGrp.fileFilter[0].filter.filters = searchRequest?.advSearchGrp?.fileFilter[0].filter.filters
                                                                   ?? new List<FieldValue>();
            searchRequest.advSearchGrp.fileFilter[0].filter.filters.Add(fieldValue);
        }

        /// <summary>
        /// The parameter is added only when GetQueryParam returns null or empty. The check is on
        /// the value, so a name that is present with an empty value counts as absent.
        /// </summary>
        public static void AddQueryParam(this CVSearchReq searchRequest, string paramName, string value)
        {
            if (string.IsNullOrEmpty(searchRequest.GetQueryParam(paramName)))
            {
                searchRequest.searchProcessingInfo = searchRequest.searchProcessingInfo ?? new SearchProcessingInfo();
                searchRequest.searchProcessingInfo.queryParams = searchRequest.searchProcessingInfo.queryParams ?? new List<SearchParameters>();
                searchRequest.searchProcessingInfo.queryParams.Add(new SearchParameters
                {
                    param = paramName,
                    value = value
                });
            }
        }

        /// <summary>
        /// Merges the per-key responses into one. Null responses, or responses with a null
        /// processingInfo, add nothing to the sums.
        /// </summary>
        public static CVIndexOperationResp CombineResponse(this ConcurrentDictionary<string, CVIndexOperationResp> respList)
        {
            var response = new CVIndexOperationResp
            {
                processingInfo = new GProcessingInfo()
            };

            response.processingInfo.updatedRows = respList.Sum(kvp => kvp.Value?.processingInfo?.updatedRows) ?? 0;
            response.processingInfo.totalHits = respList.Sum(kvp => kvp.Value?.processingInfo?.totalHits) ?? 0;
            response.processingInfo.timeTakenSeconds = respList.Sum(kvp => Convert.ToDouble(kvp.Value?.processingInfo?.timeTakenSeconds)).ToString();

            // The errors and job ids are concatenated in the dictionary's enumeration order, which
            // ConcurrentDictionary does not define.
            response.errList = respList.SelectMany(kvp => kvp.Value?.errList ?? new List<Error>()).ToList();
            response.jobIds = respList.SelectMany(kvp => kvp.Value?.jobIds ?? new List<long>()).ToList();

            return response;
        }

        /// <summary>
        /// Removes every entry with this exact field name, not only the first one.
        /// </summary>
        public static void RemoveFilterValues(this CVSearchFilter searchFilter, string field)
        {
            searchFilter?.filters?.RemoveAll(f => f.field == field);
        }

        public static void RemoveFilterValues(this List<CVSearchFilter> searchFilters, string field)
        {
            searchFilters?.ForEach(filter =>
            {
                filter.RemoveFilterValues(field);
            });
        }

        /// <summary>
        /// Clears the field from every filter in the list and then from the single filter. A null
        /// single filter is tolerated, because the per-filter overload starts with a
        /// null-conditional.
        /// </summary>
        public static void RemoveFilterValues(this CVSearchGroup searchGroup, string field)
        {
            searchGroup?.filters?.ForEach(filter =>
            {
                filter.RemoveFilterValues(field);
            });

            searchGroup.filter.RemoveFilterValues(field);
        }

        public static void RemoveFilterValues(this List<CVSearchGroup> searchGroups, string field)
        {
            searchGroups?.ForEach(group => group.RemoveFilterValues(field));
        }

        /// <summary>
        /// Removes the field from all three filter groups, unlike the lookups, which stop at the
        /// first group that matches.
        /// </summary>
        public static void RemoveFilterValues(this CVSearchReq searchRequest, string fieldName)
        {
            searchRequest?.advSearchGrp?.emailFilter?.RemoveFilterValues(fieldName);
            searchRequest?.advSearchGrp?.fileFilter?.RemoveFilterValues(fieldName);
            searchRequest?.advSearchGrp?.commonFilter?.RemoveFilterValues(fieldName);
        }
    }
}
