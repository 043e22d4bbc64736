/*
 * xUnit tests for the DM2Search request model and the ResultSet response model. Each test parses
 * XML strings, reads the parsed child parts, builds XML from them and parses that XML again. Node
 * and Part fetch a child part by its type's full name, Request wraps a body in a minimal
 * common-fields request, and Rebuild runs build-then-parse. The large request and response
 * fixtures are each checked by one shared assertion method, run once on the parsed fixture and
 * once on the rebuilt XML. Other tests cover value mapping, mandatory parts, duplicate handling,
 * and the refusal paths (false, null or a thrown exception).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DM2WebLib.Query_XML_Classes;
using DM2WebLib.Result_XML_Classes;
using Xunit;
using ResultSecurity = DM2WebLib.Result_XML_Classes.Security;

namespace DM2WebLib.Tests
{
    /// <summary>Jobs S1-S3: search request XML, search response XML and the admin requests.</summary>
    public class SearchXmlTests
    {
        /// <summary>
        /// Expected value for every date attribute that carries the later Unix-seconds number in
        /// the fixtures, such as receiveToDate, createdToDate, browseToTime, backupTime and
        /// recieveTime; code-built admin parts also use it as BrowseToTime.
        /// </summary>
        private static readonly DateTime Nov14 = new DateTime(2023, 11, 14, 22, 13, 20, DateTimeKind.Utc); // 1700000000
        /// <summary>
        /// Expected value for the date attributes carrying the earlier Unix-seconds number
        /// (receiveFromDate, modifiedFromDate, browseFromTime, modifiedTime), so a swapped from/to
        /// mapping fails an assertion.
        /// </summary>
        private static readonly DateTime Sep13 = new DateTime(2020, 9, 13, 12, 26, 40, DateTimeKind.Utc);  // 1600000000

        /// <summary>
        /// Looks up a request child by the full namespace-qualified type name that
        /// typeof(T).ToString() gives, the key GetNode is called with; the as-cast returns null
        /// both for a missing part and for one of another type, which the dropped-part test relies
        /// on.
        /// </summary>
        private static T Node<T>(dmQueryBase parent) where T : class
        {
            return parent.GetNode(typeof(T).ToString()) as T;
        }

        /// <summary>
        /// Result-side twin of Node: same lookup by full type name on a dmResultBase, with null
        /// when the part is absent.
        /// </summary>
        private static T Part<T>(dmResultBase parent) where T : class
        {
            return parent.GetNode(typeof(T).ToString()) as T;
        }

        /// <summary>
        /// Fails the test at once if ParseXML reports false, so callers always get a fully parsed
        /// search and never need to check the result themselves.
        /// </summary>
        private static DM2Search Parse(string xml)
        {
            DM2Search search = new DM2Search();
            Assert.True(search.ParseXML(xml));
            return search;
        }

        /// <summary>
        /// Wraps a body in the smallest request the parser takes: a root holding only
        /// cFieldsAllUsers. querySource defaults to web because the attribute list is replaced
        /// whole, so a caller that passes its own attributes must supply the source itself.
        /// </summary>
        private static DM2Search Request(string commonFieldsBody, string commonFieldsAttributes = "querySource='web'")
        {
            return Parse("<DM2ContentIndexing_SearchRequest><cFieldsAllUsers " + commonFieldsAttributes + ">" + commonFieldsBody +
                         "</cFieldsAllUsers></DM2ContentIndexing_SearchRequest>");
        }

        /// <summary>
        /// Round trip used by the value-mapping tests: builds the request XML, requires it to be
        /// non-null, then parses it through Parse, which also requires success.
        /// </summary>
        private static DM2Search Rebuild(DM2Search search)
        {
            // A null here means the builder refused the parts, not that parsing failed; asserting
            // on it first keeps the failure message pointing at the build step.
            string xml = search.BuildQueryXML();
            Assert.NotNull(xml);
            return Parse(xml);
        }

        /// <summary>
        /// Request fixture that fills the common fields, the mail and file sections and the admin
        /// part with values that differ from each other, so a field read into the wrong property
        /// shows up. Backslashes are C# escapes and reach the parser as single backslashes.
        /// </summary>
        private const string FullRequest =
            "<DM2ContentIndexing_SearchRequest>" +
            " <cFieldsAllUsers querySource='galaxy' searchRequestId='q-301' keyWords='budget report' searchPrimarySecondary='offline'" +
            "  fromResultOffset='20' pageSize='50' sizeRangeMin='100' sizeRangeMax='9000' samplingIncrement='3' isRawQuery='1'" +
            "  sortBy='path' sortDirection='0' userName='CORP\\alice' queryType='EXACT_PHRASE' searchHint='1' options='4'" +
            "  searchJobId='11;12' searchJobOption='3' previousQuery='budget' language='en-US'>" +
            "  <client val='7'/><client val='9'/>" +
            "  <searchWithinResults val='q-300'/>" +
            "  <searchAppTypes eMail='1' file='1' lotus='0' sharepoint='1' sharepointArchived='0' sharepointBackedup='1'" +
            "   filesArchived='1' filesBackedup='0' eMailArchived='1' eMailBackedup='0' eMailJournaled='1'/>" +
            "  <filter val='ext:pdf'/>" +
            "  <iDAs val='33'/>" +
            "  <tags val='red;blue;' intraoperator='1'/>" +
            "  <tagusers val='alice/red;' intraoperator='2'/>" +
            " </cFieldsAllUsers>" +
            " <appTypeSpecific>" +
            "  <eMail subject='Q3 plan' subjectIntraOper='3' from='bob@example.test' fromIntraOper='1' to='a@example.test;b@example.test'" +
            "   toIntraOper='0' cc='' bcc='' folderPath='Inbox' folderPathIntraOper='2' receiveFromDate='1600000000' receiveToDate='1700000000'" +
            "   recipientListIntraOper='1' smtpAddressesIntraOper='2' attachmentName='plan.xlsx' attachmentNameIntraOper='3'>" +
            "   <smptpAddresses val='bob@example.test'/>" +
            "   <recipient val='carol@example.test'/>" +
            "  </eMail>" +
            "  <files folderPath='C:\\share' folderPathIntraOper='2' fileName='plan.docx;notes.txt' fileNameIntraOper='1'" +
            "   modifiedFromDate='1600000000' createdToDate='1700000000' fileAccessIntraOperator='1' fileAccessGroupIntraOperator='0'" +
            "   fileAccessGroupBreakdown='1'>" +
            "   <fileAccessList val='CORP\\alice'/>" +
            "   <fileAccessGroupList val='CORP\\finance'/>" +
            "  </files>" +
            " </appTypeSpecific>" +
            " <cFieldsAdminComp browseFromTime='1600000000' browseToTime='1700000000' ownerListIntraOperator='1'" +
            "  ownerGroupListIntraOperator='0' ownerGroupBreakDown='1' searchEmailOwners='1' searchFileOwners='0'>" +
            "  <adCredentialList adServerName='dc1.corp.test' adServiceUserName='CORP\\svc' adServicePassword='pw' flags='1'/>" +
            "  <searchClients>" +
            "   <searchClient id='5'><appTypes id='33'><subclient val='2'/><subclient val='3'/></appTypes></searchClient>" +
            "   <searchClient id='6'/>" +
            "  </searchClients>" +
            "  <ownerList val='CORP\\alice'/>" +
            "  <ownerGroupList val='CORP\\finance'/>" +
            " </cFieldsAdminComp>" +
            "</DM2ContentIndexing_SearchRequest>";

        /// <summary>
        /// Shared checks for FullRequest; run on the parsed fixture and again on its rebuilt XML,
        /// so each assertion also proves the builder writes that value in a form the parser reads
        /// back.
        /// </summary>
        private static void AssertFullRequest(DM2Search search)
        {
            // QuerySource is read off the search itself even though the attribute sits on
            // cFieldsAllUsers, so the search exposes the source of its common fields.
            Assert.Equal(FastRequestSource.galaxy, search.QuerySource);
            CommonFields cf = Node<CommonFields>(search);
            Assert.Equal("q-301", cf.QueryId);
            Assert.Equal("budget report", cf.KeyWords);
            Assert.True(cf.IsRawQuery);
            Assert.Equal(SearchDataResidingOn.offline, cf.SearchDataOn);
            // Pairs, in order: fromResultOffset 20, pageSize 50, sizeRangeMin 100, sizeRangeMax
            // 9000, samplingIncrement 3, options 4. All six are compared as ulong in one array, so
            // a mix-up between them shows as a position mismatch.
            Assert.Equal(new ulong[] { 20, 50, 100, 9000, 3, 4 },
                         new[] { cf.StartOffset, cf.PageSize, cf.MinumumFileSize, cf.MaximumFileSize, cf.SamplingIncrement, cf.Options });
            // sortBy='path' is expected to map to SortFields.url, and sortDirection='0' to
            // ascending; attribute text and enum names differ here, so the mapping lives in the
            // parser and builder, not in Enum.Parse.
            Assert.Equal(SortFields.url, cf.SortByField);
            Assert.Equal(SortDirection.ascending, cf.SortDirection);
            Assert.Equal("CORP\\alice", cf.UserNameFullyQualified);
            Assert.Equal(QueryType.Exact_Phrase, cf.Query_Type);
            Assert.True(cf.SearchHintIsRequired);
            // searchJobId='11;12' is a semicolon list, split into two ulongs in document order.
            Assert.Equal(new ulong[] { 11, 12 }, cf.SearchJobIdList);
            // The numeric attribute 3 is expected as ONLINE_CI_ERROR.
            Assert.Equal(SearchJobOptionType.ONLINE_CI_ERROR, cf.SearchJobOption);
            Assert.Equal("budget", cf.PreviousQuery);
            Assert.Equal("en-US", cf.QueryLanguage);
            // Repeated client elements collect in document order: 7 then 9.
            Assert.Equal(new ulong[] { 7, 9 }, cf.Clients);
            Assert.Equal(new[] { "q-300" }, cf.SearchWithinResultsList);
            Assert.Equal(new[] { "ext:pdf" }, cf.Filters);
            Assert.Equal(new ulong[] { 33 }, cf.iDAs);
            // The trailing semicolon in 'red;blue;' yields no empty third entry.
            Assert.Equal(new[] { "red", "blue" }, cf.TagList);
            // Operator codes in these tests: 1 gives containsAny, 2 doesnotContain and 3
            // exactPhrase, whichever element carries them.
            Assert.Equal(IntraFieldRelationOperator.containsAny, cf.TagOperator);
            Assert.Equal(new[] { "alice/red" }, cf.TagUserPairList);
            Assert.Equal(IntraFieldRelationOperator.doesnotContain, cf.TagUserPairOperator);

            SearchAppTypes types = Node<SearchAppTypes>(cf);
            // Eleven flags compared in the attribute order of the fixture's searchAppTypes
            // element: eMail, file, lotus, sharepoint, sharepointArchived, sharepointBackedup,
            // filesArchived, filesBackedup, eMailArchived, eMailBackedup, eMailJournaled.
            Assert.Equal(new[] { true, true, false, true, false, true, true, false, true, false, true },
                         new[] { types.EMail, types.FileSystem, types.LotusNotes, types.SharePoint, types.SPArchived, types.SPBackedUp,
                                 types.FileArchived, types.FilesBackedUp, types.ExEMailArchived, types.ExEMailBackedup, types.ExEMailJournaled });

            // The mail and file sections are children of AppTypeAdvanced, which hangs off the
            // search, so both lookups go through it.
            AppTypeAdvanced advanced = Node<AppTypeAdvanced>(search);
            EMailsAdvanced mail = Node<EMailsAdvanced>(advanced);
            Assert.Equal("Q3 plan", mail.Subject);
            Assert.Equal(IntraFieldRelationOperator.exactPhrase, mail.SubjectIntraOperator);
            Assert.Equal("bob@example.test", mail.From);
            Assert.Equal(IntraFieldRelationOperator.containsAny, mail.FromIntraOperator);
            // The to attribute is split on semicolons into ToList.
            Assert.Equal(new[] { "a@example.test", "b@example.test" }, mail.ToList);
            Assert.Equal("Inbox", mail.FolderPath);
            Assert.Equal(IntraFieldRelationOperator.doesnotContain, mail.FolderPathIntraOperator);
            Assert.Equal(Sep13, mail.ReceiveFromDate);
            Assert.Equal(Nov14, mail.ReceiveToDate);
            // The child element is spelled smptpAddresses in the fixture, and the builder must use
            // the same spelling for the second pass to succeed.
            Assert.Equal(new[] { "bob@example.test" }, mail.SmtpAddresses);
            Assert.Equal(IntraFieldRelationOperator.doesnotContain, mail.SmtpAddressesIntraOperator);
            Assert.Equal(new[] { "carol@example.test" }, mail.RecipientList);
            Assert.Equal(IntraFieldRelationOperator.containsAny, mail.RecipientListIntraOperator);
            Assert.Equal("plan.xlsx", mail.AttachmentName);
            Assert.Equal(IntraFieldRelationOperator.exactPhrase, mail.AttachmentNameIntraOperator);

            FilesAdvanced files = Node<FilesAdvanced>(advanced);
            Assert.Equal("C:\\share", files.FolderPath);
            Assert.Equal(IntraFieldRelationOperator.doesnotContain, files.FolderPathIntraOperator);
            // fileName holds two names split on the semicolon.
            Assert.Equal(new[] { "plan.docx", "notes.txt" }, files.FileNames);
            Assert.Equal(IntraFieldRelationOperator.containsAny, files.FileNameIntraOperator);
            Assert.Equal(Sep13, files.ModifiedFromDate);
            Assert.Equal(Nov14, files.CreatedToDate);
            // accessedFromDate is absent from the fixture, so the property keeps
            // DateTime.MinValue; a built date attribute for it would have to parse back to the
            // same value.
            Assert.Equal(DateTime.MinValue, files.AccessedFromDate);
            Assert.Equal(new[] { "CORP\\alice" }, files.FQFileAccessList);
            Assert.Equal(IntraFieldRelationOperator.containsAny, files.FQFileAccessListIntraOperator);
            Assert.Equal(new[] { "CORP\\finance" }, files.FQFileAccessGroupList);
            Assert.True(files.FQFileAccessGroupBreakdown);

            // The admin part holds browse times, owner lists, AD credentials and the
            // client/app-type/subclient tree.
            CommonFieldsAdminComp admin = Node<CommonFieldsAdminComp>(search);
            Assert.Equal(Sep13, admin.BrowseFromTime);
            Assert.Equal(Nov14, admin.BrowseToTime);
            Assert.Equal(new[] { "CORP\\alice" }, admin.OwnerList);
            Assert.Equal(IntraFieldRelationOperator.containsAny, admin.OwnerListIntraOperator);
            Assert.Equal(new[] { "CORP\\finance" }, admin.OwnerGroupList);
            Assert.True(admin.OwnerGroupBreakdown);
            Assert.True(admin.SearchEmailOwners);
            Assert.False(admin.SearchFileOwners);
            // The credentials are keyed by the lower-cased domain taken from adServiceUserName
            // ('CORP\\svc' gives key corp and user name svc); flags='1' turns on UseSecureLDAP,
            // and the server name and password pass through unchanged.
            Credentials credentials = admin.CredentialMap["corp"];
            Assert.Equal(new object[] { "svc", "pw", "dc1.corp.test", true },
                         new object[] { credentials.ADServiceUserName, credentials.ADServicePassword, credentials.ADServerName, credentials.UseSecureLDAP });
            // The search clients are a list of nodes of one type, so GetNodeList is used instead
            // of Node, and the order of the XML is kept.
            SearchClient[] clients = Node<SearchClients>(admin).GetNodeList(typeof(SearchClient).ToString()).Cast<SearchClient>().ToArray();
            Assert.Equal(new uint[] { 5, 6 }, clients.Select(c => c.ClientId));
            // Single() asserts exactly one appTypes element under the first client; its subclient
            // children fill SubclientList in order.
            AppTypeAdmin appType = (AppTypeAdmin)clients[0].GetNodeList(typeof(AppTypeAdmin).ToString()).Single();
            Assert.Equal(33u, appType.AppTypeID);
            Assert.Equal(new uint[] { 2, 3 }, appType.SubclientList);
            // A searchClient with no children is kept with an empty app-type list.
            Assert.Empty(clients[1].GetNodeList(typeof(AppTypeAdmin).ToString()));
        }

        [Fact]
        public void SearchRequest_ParsesEveryPart_AndItsBuiltXmlParsesToTheSameValues()
        {
            // Parse the fixture and check it, then check that the built XML starts with the
            // request root.
            DM2Search search = Parse(FullRequest);
            AssertFullRequest(search);

            string built = search.BuildQueryXML();
            Assert.StartsWith("<DM2ContentIndexing_SearchRequest>", built);
            DM2Search again = Parse(built);
            AssertFullRequest(again);
            // Building the reparsed request must give the same string, so building is stable once
            // values have been through one round trip.
            Assert.Equal(built, again.BuildQueryXML());
        }

        /// <summary>
        /// Response fixture: processing info with one navigator of two buckets, a file result with
        /// tags and security, and a mail result whose fields sit under appSpecific/eMail.
        /// </summary>
        private const string FullResponse =
            "<?xml version='1.0'?><DM2ContentIndexing_SearchResponse>" +
            " <proccessingInfo searchRequestId='q-301' keyWords='budget' totalHits='42' sampledHits='40' timeTakenSeconds='2.5'" +
            "  fromResultOffset='0' pageSize='10' searchHint='budgets'>" +
            "  <appliedBuckets val='type:pdf'/>" +
            "  <navigator navDisplayName='File type' displayUnits='files' navigationBranchId='nav-type'>" +
            "   <bucket bucketName='pdf' numberOfEntries='30'/><bucket bucketName='docx' numberOfEntries='12'/>" +
            "  </navigator>" +
            " </proccessingInfo>" +
            " <resultItems>" +
            "  <resultItem filePath='C:\\share\\plan.docx' appType='33' appId='101' commcellNo='2' clientId='7' sizeKB='2048'" +
            "   documentId='doc-1' MIMEType='application/msword' modifiedTime='1600000000' jobId='900' ciJobId='901' backupTime='1700000000'" +
            "   aFileId='5' aFileOffset='64' aFileLength='512' dynTeaser='the plan' rank='0.75' viewsourceurl='http://viewer.example.test/1'>" +
            "   <tags><tag id='red' userId='alice'/><tag id='blue' userId='bob'/></tags>" +
            "   <security fileOwner='CORP\\alice'/>" +
            "  </resultItem>" +
            "  <resultItem appType='54' appId='102' jobId='902'>" +
            "   <appSpecific><eMail mailBox='alice' subject='Q3 plan' recieveTime='1700000000' links='2' linkOwners='alice' attachedTo='x'" +
            "    attachments='plan.xlsx' attachmentName='plan.xlsx' to='Carol' from='Bob' cc='Dan' bcc='Eve' smtpto='carol@example.test'" +
            "    smtpfrom='bob@example.test' smtpcc='dan@example.test' smtpbcc='eve@example.test' messageFlags='4'/></appSpecific>" +
            "  </resultItem>" +
            " </resultItems>" +
            "</DM2ContentIndexing_SearchResponse>";

        /// <summary>
        /// Shared checks for FullResponse. tagCount is 2 for the parsed fixture and 3 after the
        /// test adds a tag; the expected tag list is cut to that length with Take.
        /// </summary>
        private static void AssertFullResponse(ResultSet set, int tagCount)
        {
            ProccessingInformation info = Part<ProccessingInformation>(set);
            Assert.Equal("q-301", info.QueryId);
            Assert.Equal("budget", info.KeyWordString);
            // totalHits, sampledHits, fromResultOffset and pageSize, compared in that order as
            // ulong.
            Assert.Equal(new ulong[] { 42, 40, 0, 10 }, new[] { info.TotalHits, info.SamplingHits, info.FromResultOffset, info.PageSize });
            Assert.Equal(2.5, info.TimeTakenInSeconds);
            Assert.Equal("budgets", info.SearchHint);
            Assert.Equal(new[] { "type:pdf" }, info.AppliedBuckets);
            // A single navigator is expected; its buckets form a name-to-count dictionary.
            Navigator nav = (Navigator)info.GetNodeList(typeof(Navigator).ToString()).Single();
            Assert.Equal(new[] { "File type", "files", "nav-type" }, new[] { nav.DisplayName, nav.DisplayUnits, nav.NavigationBranchId });
            Assert.Equal(new Dictionary<string, ulong> { { "pdf", 30 }, { "docx", 12 } }, nav.Buckets);

            ResultItem[] items = Part<ResultItems>(set).GetNodeList(typeof(ResultItem).ToString()).Cast<ResultItem>().ToArray();
            Assert.Equal(2, items.Length);
            ResultItem file = items[0];
            // The full path is split at its last backslash into FolderPath and FileName.
            Assert.Equal(new[] { "C:\\share\\plan.docx", "C:\\share", "plan.docx" }, new[] { file.FilePath, file.FolderPath, file.FileName });
            Assert.Equal(new[] { 33, 101, 2, 7 }, new[] { file.AppType, file.AppId, file.CommCellNo, file.ClientId });
            // The sizeKB attribute value 2048 lands in SizeinBytes, and SizeinKB gives 2048 / 1024
            // = 2.0.
            Assert.Equal(2048, file.SizeinBytes);
            Assert.Equal(2.0, file.SizeinKB);
            Assert.Equal("doc-1", file.ContentId);
            Assert.Equal("application/msword", file.MIMEType);
            Assert.Equal(Sep13, file.ModifiedTime);
            Assert.Equal(Nov14, file.BackupTime);
            // jobId, ciJobId, aFileId, aFileOffset and aFileLength compared as one ulong array.
            Assert.Equal(new ulong[] { 900, 901, 5, 64, 512 }, new[] { file.JobId, file.CIJobId, file.AFileId, file.AFileOffset, file.AFileLength });
            Assert.Equal("the plan", file.DynTeaser);
            Assert.Equal(0.75, file.Rank);
            Assert.Equal("http://viewer.example.test/1", file.ViewSourceURL);
            Tag[] tags = Part<Tags>(file).GetNodeList(typeof(Tag).ToString()).Cast<Tag>().ToArray();
            Assert.Equal(tagCount, tags.Length);
            // Each tag is shown as user:tag so both the user and the tag id are checked for every
            // tag, in order.
            Assert.Equal(new[] { "alice:red", "bob:blue", "carol:green" }.Take(tagCount), tags.Select(t => t.UserID + ":" + t.TagID));
            Assert.Equal("CORP\\alice", Part<ResultSecurity>(file).FileOwner);

            ResultItem mailItem = items[1];
            Assert.Equal(54, mailItem.AppType);
            // A result without filePath reads back as an empty string, not null.
            Assert.Equal("", mailItem.FilePath);
            // Sets the empty path through the setter so the split into folder and file name is
            // also checked on empty input: both parts come out empty.
            mailItem.FilePath = "";
            Assert.Equal(("", ""), (mailItem.FolderPath, mailItem.FileName));
            // The mail fields sit two levels down: an EMail part inside the item's AppTypeSpecific
            // part.
            EMail mail = Part<EMail>(Part<AppTypeSpecific>(mailItem));
            // Fifteen string fields compared in attribute order, including the four smtp address
            // fields; links is kept as a string.
            Assert.Equal(new[] { "alice", "Q3 plan", "2", "alice", "x", "plan.xlsx", "plan.xlsx", "Carol", "Bob", "Dan", "Eve",
                                 "carol@example.test", "bob@example.test", "dan@example.test", "eve@example.test" },
                         new[] { mail.MailBox, mail.Subject, mail.Links, mail.LinkOwners, mail.AttachedTo, mail.Attachments, mail.AttachmentName,
                                 mail.To, mail.From, mail.CC, mail.BCC, mail.SMTPTo, mail.SMTPFrom, mail.SMTPCC, mail.SMTPBCC });
            Assert.Equal(Nov14, mail.RecieveTime);
            Assert.Equal(4, mail.MessageFlags);
        }

        [Fact]
        public void SearchResponse_ParsesEveryPart_AndItsBuiltXmlParsesToTheSameValues()
        {
            // Parse the response, check it, add a tag to the first item, build, and check the
            // reparsed set with the extra tag.
            ResultSet set = new ResultSet();
            Assert.True(set.ParseXML(FullResponse));
            AssertFullResponse(set, 2);

            ResultItem file = (ResultItem)Part<ResultItems>(set).GetNodeList(typeof(ResultItem).ToString())[0];
            // A user/tag string with leading, trailing and doubled slashes is accepted and adds
            // one tag.
            Assert.True(Part<Tags>(file).AddTagNodeFromUserTagString("/carol//green/"));
            // A string with three non-empty parts is refused and adds nothing, so the rebuilt set
            // has three tags, not four.
            Assert.False(Part<Tags>(file).AddTagNodeFromUserTagString("carol/green/extra"));

            string built = set.BuildXML();
            // The built response root carries an xmlns:xsi namespace declaration, so the check is
            // on a prefix of the root tag.
            Assert.Contains("<DM2ContentIndexing_SearchResponse xmlns:xsi=", built);
            ResultSet again = new ResultSet();
            Assert.True(again.ParseXML(built));
            AssertFullResponse(again, 3);
        }

        [Fact]
        public void AdminRequests_Parse_AndRefusedValuesThrowOrGiveNull()
        {
            // The three admin request types are built by a static CreateObject from their XML.
            PageRequest page = PageRequest.CreateObject("<DM2ContentIndexing_PageRequest searchRequestId='q-301' fromResultOffset='0' options='2'/>");
            Assert.Equal("q-301", page.QueryId);
            Assert.Equal(1ul, page.FromResultOffset);
            Assert.Equal(2ul, page.Options);

            NavigationRequest nav = NavigationRequest.CreateObject(
                "<DM2ContentIndexing_NavigationRequest searchRequestId='q-301' options='1' deleteBucket='2' navigationBranchId='nav-type'" +
                " bucketName='pdf'><deleteBucketNames name_1='pdf' name_2=' ' name_3='docx'/></DM2ContentIndexing_NavigationRequest>");
            // deleteBucket='2' reads as Delete true, and navigationBranchId and bucketName pass
            // through.
            Assert.Equal(new object[] { "q-301", 1ul, true, "nav-type", "pdf" },
                         new object[] { nav.QueryId, nav.Options, nav.Delete, nav.NavigationBranchId, nav.BucketName });
            // The name_N attributes of deleteBucketNames are collected in order, and the
            // whitespace-only name_2 is dropped.
            Assert.Equal(new[] { "pdf", "docx" }, nav.DeleteBucketNames);

            PushErrorRequest push = PushErrorRequest.CreateObject(
                "<DM2ContentIndexing_PushErrorRequest searchRequestId='q-301' jobId='77' pageSize='25' fromResultOffset='50' searchErrors='3'/>");
            // searchErrors='3' maps to the same enum value as searchJobOption='3' in the search
            // request.
            Assert.Equal(new object[] { "q-301", 77ul, 25ul, 50ul, SearchJobOptionType.ONLINE_CI_ERROR },
                         new object[] { push.QueryId, push.JobId, push.PageSize, push.FromResultOffSet, push.SearchErrors });

            // Parse failures give null; parsed requests that fail validation throw.
            Assert.Null(PageRequest.CreateObject("<OtherRequest searchRequestId='q'/>"));
            // A non-numeric options value is a parse failure (null), not a validation failure.
            Assert.Null(PageRequest.CreateObject("<DM2ContentIndexing_PageRequest searchRequestId='q' options='many'/>"));
            // An empty searchRequestId parses but fails validation, so it throws
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => PageRequest.CreateObject("<DM2ContentIndexing_PageRequest searchRequestId=''/>"));
            // A negative deleteBucket cannot be read and gives null.
            Assert.Null(NavigationRequest.CreateObject("<DM2ContentIndexing_NavigationRequest searchRequestId='q' deleteBucket='-1'/>"));
            Assert.Throws<ApplicationException>(() => NavigationRequest.CreateObject("<DM2ContentIndexing_NavigationRequest searchRequestId='q' navigationBranchId=''/>"));
            // searchErrors='16' is outside the accepted values and gives null, even with
            // searchRequestId also missing; a missing id on its own throws (next line).
            Assert.Null(PushErrorRequest.CreateObject("<DM2ContentIndexing_PushErrorRequest jobId='77' searchErrors='16'/>"));
            Assert.Throws<ApplicationException>(() => PushErrorRequest.CreateObject("<DM2ContentIndexing_PushErrorRequest searchRequestId='q'/>"));
        }

        [Fact]
        public void RequestVocabularies_MatchBetweenBuilderAndParser()
        {
            // Builds one request per pair of sort field and query type and checks that each pair
            // survives the build-then-parse round trip.
            foreach (SortFields field in Enum.GetValues(typeof(SortFields)))
            {
                foreach (QueryType type in Enum.GetValues(typeof(QueryType)))
                {
                    DM2Search search = new DM2Search();
                    // The common fields are built from code with no query source set, which the
                    // comment below covers.
                    Assert.True(search.AddQueryStructure(new CommonFields { SortByField = field, Query_Type = type, SearchDataOn = SearchDataResidingOn.online }));
                    CommonFields back = Node<CommonFields>(Rebuild(search));
                    Assert.Equal(field, back.SortByField);
                    Assert.Equal(type, back.Query_Type);
                    Assert.Equal(SearchDataResidingOn.online, back.SearchDataOn);
                    // Any source but galaxy goes out as web.
                    Assert.Equal(FastRequestSource.web, back.QuerySource);
                }
            }

            // sortBy and querySource ignore case; queryType does not, and an unknown value keeps the default.
            CommonFields cf = Node<CommonFields>(Request("", "querySource='GALAXY' sortBy='SIZE' queryType='exact_phrase'"));
            Assert.Equal(FastRequestSource.galaxy, cf.QuerySource);
            Assert.Equal(SortFields.size, cf.SortByField);
            Assert.Equal(QueryType.Any, cf.Query_Type);
            // 'name' is not a sort-field value, so the sort field stays relevance.
            Assert.Equal(SortFields.relevance, Node<CommonFields>(Request("", "querySource='web' sortBy='name'")).SortByField);

            // An unknown querySource fails the common fields, which the request then drops.
            DM2Search unknownSource = Parse("<DM2ContentIndexing_SearchRequest><cFieldsAllUsers querySource='mobile'/></DM2ContentIndexing_SearchRequest>");
            Assert.Null(Node<CommonFields>(unknownSource));
            Assert.Equal(FastRequestSource.none, unknownSource.QuerySource);
            Assert.False(new CommonFields().ParseXML("<cFieldsAllUsers querySource='mobile'/>"));
            // Only "1"/"0" are app-type flags.
            Assert.False(new SearchAppTypes().ParseXML("<searchAppTypes eMail='yes'/>"));
        }

        [Fact]
        public void IntraOperators_RoundTrip_ExceptTheFileNameOperatorWhichIsAlwaysAny()
        {
            // For each operator value, sets it on every operator field of every part, builds,
            // reparses, and expects it back on all but the file-name operator.
            foreach (IntraFieldRelationOperator op in Enum.GetValues(typeof(IntraFieldRelationOperator)))
            {
                CommonFields cf = new CommonFields { TagOperator = op, TagUserPairOperator = op };
                // Tags and tag/user pairs are added so their operators are actually written; the
                // mail, file and admin parts below are filled the same way.
                cf.InsertTag("red");
                cf.InsertTagUserPair("alice/red");
                EMailsAdvanced mail = new EMailsAdvanced
                {
                    Subject = "s", SubjectIntraOperator = op, To = "t", ToIntraOperator = op, From = "f", FromIntraOperator = op,
                    CC = "c", CCIntraOperator = op, BCC = "b", BCCIntraOperator = op, AttachmentName = "a", AttachmentNameIntraOperator = op,
                    RecipientListDelimString = "r1;r2", RecipientListIntraOperator = op, SmtpAddressesIntraOperator = op
                };
                mail.SmtpAddresses.Add("x@example.test");
                FilesAdvanced files = new FilesAdvanced { FolderPath = "/data", FolderPathIntraOperator = op, FileNameIntraOperator = op, FileName = "a.txt",
                                                          FQFileAccessListIntraOperator = op, FQFileAccessGroupListIntraOperator = op };
                files.FQFileAccessList.Add("u1");
                files.FQFileAccessGroupList.Add("g1");
                CommonFieldsAdminComp admin = new CommonFieldsAdminComp { BrowseFromTime = Sep13, BrowseToTime = Nov14,
                                                                          OwnerListIntraOperator = op, OwnerGroupListIntraOperator = op };
                admin.OwnerList.Add("o1");
                admin.OwnerGroupList.Add("g1");
                AppTypeAdvanced advanced = new AppTypeAdvanced();
                // The mail and file sections must be added to AppTypeAdvanced before it is added
                // to the search, since an empty AppTypeAdvanced is refused.
                Assert.True(advanced.AddQueryStructure(mail));
                Assert.True(advanced.AddQueryStructure(files));
                DM2Search search = new DM2Search();
                Assert.True(search.AddQueryStructure(cf));
                Assert.True(search.AddQueryStructure(advanced));
                Assert.True(search.AddQueryStructure(admin));

                DM2Search back = Rebuild(search);
                CommonFields cfBack = Node<CommonFields>(back);
                EMailsAdvanced mailBack = Node<EMailsAdvanced>(Node<AppTypeAdvanced>(back));
                FilesAdvanced filesBack = Node<FilesAdvanced>(Node<AppTypeAdvanced>(back));
                CommonFieldsAdminComp adminBack = Node<CommonFieldsAdminComp>(back);
                Assert.All(new[] { cfBack.TagOperator, cfBack.TagUserPairOperator,
                                   mailBack.SubjectIntraOperator, mailBack.ToIntraOperator, mailBack.FromIntraOperator, mailBack.CCIntraOperator,
                                   mailBack.BCCIntraOperator, mailBack.AttachmentNameIntraOperator, mailBack.RecipientListIntraOperator,
                                   mailBack.SmtpAddressesIntraOperator, filesBack.FolderPathIntraOperator, filesBack.FQFileAccessListIntraOperator,
                                   filesBack.FQFileAccessGroupListIntraOperator, adminBack.OwnerListIntraOperator, adminBack.OwnerGroupListIntraOperator },
                           o => Assert.Equal(op, o));
                // The file-name operator comes back containsAny for every value set.
                Assert.Equal(IntraFieldRelationOperator.containsAny, filesBack.FileNameIntraOperator);
                // 'r1;r2' comes back as two recipients.
                Assert.Equal(new[] { "r1", "r2" }, mailBack.RecipientList);
            }
        }

        [Fact]
        public void MandatoryParts_AreRequiredToAddAndToBuild()
        {
            // Request side: the common fields are mandatory, and each part needs some data of its own.
            Assert.Throws<InvalidOperationException>(() => new DM2Search().BuildQueryXML());
            Assert.False(new DM2Search().AddQueryStructure(new AppTypeAdvanced()));
            Assert.False(new AppTypeAdvanced().AddQueryStructure(new EMailsAdvanced()));
            Assert.False(new AppTypeAdvanced().AddQueryStructure(new FilesAdvanced()));
            // SPArchived and ExEMailArchived together, with no other flag, are refused as app
            // types.
            Assert.False(new CommonFields().AddQueryStructure(new SearchAppTypes { SPArchived = true, ExEMailArchived = true }));
            // A minimum size above the maximum is refused; with maximum 0 (next line) the same
            // minimum is accepted, so 0 is not checked against the minimum.
            Assert.False(new DM2Search().AddQueryStructure(new CommonFields { MinumumFileSize = 500, MaximumFileSize = 100 }));
            Assert.True(new DM2Search().AddQueryStructure(new CommonFields { MinumumFileSize = 500, MaximumFileSize = 0 }));
            // A search client needs a client id; a client with an id still refuses an empty
            // app-type entry.
            Assert.False(new SearchClients().AddQueryStructure(new SearchClient()));
            Assert.False(new SearchClient { ClientId = 5 }.AddQueryStructure(new AppTypeAdmin()));

            // Response side.
            ResultSet set = new ResultSet();
            // Processing info needs a query id; the set still cannot build until ResultItems is
            // added, and an empty ResultItems then builds as a self-closing element.
            Assert.False(set.AddResultStructure(new ProccessingInformation()));
            Assert.True(set.AddResultStructure(new ProccessingInformation { QueryId = "q" }));
            Assert.Throws<InvalidOperationException>(() => set.BuildXML());
            Assert.True(set.AddResultStructure(new ResultItems()));
            Assert.Contains("<resultItems />", set.BuildXML());
            // A navigator with only a display name is refused.
            Assert.False(new ProccessingInformation { QueryId = "q" }.AddResultStructure(new Navigator { DisplayName = "Type" }));
            // A Windows file-system result with no other data is refused, while an Exchange
            // mailbox result with no other data is accepted, so each app type has its own required
            // fields.
            Assert.False(new ResultItems().AddResultStructure(new ResultItem { AppType = APPTYPECONSTANTS.CV_APPTYPE_WINDOWS_FILESYSTEM }));
            Assert.True(new ResultItems().AddResultStructure(new ResultItem { AppType = APPTYPECONSTANTS.CV_APPTYPE_MSEXCHANGE_MAILBOX }));
            // An empty security part is refused by the result item.
            Assert.False(new ResultItem().AddResultStructure(new ResultSecurity()));
            AppTypeSpecific noMail = new AppTypeSpecific();
            // Building AppTypeSpecific with no EMail part throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => noMail.BuildXML());
        }

        [Fact]
        public void Duplicates_AreRefused_AndModifyReplaces()
        {
            DM2Search search = new DM2Search();
            // A second common fields part, or a part that does not belong at this level, throws
            // ApplicationException.
            Assert.True(search.AddQueryStructure(new CommonFields { QueryId = "first" }));
            Assert.Throws<ApplicationException>(() => search.AddQueryStructure(new CommonFields { QueryId = "second" }));
            Assert.Throws<ApplicationException>(() => search.AddQueryStructure(new SearchAppTypes { All = true }));
            // ModifyQueryStructure throws for a part the search does not hold.
            Assert.Throws<ApplicationException>(() => search.ModifyQueryStructure(new CommonFieldsAdminComp()));
            // Replacing the common fields leaves a single node in the collection, holding the new
            // QueryId.
            Assert.True(search.ModifyQueryStructure(new CommonFields { QueryId = "second" }));
            Assert.Equal("second", Node<CommonFields>(search).QueryId);
            Assert.Single(search.NodeCollection);

            // Repeated parts in the XML: the second common fields throws, the second search client is kept.
            Assert.Throws<ApplicationException>(() => Parse(
                "<DM2ContentIndexing_SearchRequest><cFieldsAllUsers querySource='web'/><cFieldsAllUsers querySource='web'/></DM2ContentIndexing_SearchRequest>"));
            SearchClients clients = new SearchClients();
            // Search clients are a list: the second client is kept next to the first.
            Assert.True(clients.AddQueryStructure(new SearchClient { ClientId = 1 }));
            Assert.True(clients.AddQueryStructure(new SearchClient { ClientId = 2 }));
            Assert.Equal(2, clients.GetNodeList(typeof(SearchClient).ToString()).Length);

            // The Insert calls drop repeats (strings ignoring case).
            CommonFields cf = new CommonFields();
            Assert.True(cf.InsertClient(7));
            Assert.False(cf.InsertClient(7));
            Assert.True(cf.InsertFilter("ext:PDF"));
            Assert.False(cf.InsertFilter("EXT:pdf"));
            Assert.True(cf.InsertTag("Red"));
            Assert.False(cf.InsertTag("red"));
            Assert.True(cf.InsertSearchJobId(5));
            Assert.False(cf.InsertSearchJobIdString("5"));
            FilesAdvanced files = new FilesAdvanced();
            Assert.True(files.InsertFileName("A.TXT"));
            Assert.False(files.InsertFileName("a.txt"));
            EMailsAdvanced mail = new EMailsAdvanced();
            // After the first delegate is added, a second key differing only in case and one
            // middle character is refused.
            Assert.True(mail.InsertDelegate("CORP\\a-b", new List<string> { "Inbox" }));
            Assert.False(mail.InsertDelegate("corp\\aXb", new List<string>()));

            // Response side: single parts are refused quietly, repeated buckets throw.
            ResultSet set = new ResultSet();
            // A second ResultItems is refused with false, not an exception.
            Assert.True(set.AddResultStructure(new ResultItems()));
            Assert.False(set.AddResultStructure(new ResultItems()));
            Navigator nav = new Navigator();
            Assert.True(nav.InsertNavigationElement("pdf", 3));
            // An empty bucket name is refused; a repeated name throws ArgumentException instead.
            Assert.False(nav.InsertNavigationElement("", 3));
            Assert.Throws<ArgumentException>(() => nav.InsertNavigationElement("pdf", 4));
        }

        [Fact]
        public void SearchAppTypes_SharepointAttributeIsRead()
        {
            // Before the mend a request choosing SharePoint alone had no source and its app types were dropped.
            SearchAppTypes types = Node<SearchAppTypes>(Node<CommonFields>(Request("<searchAppTypes sharepoint='1'/>")));
            Assert.NotNull(types);
            Assert.True(types.SharePoint);
            Assert.False(types.EMail);

            CommonFields cf = new CommonFields();
            // FileSystem together with SharePoint is accepted and SharePoint survives the round
            // trip.
            Assert.True(cf.AddQueryStructure(new SearchAppTypes { FileSystem = true, SharePoint = true }));
            DM2Search search = new DM2Search();
            Assert.True(search.AddQueryStructure(cf));
            Assert.True(Node<SearchAppTypes>(Node<CommonFields>(Rebuild(search))).SharePoint);
            // 'true' is not accepted as a flag value.
            Assert.False(new SearchAppTypes().ParseXML("<searchAppTypes sharepoint='true'/>"));
        }

        [Fact]
        public void SearchAppTypes_WithAnEndTag_ParsesAndTheFollowingPartsAreKept()
        {
            // searchAppTypes written with an end tag holding a newline must not stop the reader:
            // the client element after it is still read.
            CommonFields cf = Node<CommonFields>(Request("<searchAppTypes eMail='1' file='0'>\n</searchAppTypes><client val='7'/>"));
            // eMail='1' alone sets AllEMail.
            Assert.True(Node<SearchAppTypes>(cf).AllEMail);
            Assert.Equal(new ulong[] { 7 }, cf.Clients);
        }

        [Fact]
        public void TagOperators_AreKeptWhateverTheAttributeOrder()
        {
            // The operator attribute comes before val here, the reverse of FullRequest, to check
            // the value is read whatever the attribute order.
            CommonFields cf = Node<CommonFields>(Request("<tags intraoperator='1' val='a;b;'/><tagusers intraoperator='3' val='u/a;'/>"));
            Assert.Equal(new[] { "a", "b" }, cf.TagList);
            Assert.Equal(IntraFieldRelationOperator.containsAny, cf.TagOperator);
            Assert.Equal(new[] { "u/a" }, cf.TagUserPairList);
            Assert.Equal(IntraFieldRelationOperator.exactPhrase, cf.TagUserPairOperator);
            // Without an operator attribute the default containsAll stays.
            Assert.Equal(IntraFieldRelationOperator.containsAll, Node<CommonFields>(Request("<tags val='a;'/>")).TagOperator);
        }

        [Fact]
        public void ProcessingInfo_TimeTakenSecondsIsRead()
        {
            ProccessingInformation info = new ProccessingInformation();
            // timeTakenSeconds is read as a decimal number of seconds.
            Assert.True(info.ParseXML("<proccessingInfo searchRequestId='q' timeTakenSeconds='1.25'/>"));
            Assert.Equal(1.25, info.TimeTakenInSeconds);

            ResultSet set = new ResultSet();
            // Set in milliseconds: 3040 ms is written and read back as 3.04 seconds.
            ProccessingInformation built = new ProccessingInformation { QueryId = "q", TimeTakeninMilliSeconds = 3040 };
            Assert.True(set.AddResultStructure(built));
            Assert.True(set.AddResultStructure(new ResultItems()));
            ResultSet back = new ResultSet();
            Assert.True(back.ParseXML(set.BuildXML()));
            Assert.Equal(3.04, Part<ProccessingInformation>(back).TimeTakenInSeconds);
        }
    }
}
