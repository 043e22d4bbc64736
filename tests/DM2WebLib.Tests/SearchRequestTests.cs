/*
 * Tests SearchRequestConverter, which builds a CVSearchReq either from a legacy SearchRequest or
 * from a keyword with paging. It fills galaxy, common, file, e-mail and discovery filter groups
 * plus query parameters. Other tests cover the extension helpers that later read and change such a
 * request, and the field types and modifiers. They also cover response combining, name-value maps,
 * the custom-property helpers, and FolderStructure, which turns folder paths with item counts into
 * a nested browse tree. Fields and Params flatten a group or the parameters into dictionaries so
 * that one assertion checks them all.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DM2ContentIndexingMsg;
using DM2WebLib.CustomGen;
using Xunit;
using Contract = DM2ContentIndexingDataContract;

namespace DM2WebLib.Tests
{
    /// <summary>Jobs S4-S9: index search requests, their helpers, custom properties and browse data.</summary>
    public class SearchRequestTests
    {
        /// <summary>
        /// Flattens each filter to its field name and its values joined with '|', so a range from
        /// 10 to 200 reads '10|200'. A repeated field name in one group would make ToDictionary
        /// throw.
        /// </summary>
        private static Dictionary<string, string> Fields(CVSearchGroup group)
        {
            return group.filter.filters.ToDictionary(f => f.field, f => string.Join("|", f.fieldValues.values));
        }

        /// <summary>
        /// Maps parameter names to values. A null parameter list would throw here, so cases that
        /// expect no list assert null directly.
        /// </summary>
        private static Dictionary<string, string> Params(CVSearchReq req)
        {
            return req.searchProcessingInfo.queryParams.ToDictionary(p => p.param, p => p.value);
        }

        /// <summary>
        /// A legacy request with every section filled in: client ids including 0, two tags, size
        /// and date ranges, e-mail fields and owner lists. Each call returns a fresh object, so a
        /// test can change fields to reach one conversion rule.
        /// </summary>
        private static SearchRequest LegacyRequest()
        {
            return new SearchRequest
            {
                cFieldsAllUsers = new GCFieldsAllUsers
                {
                    searchRequestId = "req-41",
                    keyWords = "budget report",
                    client = new List<int> { 5, 0, 9 },
                    iDAs = new List<int> { 33, 53 },
                    tags = new List<string> { "legal", "hr" },
                    sizeRangeMin = 10,
                    sizeRangeMax = 200,
                    pageSize = 25,
                    fromResultOffset = 50,
                    sortDirection = 1,
                    lemmatization = true,
                    language = "en",
                    userName = "alice",
                    searchPrimarySecondary = "Offline"
                },
                appTypeSpecific = new GAppTypeSpecific
                {
                    files = new GFilesQuery { fileName = "plan.docx", folderPath = @"C:\data", modifiedFromDate = 1000, modifiedToDate = 2000 },
                    eMail = new GEMailQuery
                    {
                        from = "bob@x.test",
                        subject = "Q3",
                        recipient = new List<string> { "carol@x.test", "dave@x.test" },
                        receiveFromDate = 3000,
                        receiveToDate = 4000
                    }
                },
                cFieldsAdminComp = new GCFieldsAdminComp
                {
                    ownerList = new List<string> { "alice" },
                    ownerGroupList = new List<string> { "finance" },
                    searchEmailOwners = 1
                }
            };
        }

        [Fact]
        public void LegacyRequest_WithoutSortBy_ConvertsWithAllGroupsFiltersAndParams()
        {
            CVSearchReq req = new SearchRequestConverter(LegacyRequest()).getNewRequest();

            // A legacy request converts to SITE_6000 mode, and it uses keyword mode because
            // isRawQuery is not set.
            Assert.Equal(SiteMode.SITE_6000, req.mode);
            Assert.Equal("req-41", req.requestId);
            Assert.Equal("budget report", req.advSearchGrp.cvSearchKeyword.keyword);
            Assert.NotEqual(SearchMode.RAWQUERY, req.advSearchGrp.modeOfQuerying);

            // Client id 0 is dropped, so 5, 0, 9 become 5 and 9, and each client gets every IDA as
            // a string app-type group.
            CVGalaxySecurityGroup galaxy = Assert.Single(req.advSearchGrp.galaxyFilter);
            Assert.Equal(CVSearchType.DATAONLY_SEARCH, galaxy.searchType);
            Assert.Equal(new[] { 5, 9 }, galaxy.clients.Select(c => c.clientId));
            Assert.All(galaxy.clients, c => Assert.Equal(new[] { "33", "53" }, c.appTypeGroups));

            // The tags form the single common group, with AND between groups and a
            // literal-matching modifier, and both values go into one field.
            CVSearchGroup common = Assert.Single(req.advSearchGrp.commonFilter);
            Assert.Equal(IRBooleanOperator.AND, common.interGroupOP);
            Assert.Equal("legal|hr", Assert.Single(Fields(common)).Value);
            Assert.Equal("MATCHING_TYPE_LITERAL", common.filter.filters[0].fieldValues.valtype.modifiers[0].field);

            // The size and modified-time pairs become range filters marked VALUE_RANGE; the file
            // group uses OR between groups.
            CVSearchGroup files = Assert.Single(req.advSearchGrp.fileFilter);
            Assert.Equal(IRBooleanOperator.OR, files.interGroupOP);
            Assert.Equal(new Dictionary<string, string>
            {
                { "SIZEINKB", "10|200" }, { "FILE_NAME", "plan.docx" }, { "CI_URL", @"C:\data" }, { "MODIFIEDTIME", "1000|2000" }
            }, Fields(files));
            Assert.Equal("VALUE_RANGE", files.filter.filters[0].fieldValues.valtype.modifiers[0].field);

            CVSearchGroup mail = Assert.Single(req.advSearchGrp.emailFilter);
            Assert.Equal(new Dictionary<string, string>
            {
                { "EMAIL_FROM", "bob@x.test" }, { "EMAIL_SUBJECT", "Q3" },
                { "EMAIL_RECIPIENTLIST", "carol@x.test|dave@x.test" }, { "EMAIL_RECEIVED_TIME", "3000|4000" }
            }, Fields(mail));
            // The received-time range is the last e-mail filter and is typed as a date.
            Assert.Equal(ValueDataType.DATETYPE, mail.filter.filters.Last().fieldValues.valtype.valTyp);

            // Each owner and each owner group becomes its own discovery filter holding one value,
            // owners first. searchEmailOwners 1 on its own selects EMAIL mode.
            Assert.Equal(new[] { "alice", "finance" }, req.advSearchGrp.discoveryFilter.Select(d => d.filters.Single().fieldValues.values.Single()));
            Assert.All(req.advSearchGrp.discoveryFilter, d => Assert.Equal(DiscoveryOptions.EMAIL, d.mode));
            Assert.All(req.advSearchGrp.discoveryFilter, d => Assert.Equal(IRBooleanOperator.OR, d.filters[0].intraFieldOp));

            // Lemmatization and language become parameters. With no sortBy the sort field is
            // 'sizeKB', and sortDirection 1 gives 'DECENDING'.
            Assert.Equal(new Dictionary<string, string>
            {
                { "ENABLE_LEMMATIZATION", "true" }, { "LANGUAGE", "en" }, { "SORTFIELD", "sizeKB" }, { "SORT_STYLE", "DECENDING" }
            }, Params(req));
            Assert.Equal(25u, req.searchProcessingInfo.pageSize);
            Assert.Equal(50L, req.searchProcessingInfo.resultOffset);
            Assert.Equal("alice", req.userInformation.userName);
        }

        [Fact]
        public void LegacyRequest_ConversionRules()
        {
            SearchRequest old = LegacyRequest();
            // Each change targets one rule: raw query mode, no clients, an online search, blank
            // tags, a path sort with direction 0, lemmatization off, a zero minimum size, a date
            // range whose ends are equal, no e-mail section and no owner groups.
            old.cFieldsAllUsers.isRawQuery = 1;
            old.cFieldsAllUsers.client = null;
            old.cFieldsAllUsers.searchPrimarySecondary = "ONLINE";
            old.cFieldsAllUsers.tags = new List<string> { "", null };
            old.cFieldsAllUsers.sortBy = "path";
            old.cFieldsAllUsers.sortDirection = 0;
            old.cFieldsAllUsers.lemmatization = false;
            old.cFieldsAllUsers.sizeRangeMin = 0;
            old.appTypeSpecific.files.modifiedToDate = 1000;
            old.appTypeSpecific.eMail = null;
            old.cFieldsAdminComp.ownerGroupList = null;
            CVSearchReq req = new SearchRequestConverter(old).getNewRequest();

            // With isRawQuery set to 1 the keywords are sent as rawQuery.
            Assert.Equal(SearchMode.RAWQUERY, req.advSearchGrp.modeOfQuerying);
            Assert.Equal("budget report", req.advSearchGrp.rawQuery);
            // IDAs without clients go to one client with id 0.
            CVGalaxySecurityClient client = req.advSearchGrp.galaxyFilter.Single().clients.Single();
            Assert.Equal(0, client.clientId);
            Assert.Equal(new[] { "33", "53" }, client.appTypeGroups);
            // 'ONLINE' selects PRIMARY_SEARCH, where 'Offline' in the base request gave
            // DATAONLY_SEARCH.
            Assert.Equal(CVSearchType.PRIMARY_SEARCH, req.advSearchGrp.galaxyFilter[0].searchType);
            // Tags with only empty values and an empty date range add nothing; a zero size bound is still sent.
            Assert.Empty(req.advSearchGrp.commonFilter);
            Assert.Equal(new Dictionary<string, string> { { "SIZEINKB", "0|200" }, { "FILE_NAME", "plan.docx" }, { "CI_URL", @"C:\data" } },
                Fields(req.advSearchGrp.fileFilter[0]));
            // Without an e-mail section the e-mail group stays null rather than empty.
            Assert.Null(req.advSearchGrp.emailFilter);
            // With lemmatization off, ENABLE_LEMMATIZATION is left out entirely. 'path' maps to
            // 'filePath' and direction 0 to 'ASCENDING'.
            Assert.Equal(new Dictionary<string, string> { { "LANGUAGE", "en" }, { "SORTFIELD", "filePath" }, { "SORT_STYLE", "ASCENDING" } }, Params(req));
            // Without owner groups, only the owner's discovery filter remains.
            Assert.Single(req.advSearchGrp.discoveryFilter);
        }

        [Theory]
        [InlineData(0, 0, DiscoveryOptions.FILEANDEMAIL)]
        [InlineData(1, 1, DiscoveryOptions.FILEANDEMAIL)]
        [InlineData(0, 1, DiscoveryOptions.FILE)]
        public void LegacyRequest_OwnerSearchChoosesDiscoveryMode(int emailOwners, int fileOwners, DiscoveryOptions mode)
        {
            // The request holds only owners. The theory rows show that equal flags (0 and 0, or 1
            // and 1) give FILEANDEMAIL, and file owners alone give FILE.
            SearchRequest old = new SearchRequest
            {
                cFieldsAdminComp = new GCFieldsAdminComp
                {
                    ownerList = new List<string> { "bob" },
                    searchEmailOwners = emailOwners,
                    searchFileOwners = fileOwners
                }
            };
            CVSearchReq req = new SearchRequestConverter(old).getNewRequest();
            Assert.Equal(mode, req.advSearchGrp.discoveryFilter.Single().mode);
            // A request with only owners gets an empty parameter list, not a null one.
            Assert.Empty(req.searchProcessingInfo.queryParams);
        }

        [Fact]
        public void KeywordRequest_BuiltAndExtendedWithPathAndClients()
        {
            // The arguments are keyword, mode, user GUID, offset -1, page size 0 and document ids.
            // The assertions show that -1 becomes offset 0 and 0 becomes page size 50.
            SearchRequestConverter conv = new SearchRequestConverter("contract", SiteMode.SearchOnly, "guid-7", -1, 0, new List<string> { "d1", "d2" });
            conv.AddQueryParameters(new Dictionary<string, string> { { "ROWS", "10" } });
            // AddFilePath adds a CI_URL filter to the file group and a galaxy entry for its
            // client; AddSearchAllEmailsForClient adds a second galaxy entry for the mail client.
            conv.AddFilePath("fileclient", "/data/contracts");
            conv.AddSearchAllEmailsForClient("mailclient");
            CVSearchReq req = conv.getNewRequest();

            Assert.Equal("contract", req.advSearchGrp.cvSearchKeyword.keyword);
            Assert.Equal(SiteMode.SearchOnly, req.mode);
            Assert.Equal("guid-7", req.userInformation.userGuid);
            Assert.Equal(50u, req.searchProcessingInfo.pageSize);
            Assert.Equal(0L, req.searchProcessingInfo.resultOffset);
            // The document ids become one CONTENTID filter in the common group, with OR between
            // its values.
            FieldValue docIds = req.advSearchGrp.commonFilter.Single().filter.filters.Single();
            Assert.Equal("CONTENTID", docIds.field);
            Assert.Equal(new[] { "d1", "d2" }, docIds.fieldValues.values);
            Assert.Equal(IRBooleanOperator.OR, docIds.intraFieldOp);
            Assert.Equal("10", Params(req)["ROWS"]);
            FieldValue path = req.advSearchGrp.fileFilter.Single().filter.filters.Single();
            Assert.Equal("CI_URL", path.field);
            Assert.Equal("/data/contracts", path.fieldValues.values.Single());
            Assert.Equal(IRBooleanOperator.OR, path.intraFieldOp);
            Assert.Equal(new[] { "fileclient", "mailclient" }, req.advSearchGrp.galaxyFilter.Select(g => g.clients.Single().clientName));
            // The file client's entry gets applicationType PRIMARY_AND_SECONDARY_SEARCH and the
            // mail client's gets DATAONLY_EMAIL_SEARCH, while both keep searchType
            // DATAONLY_SEARCH.
            Assert.Equal(new[] { CVSearchType.PRIMARY_AND_SECONDARY_SEARCH, CVSearchType.DATAONLY_EMAIL_SEARCH },
                req.advSearchGrp.galaxyFilter.Select(g => g.applicationType));
            Assert.All(req.advSearchGrp.galaxyFilter, g => Assert.Equal(CVSearchType.DATAONLY_SEARCH, g.searchType));

            // A built request wrapped again is extended in place; a group is created once and reused.
            SearchRequestConverter again = new SearchRequestConverter(req);
            // A blank client name still adds a third galaxy entry, but its clients list stays
            // null.
            again.AddSearchForClient(" ", CVSearchType.PRIMARY_SEARCH);
            Assert.Null(req.advSearchGrp.galaxyFilter[2].clients);
            // Asking for the e-mail group creates it inside req itself, with OR between groups and
            // an empty filter list.
            CVSearchGroup mail = again.getGroup(GroupName.EMAILBODYHEADERGRP);
            Assert.Same(req.advSearchGrp.emailFilter.Single(), mail);
            Assert.Equal(IRBooleanOperator.OR, mail.interGroupOP);
            Assert.Empty(mail.filter.filters);
            Assert.Same(req.advSearchGrp.commonFilter[0], again.getGroup(GroupName.COMMONGRP));
            // getNewRequest on a wrapped request returns that same object, not a copy.
            Assert.Same(req, again.getNewRequest());
        }

        [Fact]
        public void KeywordRequest_KeepsGivenPagingAndSkipsBlankPath()
        {
            // Offset 10 and page size 20 are kept as given. An empty parameter dictionary leaves
            // queryParams null. A whitespace path adds no file filter, and a single galaxy entry
            // is present.
            SearchRequestConverter conv = new SearchRequestConverter("x", SiteMode.PreviewOnly, "g", 10, 20);
            conv.AddQueryParameters(new Dictionary<string, string>());
            conv.AddFilePath("c1", "  ");
            CVSearchReq req = conv.getNewRequest();
            Assert.Equal(20u, req.searchProcessingInfo.pageSize);
            Assert.Equal(10L, req.searchProcessingInfo.resultOffset);
            Assert.Null(req.searchProcessingInfo.queryParams);
            Assert.Null(req.advSearchGrp.fileFilter);
            Assert.Single(req.advSearchGrp.galaxyFilter);
        }

        [Fact]
        public void FieldTypes_Modifiers_AndSortNames()
        {
            // Field names match regardless of case. Time fields are dates, SizeInKB is an integer,
            // and null falls back to STRING.
            Assert.Equal(ValueDataType.DATETYPE, SearchUtils.getFieldDataType("backuptime"));
            Assert.Equal(ValueDataType.DATETYPE, SearchUtils.getFieldDataType("EMAIL_RECEIVED_TIME"));
            Assert.Equal(ValueDataType.INTEGER, SearchUtils.getFieldDataType("SizeInKB"));
            Assert.Equal(ValueDataType.STRING, SearchUtils.getFieldDataType(null));

            // tags get a literal-matching modifier. JOBID gets an INTEGER type with an ORDER_BY
            // modifier of NONE. Passing true for BACKUPTIME asks for a VALUE_RANGE modifier
            // instead.
            DM2ContentIndexingMsg.ValueType tags = SearchUtils.getValueTypeForField("tags");
            Assert.Equal(("MATCHING_TYPE_LITERAL", "BOOLEAN", ValueDataType.STRING), (tags.modifiers[0].field, tags.modifiers[0].value, tags.modifiers[0].valDataType));
            DM2ContentIndexingMsg.ValueType other = SearchUtils.getValueTypeForField("JOBID");
            Assert.Equal(ValueDataType.INTEGER, other.valTyp);
            Assert.Equal(("ORDER_BY", "NONE", ValueDataType.BOOLTYPE), (other.modifiers[0].field, other.modifiers[0].value, other.modifiers[0].valDataType));
            DM2ContentIndexingMsg.ValueType range = SearchUtils.getValueTypeForField("BACKUPTIME", true);
            Assert.Equal(ValueDataType.DATETYPE, range.valTyp);
            Assert.Equal(("VALUE_RANGE", "NONE", ValueDataType.STRING), (range.modifiers[0].field, range.modifiers[0].value, range.modifiers[0].valDataType));

            // buildValueType wraps exactly one modifier, built from the given type, value and data
            // type.
            DM2ContentIndexingMsg.ValueType built = SearchUtils.buildValueType(ValueDataType.INTEGER, ModifierType.ORDER_BY, "DESC", ValueDataType.STRING);
            Assert.Equal(ValueDataType.INTEGER, built.valTyp);
            Assert.Equal("DESC", built.modifiers.Single().value);
            Assert.Equal("10", SearchUtils.buildModifier(ModifierType.VALUE_RANGE, "10", ValueDataType.INTEGER).value);
            // The literal-phrase value type is the same instance on every call, so a change to it
            // would be seen by every caller.
            Assert.Same(SearchUtils.getLiteralPhraseValueType(), SearchUtils.getLiteralPhraseValueType());
            // Custom entity names join the enum name and the key with an underscore.
            Assert.Equal("UserPreference_k1", SearchUtils.GetCustomEntityName(CacheCustomEntity.UserPreference, "k1"));

            // 'size' maps to 'sizeKB' and 'path' to 'filePath'; 'modifiedTime' and 'subject' are
            // kept as they are, and both an unknown name and null give 'sizeKB'.
            Assert.Equal("modifiedTime", LegacySearchSortName.getNewSortName("modifiedTime"));
            Assert.Equal("sizeKB", LegacySearchSortName.getNewSortName("size"));
            Assert.Equal("subject", LegacySearchSortName.getNewSortName("subject"));
            Assert.Equal("filePath", LegacySearchSortName.getNewSortName("path"));
            Assert.Equal("sizeKB", LegacySearchSortName.getNewSortName("owner"));
            Assert.Equal("sizeKB", LegacySearchSortName.getNewSortName(null));

            // 1048576 is 1024 × 1024 and 5242880 is five times that. MTM_RANGE2 runs from six days
            // before today up to the last second of today.
            Assert.Equal(new[] { "1048576", "5242880" }, DefaultFacetRange.SIZE_RANGE2);
            Assert.Equal(DateTime.Today.AddDays(-6), DefaultFacetRange.MTM_RANGE2[0]);
            Assert.Equal(DateTime.Today.AddDays(1).AddSeconds(-1), DefaultFacetRange.MTM_RANGE2[1]);
        }

        [Fact]
        public void RequestHelpers_FindAppendRemoveFiltersAndParams()
        {
            // The request starts with one document id in the common group. Two file filters are
            // then added, and an e-mail group is set by hand through its filters list.
            CVSearchReq req = new SearchRequestConverter("x", SiteMode.SITE_6000, "g", 0, 10, new List<string> { "d1" }).getNewRequest();
            req.AddFieldToFileFilter("FILE_NAME", new List<string> { "a.txt" });
            req.AddFieldValueToFileFilter(new FieldValue { field = "EXT", fieldValues = new Value { values = new List<string> { "pdf" } } });
            req.advSearchGrp.emailFilter = new List<CVSearchGroup>
            {
                new CVSearchGroup { filters = new List<CVSearchFilter> { new CVSearchFilter { filters = new List<FieldValue> { new FieldValue { field = "CONTENTID", fieldValues = new Value { values = new List<string> { "m1" } } } } } } }
            };

            Assert.True(req.IsFilterPresent("EXT"));
            Assert.False(req.IsFilterPresent("NOPE"));
            // AppendFilterValues returns false when no filter has the name; it does not create
            // one.
            Assert.True(req.AppendFilterValues("FILE_NAME", new List<string> { "b.txt" }));
            Assert.False(req.AppendFilterValues("NOPE", new List<string> { "z" }));
            Assert.Equal(new[] { "a.txt", "b.txt" }, req.GetFilterValues("FILE_NAME"));
            // The e-mail group is read first, through its filters list.
            Assert.Equal(new[] { "m1" }, req.GetFilterValues("CONTENTID"));
            Assert.Equal(IRBooleanOperator.OR, req.GetFieldValue("FILE_NAME").intraFieldOp);
            // Adding a value to the clone leaves the request's EXT filter holding only 'pdf'.
            FieldValue copy = req.GetFieldValue("EXT").Clone();
            copy.fieldValues.values.Add("doc");
            Assert.Equal(new[] { "pdf" }, req.GetFilterValues("EXT"));

            // CONTENTID sits in both the common group and the e-mail group, and neither copy is
            // found after the removal, while the file filters stay.
            req.RemoveFilterValues("CONTENTID");
            Assert.False(req.IsFilterPresent("CONTENTID"));
            Assert.True(req.IsFilterPresent("EXT"));

            // A second AddQueryParam with the same name keeps the first value. GetQueryParam
            // matches case exactly, while IsParamPresent and GetParamBoolValue ignore case and
            // fall back to the given default when the name is absent.
            req.AddQueryParam("ENABLE_NEW_COMPLIANCE_SEARCH", "True");
            req.AddQueryParam("ENABLE_NEW_COMPLIANCE_SEARCH", "false");
            Assert.Equal("True", req.GetQueryParam("ENABLE_NEW_COMPLIANCE_SEARCH"));
            Assert.Null(req.GetQueryParam("enable_new_compliance_search"));
            Assert.True(req.EnableNewComplianceSearch());
            Assert.True(req.searchProcessingInfo.queryParams.IsParamPresent("enable_new_compliance_search"));
            Assert.True(req.searchProcessingInfo.queryParams.GetParamBoolValue("Enable_New_Compliance_Search", false));
            Assert.True(req.searchProcessingInfo.queryParams.GetParamBoolValue("MISSING", true));

            // With the compliance parameter on, the mode is Keyword. unknown.IsSet(Keyword) is
            // true, while BasicSearch.IsSet(NotSet) is false.
            Assert.Equal(DM2ContentIndexingMsg.ComplianceSearchMode.Keyword, req.GetComplianceSearchMode());
            Assert.True(DM2ContentIndexingMsg.ComplianceSearchMode.unknown.IsSet(DM2ContentIndexingMsg.ComplianceSearchMode.Keyword));
            Contract.CVSearchReq contractReq = new Contract.CVSearchReq { advSearchGrp = new Contract.CvAdvancedSearchGroup() };
            Assert.Equal(Contract.ComplianceSearchMode.BasicSearch, contractReq.GetComplianceSearchMode());
            Assert.False(Contract.ComplianceSearchMode.BasicSearch.IsSet(Contract.ComplianceSearchMode.NotSet));
        }

        [Fact]
        public void ResponseAndServerHelpers()
        {
            CIServer server = new CIServer { cIServerURL = "http://127.0.0.1:8983/solr/coll1", clientName = "idx", schemaVersion = 2, type = SearchProvider.ELASTIC_SEARCH };
            // Clone returns a new object that carries over the URL, client name, schema version
            // and type.
            CIServer clone = server.Clone();
            Assert.NotSame(server, clone);
            Assert.Equal(("http://127.0.0.1:8983/solr/coll1", "idx", 2, SearchProvider.ELASTIC_SEARCH), (clone.cIServerURL, clone.clientName, clone.schemaVersion, clone.type));
            // HasCollectionName is true for a URL with a path segment after the core path and for
            // a master shard. It is false for a cloud server whose URL ends just after that path,
            // and for an empty list.
            Assert.True(new List<CIServer> { server }.HasCollectionName());
            Assert.False(new List<CIServer> { new CIServer { cIServerURL = "http://127.0.0.1:8983/solr/", serverType = CloudServerType.SOLR_CLOUD } }.HasCollectionName());
            Assert.True(new List<CIServer> { new CIServer { cIServerURL = "http://127.0.0.1:8983/x", serverType = CloudServerType.SOLR_MASTER_SHARD } }.HasCollectionName());
            Assert.False(new List<CIServer>().HasCollectionName());
            // IsV2Schema gives true for a v2 shard with a v2 cloud entry and false for a v2 shard
            // with a v1 cloud entry, yet true for a lone v1 cloud entry.
            CIServer shardV2 = new CIServer { serverType = CloudServerType.SOLR_MASTER_SHARD, schemaVersion = 2 };
            Assert.True(new List<CIServer> { shardV2, new CIServer { serverType = CloudServerType.SOLR_CLOUD, schemaVersion = 2 } }.IsV2Schema());
            Assert.False(new List<CIServer> { shardV2, new CIServer { serverType = CloudServerType.SOLR_CLOUD, schemaVersion = 1 } }.IsV2Schema());
            Assert.True(new List<CIServer> { new CIServer { serverType = CloudServerType.SOLR_CLOUD, schemaVersion = 1 } }.IsV2Schema());

            ConcurrentDictionary<string, CVIndexOperationResp> responses = new ConcurrentDictionary<string, CVIndexOperationResp>();
            responses["a"] = new CVIndexOperationResp { processingInfo = new GProcessingInfo { updatedRows = 2, totalHits = 5, timeTakenSeconds = "1" }, jobIds = new List<long> { 7 } };
            responses["b"] = new CVIndexOperationResp { processingInfo = new GProcessingInfo { totalHits = 3, timeTakenSeconds = "2" }, errList = new List<Error> { new Error { errorCode = 9 } } };
            responses["c"] = null;
            // The null entry is skipped and the counts are summed: updatedRows is 2, totalHits is
            // 5 + 3 = 8, and the times '1' and '2' become '3'. The error and job id lists are
            // merged.
            CVIndexOperationResp combined = responses.CombineResponse();
            Assert.Equal((2, 8, "3"), (combined.processingInfo.updatedRows.Value, combined.processingInfo.totalHits.Value, combined.processingInfo.timeTakenSeconds));
            Assert.Equal(9, combined.errList.Single().errorCode);
            Assert.Equal(7L, combined.jobIds.Single());

            NameValueMaps maps = new NameValueMaps();
            // Names match regardless of case, and TryGetValue converts the stored value to the
            // requested type. It fails for text that is not a number and for a missing name.
            maps.AddValue("Count", 42);
            maps.AddValue("Name", "abc");
            maps.AddValues("Owners", new[] { "u1", "u2" });
            Assert.Equal(42, maps.GetValue<int>("count"));
            Assert.True(maps.TryGetValue("COUNT", out long count) && count == 42);
            Assert.False(maps.TryGetValue("Name", out int notNumber));
            Assert.False(maps.TryGetValue("Missing", out string missing));
            Assert.Equal(new[] { "u1", "u2" }, maps.GetValues("owners"));
            GResultItem item = new GResultItem { customProperties = maps };
            // GetCustomProperty on a message result item matches names case-sensitively, unlike
            // NameValueMaps.GetValue.
            Assert.Equal("abc", item.GetCustomProperty("Name"));
            Assert.Null(item.GetCustomProperty("name"));

            Contract.GResultItem result = new Contract.GResultItem { fileName = "a.txt", folderPath = "/d", documentId = "9" };
            // ToLogString lists every field in a fixed order, with empty brackets for values that
            // are not set.
            Assert.Equal("Title:[a.txt], Location:[/d], Modified Time:[], Size:[], Guid:[], SubClient Id:[], Document ID:[9], ArchiveFileId:[], Offset:[]", result.ToLogString());
        }

        [Fact]
        public void CustomProperties_OnResultItemPackageAndCentralIndexItem()
        {
            DataTable table = new DataTable();
            table.Columns.Add("OWNER");
            table.Columns.Add("SIZE", typeof(long));
            DataRow row = table.Rows.Add("alice", DBNull.Value);
            Contract.GResultItem item = new Contract.GResultItem();
            // setProp reads the named column from the row and falls back to the given default when
            // the cell is DBNull, so SIZE becomes '0'. After setProperty with another value for
            // OWNER, getProp still returns the row's value, and a lower-case name finds nothing
            // and returns the default.
            CustomPropertyHelper.setProp("OWNER", row, "nobody", item);
            CustomPropertyHelper.setProp("SIZE", row, 0L, item);
            CustomPropertyHelper.setProperty(CustomGResultItemProperty.IS_STUB.ToString(), item, true);
            CustomPropertyHelper.setProperty("OWNER", item, "bob");
            Assert.Equal("alice", CustomPropertyHelper.getProp(item, "OWNER"));
            Assert.Equal("0", CustomPropertyHelper.getProp(item, "SIZE"));
            Assert.Equal("none", CustomPropertyHelper.getProp(item, "owner", "none"));
            Assert.True(CustomPropertyHelper.isStubFlagSet(item));
            Assert.False(CustomPropertyHelper.isExtentBackupFlagSet(item));
            // isLookupSuccess returns false for null rather than throwing.
            Assert.False(CustomPropertyHelper.isLookupSuccess(null));

            GResultItem msgItem = new GResultItem();
            CustomPropertyHelper.setResultItemProperty("DOC", msgItem, 7);
            Assert.Equal("7", msgItem.GetCustomProperty("DOC"));

            AppMsg.DCPackage package = new AppMsg.DCPackage();
            // ensurePackageProperty returns the entry already present for a name and keeps its
            // first value. Names are compared case-sensitively, so 'OS' is added as a second
            // entry.
            AppMsg.DCArgNameValue os = CustomPropertyHelper.ensurePackageProperty("os", "linux", package);
            Assert.Same(os, CustomPropertyHelper.ensurePackageProperty("os", "windows", package));
            CustomPropertyHelper.ensurePackageProperty("OS", "unix", package);
            Assert.Equal(new[] { "os=linux", "OS=unix" }, package.extraPropContainer.extraProperties.Select(p => p.name + "=" + p.value));

            AppMsg.CVCentralIndexItem ci = new AppMsg.CVCentralIndexItem();
            // On central index items, setProp and addProp keep the first value for a name, and
            // only addProp with true replaces it, so 'C' ends as 'q'. clearProp leaves a valueless
            // entry, so getProp returns null rather than the default; the default comes back only
            // for an absent name or a null item.
            CentralIndexHelper.setProp(ci, "A", "1");
            CentralIndexHelper.setProp(ci, "A", "2");
            CentralIndexHelper.addProp(ci, "B", "x");
            CentralIndexHelper.addProp(ci, "B", "y");
            CentralIndexHelper.addProp(ci, "C", "p");
            CentralIndexHelper.addProp(ci, "C", "q", true);
            CentralIndexHelper.clearProp(ci, "D");
            CentralIndexHelper.setProp(ci, "L", new List<string> { "v1", "v2" });
            Assert.Equal(("1", "x", "q"), (CentralIndexHelper.getProp(ci, "A"), CentralIndexHelper.getProp(ci, "B"), CentralIndexHelper.getProp(ci, "C")));
            Assert.Null(CentralIndexHelper.getProp(ci, "D", "dflt"));
            CentralIndexHelper.clearProp(ci, "B");
            Assert.Null(CentralIndexHelper.getProp(ci, "B", "dflt"));
            Assert.Equal("dflt", CentralIndexHelper.getProp(ci, "E", "dflt"));
            Assert.Equal("dflt", CentralIndexHelper.getProp((AppMsg.CVCentralIndexItem)null, "A", "dflt"));
            Assert.Equal(new[] { "v1", "v2" }, ci.customProperties.nameValues.Last().values);

            // The list overload follows the same rule: two plain adds keep one entry with '1', and
            // the replacing add sets it to '3'.
            List<NameValueMap> list = new List<NameValueMap>();
            CentralIndexHelper.addProp(list, "K", "1");
            CentralIndexHelper.addProp(list, "K", "2");
            CentralIndexHelper.addProp(list, "K", "3", true);
            Assert.Equal("3", list.Single().value);
        }

        [Fact]
        public void FolderTree_BecomesBrowseData()
        {
            // Adding docs a second time with count 0 leaves its count at 3.
            FolderStructure tree = new FolderStructure(false);
            tree.AddFolder(@"C:\Users\docs", 3, "");
            tree.AddFolder(@"C:\Users\pics", 2, "");
            tree.AddFolder(@"C:\Users\docs", 0, "");
            tree.AddFolder("D:", 1, "");
            List<BrowseData> data = tree.GetBrowseData();

            // The roots come out as drive names. C:\Users, never added on its own, has count 0,
            // and leaf folders have empty child lists rather than null ones.
            Assert.Equal(new[] { "C:", "D:" }, data.Select(d => d.folderName));
            Assert.Equal(1L, data[1].itemCount);
            BrowseData users = data[0].browseData.Single();
            Assert.Equal((@"C:\Users", 0L), (users.fullPath, users.itemCount));
            Assert.Equal(new[] { (@"C:\Users\docs", 3L), (@"C:\Users\pics", 2L) }, users.browseData.Select(d => (d.fullPath, d.itemCount)));
            Assert.All(users.browseData, d => Assert.Empty(d.browseData));
        }

        [Fact]
        public void FolderTree_SplitsOnForwardSlashOnlyForFileSystems()
        {
            // With false only the backslash separates, so the root of 'a/b\c' is 'a/b'. With true
            // the forward slash separates, and a deeper path added later extends the same branch.
            FolderStructure plain = new FolderStructure(false);
            plain.AddFolder(@"a/b\c", 1, "");
            Assert.Equal("a/b", plain.GetBrowseData().Single().folderName);

            FolderStructure fileSystem = new FolderStructure(true);
            fileSystem.AddFolder("home/u", 1, "");
            BrowseData home = fileSystem.GetBrowseData().Single();
            Assert.Equal(("home", "u", 1L), (home.folderName, home.browseData.Single().folderName, home.browseData.Single().itemCount));
            fileSystem.AddFolder("home/u/docs", 2, "");
            Assert.Equal("home/u/docs", fileSystem.GetBrowseData().Single().browseData.Single().browseData.Single().fullPath);
        }
    }
}
