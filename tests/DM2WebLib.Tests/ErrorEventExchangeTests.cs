/*
 * Exercises the error-reply builders, the message field checks, the static maintenance events,
 * Exchange path parsing, the retention-tag cache lookup and the tag-name cache, asserting exact
 * outputs for sample inputs. Several tests read the shared log file through DefaultLog to confirm
 * that a failure or a cache miss was written there. The event test and the cache tests change
 * process-wide static state. Handlers are removed in a finally block, and cache keys carry
 * test-specific suffixes so they do not collide with entries from other tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DM2ContentIndexingMsg;
using DM2WebLib.DM2Cache;
using DM2WebLib.Utils;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>Jobs C16 and C18 (error replies, message checks, events), U21 (Exchange paths) and TagNameUtil of U22.</summary>
    public class ErrorEventExchangeTests
    {
        /// <summary>
        /// Returns the current text of the file the shared logger writes to. Assertions search it
        /// for a substring unique to one test, such as 'input-c16' or 'handler-c18-5', so text
        /// logged by other tests does not matter.
        /// </summary>
        private static string DefaultLog()
        {
            return TestEnvironment.ReadLog(LogUtil.getLogger().Logger.GetLogFileName());
        }

        [Fact]
        public void ErrorReplies_CarryCodesAndMessages()
        {
            // An exception with an inner exception gives errorCode 1 and a message that starts
            // with the outer message and stack trace and ends with the inner message. Only the two
            // ends are checked because the stack trace text varies between runs.
            Error full = ErrorUtil.buildError(new InvalidOperationException("outer", new ArgumentException("inner")));
            Assert.Equal(1, full.errorCode);
            Assert.StartsWith("Excpetion: [outer]. Stack Trace: [", full.errLogMessage);
            Assert.EndsWith("Inner Excpetion: [inner].", full.errLogMessage);
            // A null exception still gives an Error object, with code 1 and an empty message
            // rather than null.
            Error none = ErrorUtil.buildError(null);
            Assert.Equal((1, ""), (none.errorCode, none.errLogMessage));

            // buildSimpleUnknownError fixes the code at 1003 and puts the exception message in
            // brackets after fixed text. buildSimpleError applies format arguments, so '{0} of
            // {1}' with 1 and 2 becomes '1 of 2'.
            Error unknown = ErrorUtil.buildSimpleUnknownError(new TimeoutException("slow"));
            Assert.Equal((1003, "Unexpected error fetching case list [slow]"), (unknown.errorCode, unknown.errLogMessage));
            Error simple = ErrorUtil.buildSimpleError(42, "{0} of {1}", 1, 2);
            Assert.Equal((42, "1 of 2"), (simple.errorCode, simple.errLogMessage));

            // GetDM2ErrorObject translates a GUI response: code 7 becomes 4508 and code 3 becomes
            // 0, and the message is copied in both cases. A null response gives code 0 and a null
            // message instead of throwing.
            DM2ContentIndexingDataContract.Error denied = ErrorUtil.GetDM2ErrorObject(new CVGuiDataContract.GenericResp { errorCode = 7, errorMessage = "denied" });
            Assert.Equal((4508, "denied"), (denied.errorCode, denied.errLogMessage));
            DM2ContentIndexingDataContract.Error other = ErrorUtil.GetDM2ErrorObject(new CVGuiDataContract.GenericResp { errorCode = 3, errorMessage = "other" });
            Assert.Equal((0, "other"), (other.errorCode, other.errLogMessage));
            DM2ContentIndexingDataContract.Error empty = ErrorUtil.GetDM2ErrorObject(null);
            Assert.Equal((0, (string)null), (empty.errorCode, empty.errLogMessage));

            // GetApiGenericResp formats the message, so 'bad {0}' with 'input-c16' gives 'bad
            // input-c16'. It also logs the code and message, which the log search on the next
            // lines confirms.
            ApiDataContract.GenericResp api = ErrorUtil.GetApiGenericResp("C16Test::Api", 12, "bad {0}", "input-c16");
            Assert.Equal((12, "bad input-c16"), (api.errorCode, api.errorMessage));
            Assert.Contains("Error code [12], Message [bad input-c16]", DefaultLog());
        }

        [Fact]
        public void MessageChecks_RequireTheFieldsOfEachKind()
        {
            // The domain object is shared with user, so changing its serviceType later also
            // changes whether user counts as fully supplied.
            DomainInfo domain = new DomainInfo { domainName = "corp", serviceUserName = "svc", servicePassword = "pw", serviceType = 2 };
            UserInfo user = new UserInfo { userName = "alice", userGuid = "g-1", domain = domain };
            // isUserInfoSupplied needs only a user name. An empty UserInfo gives false, and so
            // does an object of another type, here a string, instead of throwing.
            Assert.True(MessageValidationUtil.isUserInfoSupplied(new UserInfo { userName = "alice" }));
            Assert.False(MessageValidationUtil.isUserInfoSupplied(new UserInfo()));
            Assert.False(MessageValidationUtil.isUserInfoSupplied("alice"));
            // isFullUserInfoSupplied also needs a user GUID and a complete domain; the case
            // without userGuid fails even though its domain is complete.
            Assert.True(MessageValidationUtil.isFullUserInfoSupplied(user));
            Assert.False(MessageValidationUtil.isFullUserInfoSupplied(new UserInfo { userName = "alice", domain = domain }));
            Assert.True(MessageValidationUtil.isFullDomainInfoSupplied(domain));
            // Setting serviceType to 0 makes the shared domain incomplete, which turns the earlier
            // true result for user into false; a null domain is rejected as well.
            domain.serviceType = 0;
            Assert.False(MessageValidationUtil.isFullUserInfoSupplied(user));
            Assert.False(MessageValidationUtil.isFullDomainInfoSupplied(null));

            // isFullCIServerInfoSupplied needs different fields for each provider type.
            // ELASTIC_SEARCH needs clientName and cIServerURL, WINDOWS_INDEX_SEARCH needs a
            // non-zero clientId, and AZURE_INDEX_SEARCH also needs cloudID. An argument that is
            // not a CIServer returns false.
            Assert.True(MessageValidationUtil.isFullCIServerInfoSupplied(new CIServer { type = SearchProvider.ELASTIC_SEARCH, clientName = "c", cIServerURL = "u" }));
            Assert.False(MessageValidationUtil.isFullCIServerInfoSupplied(new CIServer { type = SearchProvider.ELASTIC_SEARCH, clientName = "c" }));
            Assert.True(MessageValidationUtil.isFullCIServerInfoSupplied(new CIServer { type = SearchProvider.WINDOWS_INDEX_SEARCH, clientId = 4 }));
            Assert.False(MessageValidationUtil.isFullCIServerInfoSupplied(new CIServer { type = SearchProvider.WINDOWS_INDEX_SEARCH }));
            Assert.True(MessageValidationUtil.isFullCIServerInfoSupplied(new CIServer { type = SearchProvider.AZURE_INDEX_SEARCH, clientName = "c", cIServerURL = "u", cloudID = 3 }));
            Assert.False(MessageValidationUtil.isFullCIServerInfoSupplied(new CIServer { type = SearchProvider.AZURE_INDEX_SEARCH, clientName = "c", cIServerURL = "u" }));
            Assert.False(MessageValidationUtil.isFullCIServerInfoSupplied(user));
        }

        [Fact]
        public void MaintenanceEvents_ReachSubscribers_AndHandlerFailuresAreLogged()
        {
            // The handlers write into locals so the test can see what each event delivered. The
            // deleted-event handler throws on purpose, to show that a failing subscriber does not
            // make the On method throw.
            int userId = 0;
            DataSourceCreatedEventArgs created = null;
            WebserverEventHandlers.PseudoClientCreatedEventHandler onUser = a => userId = a.userId;
            WebserverEventHandlers.DataSourceCreatedEventHandler onCreated = a => created = a;
            WebserverEventHandlers.DataSourceDeletedEventHandler onDeleted = a => throw new InvalidOperationException("handler-c18-" + a.datasourceId);
            // The events are static, so every subscription is removed in the finally block;
            // otherwise these handlers would keep firing in later tests and the throwing one would
            // keep writing to the log.
            WebserverEventHandlers.PseudoClientCreated += onUser;
            WebserverEventHandlers.DataSourceCreated += onCreated;
            WebserverEventHandlers.DataSourceDeleted += onDeleted;
            try
            {
                WebserverEventHandlers.OnPseudoClientCreated(17);
                WebserverEventHandlers.OnDataSourceCreated(4, (CloudSourceType)2, (CloudSubSourceType)3);
                // This call must return normally even though its handler throws; the handler's
                // message, which includes the id 5, is expected in the log instead.
                WebserverEventHandlers.OnDataSourceDeleted(5);
            }
            finally
            {
                WebserverEventHandlers.PseudoClientCreated -= onUser;
                WebserverEventHandlers.DataSourceCreated -= onCreated;
                WebserverEventHandlers.DataSourceDeleted -= onDeleted;
            }
            Assert.Equal(17, userId);
            Assert.Equal((4, (CloudSourceType)2, (CloudSubSourceType)3), (created.cloudId, created.sourceType, created.subSourceType));
            Assert.Contains("handler-c18-5", DefaultLog());
            // After unsubscribing, raising the event again leaves userId at 17, which shows the
            // handler is really gone.
            WebserverEventHandlers.OnPseudoClientCreated(18);
            Assert.Equal(17, userId);
        }

        [Fact]
        public void ExchangePaths_GiveMailboxOwnerFolderAndJournalFile()
        {
            // The mailbox GUID is the text between the braces. A path without braces gives null,
            // and so does a null path, rather than an empty string.
            Assert.Equal("0f1e-22", ExchangeUtil.GetMailboxGUIDFromPath(@"\MB\{0f1e-22}\Inbox"));
            Assert.Null(ExchangeUtil.GetMailboxGUIDFromPath(@"\MB\Inbox"));
            Assert.Null(ExchangeUtil.GetMailboxGUIDFromPath(null));

            // The braced part becomes the owner and the trailing wildcard segments are dropped, so
            // '\{0f1e-22}\Inbox\Sub\**\*' gives owner '0f1e-22' and folder 'Inbox\Sub'.
            ExchangeUtil.GetOwnerFolderFromPath(@"\{0f1e-22}\Inbox\Sub\**\*", out string owner, out string folder);
            Assert.Equal(("0f1e-22", @"Inbox\Sub"), (owner, folder));
            // Paths without braces do not agree: '\MB\' yields two nulls, while '\Public' yields
            // two empty strings, so callers have to handle both null and empty.
            ExchangeUtil.GetOwnerFolderFromPath(@"\MB\", out owner, out folder);
            Assert.Equal(((string)null, (string)null), (owner, folder));
            ExchangeUtil.GetOwnerFolderFromPath(@"\Public", out owner, out folder);
            Assert.Equal(("", ""), (owner, folder));

            // Building the paths with Path.Combine keeps the expected values correct under either
            // directory separator.
            string dir = Path.Combine("jm", "store");
            // In these cases the file-name prefix depends on site mode. SearchOnly prefixes 'e_'
            // to x.eml but leaves Message.msg unchanged. PreviewOnly prefixes 'c_' to Message.msg
            // only. SITE_6000 leaves the path unchanged.
            Assert.Equal(Path.Combine(dir, "e_x.eml"), ExchangeUtil.GetJournalMailPath(Path.Combine(dir, "x.eml"), SiteMode.SearchOnly));
            Assert.Equal(Path.Combine(dir, "Message.msg"), ExchangeUtil.GetJournalMailPath(Path.Combine(dir, "Message.msg"), SiteMode.SearchOnly));
            Assert.Equal(Path.Combine(dir, "c_Message.msg"), ExchangeUtil.GetJournalMailPath(Path.Combine(dir, "Message.msg"), SiteMode.PreviewOnly));
            Assert.Equal(Path.Combine(dir, "x.eml"), ExchangeUtil.GetJournalMailPath(Path.Combine(dir, "x.eml"), SiteMode.PreviewOnly));
            Assert.Equal(Path.Combine(dir, "x.eml"), ExchangeUtil.GetJournalMailPath(Path.Combine(dir, "x.eml"), SiteMode.SITE_6000));
        }

        [Fact]
        public void RetentionTag_ComesFromTheCachedTable_OrAsAStub()
        {
            RetentionTagInfo hold = new RetentionTagInfo { tagId = "u21-hold" };
            // The table is stored under 'ExchangeRetentionTagDetails' with the CSDb entity, keyed
            // by tag id, which is where GetTagInfo finds it.
            CacheImpl.Add("ExchangeRetentionTagDetails", new Dictionary<string, RetentionTagInfo> { { hold.tagId, hold } }, CacheImpl.CacheEntity.CSDb);

            // A hit returns the cached instance itself. A miss returns a new object carrying only
            // the requested id and logs the miss, rather than returning null.
            Assert.Same(hold, ExchangeRetentionTagUtil.GetTagInfo("u21-hold"));
            RetentionTagInfo missing = ExchangeRetentionTagUtil.GetTagInfo("u21-none");
            Assert.Equal("u21-none", missing.tagId);
            Assert.Contains("Cannot find exchange retention tag info in cache for u21-none", DefaultLog());
        }

        [Fact]
        public void TagNames_AreCachedById()
        {
            // Assigning the same key twice keeps the later tag, as the name and full-name
            // assertions below confirm.
            TagNameUtil.TagNames["u22-1"] = new Tag { id = "u22-1", name = "Legal Hold u22", fullName = "Compliance/Legal Hold u22" };
            TagNameUtil.TagNames["u22-1"] = new Tag { id = "u22-1", name = "Renamed u22", fullName = "Compliance/Renamed u22" };
            TagNameUtil.TagNames["u22-2"] = new Tag { id = "u22-other", name = "Orphan u22", fullName = "Misc/Orphan u22" };

            Assert.Equal("Compliance/Renamed u22", TagNameUtil.GetFullName("u22-1"));
            Assert.Equal("Renamed u22", TagNameUtil.TagNames["u22-1"].name);
            // A tag whose own id differs from the key is known by name only.
            Assert.Equal("Orphan u22", TagNameUtil.TagNames["u22-2"].name);
            // GetFullName returns null for a key whose tag id differs from the key. For an unknown
            // key, where the indexer returns null, it returns an empty string instead.
            Assert.Null(TagNameUtil.GetFullName("u22-2"));
            Assert.Null(TagNameUtil.TagNames["u22-none"]);
            Assert.Equal("", TagNameUtil.GetFullName("u22-none"));
            // findTags matches names regardless of case and returns the keys. The orphan is not
            // found even when searched with its exact name in lower case.
            Assert.Equal(new List<string> { "u22-1" }, TagNameUtil.findTags("RENAMED U22"));
            Assert.Empty(TagNameUtil.findTags("orphan u22"));
        }
    }
}
