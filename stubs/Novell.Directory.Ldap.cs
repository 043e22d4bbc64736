// Stand-in for Novell.Directory.Ldap (the C# LDAP client library): the connection, search, entry,
// attribute and exception members the Linux directory authenticator calls, handing the work on to
// System.DirectoryServices.Protocols. A connection makes simple binds; a search runs synchronously
// and its results are read with hasMore()/next(). Search references are not chased: with referral
// following off, next() throws LdapReferralException for each; with it on they are passed over.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Protocols = System.DirectoryServices.Protocols;

namespace Novell.Directory.Ldap
{
    public class LdapConstraints
    {
        public bool ReferralFollowing { get; set; }
    }

    public class LdapSearchConstraints : LdapConstraints
    {
    }

    public class LdapConnection
    {
        /// <summary>
        /// The library also defines SCOPE_ONE (1) and SCOPE_SUB (2); this stub defines only the
        /// base scope. Search still casts any scope number straight to SearchScope, whose Base,
        /// OneLevel and Subtree values are 0, 1 and 2.
        /// </summary>
        public const int SCOPE_BASE = 0;

        private Protocols.LdapDirectoryIdentifier server;
        private Protocols.LdapConnection connection;
        private LdapConstraints constraints = new LdapSearchConstraints();

        public LdapConstraints Constraints
        {
            get { return constraints; }
            set { constraints = value; }
        }

        public LdapSearchConstraints SearchConstraints
        {
            get { return new LdapSearchConstraints { ReferralFollowing = constraints.ReferralFollowing }; }
        }

        /// <summary>
        /// As in the library, the host may end in ":port", which then replaces the port argument.
        /// </summary>
        public void Connect(string host, int port)
        {
            int colon = host.LastIndexOf(':');
            int hostPort;
            if (colon > 0 && int.TryParse(host.Substring(colon + 1), out hostPort))
            {
                port = hostPort;
                host = host.Substring(0, colon);
            }
            server = new Protocols.LdapDirectoryIdentifier(host, port, false, false);
            Open(Protocols.AuthType.Basic);
        }

        private void Open(Protocols.AuthType authType)
        {
            connection = new Protocols.LdapConnection(server);
            connection.AuthType = authType;
            connection.SessionOptions.ProtocolVersion = 3;
            connection.SessionOptions.ReferralChasing = Protocols.ReferralChasingOptions.None;
        }

        /// <summary>A failed bind leaves the connection anonymous, as the protocol has it.</summary>
        public void Bind(string dn, string passwd)
        {
            try
            {
                connection.Bind(new NetworkCredential(dn, passwd));
            }
            catch (Protocols.LdapException e)
            {
                connection.Dispose();
                Open(Protocols.AuthType.Anonymous);
                throw new LdapException(e.Message, e.ErrorCode, e.ServerErrorMessage, null, e);
            }
        }

        public LdapSearchResults Search(string @base, int scope, string filter, string[] attrs, bool typesOnly)
        {
            Protocols.SearchRequest request = new Protocols.SearchRequest(@base, filter, (Protocols.SearchScope)scope, attrs);
            request.TypesOnly = typesOnly;
            Protocols.SearchResponse response;
            LdapException failure = null;
            try
            {
                response = (Protocols.SearchResponse)connection.SendRequest(request);
            }
            catch (Protocols.DirectoryOperationException e)
            {
                response = e.Response as Protocols.SearchResponse;
                failure = new LdapException(e.Message, (int)e.Response.ResultCode, e.Response.ErrorMessage, e.Response.MatchedDN, e);
                if (response == null || response.Entries.Count == 0)
                {
                    throw failure;
                }
            }
            catch (Protocols.LdapException e)
            {
                throw new LdapException(e.Message, e.ErrorCode, e.ServerErrorMessage, null, e);
            }

            // Entries first, then the references, then the error that ended a partial result.
            List<object> items = new List<object>();
            foreach (Protocols.SearchResultEntry entry in response.Entries)
            {
                items.Add(new LdapEntry(entry));
            }
            // When referral following is on, the library chases each search reference over a new
            // connection and adds the entries found there. This stub drops the references instead,
            // so those entries never appear in the results.
            if (!constraints.ReferralFollowing)
            {
                foreach (Protocols.SearchResultReference reference in response.References)
                {
                    // Result code 10 is the LDAP referral code. The library's
                    // LdapReferralException lists every referral URL through getReferrals. This
                    // stub has no such list and keeps only the reference's first URL, as the
                    // server error message.
                    items.Add(new LdapReferralException("Search result reference received", 10,
                        reference.Reference.Length > 0 ? reference.Reference[0].ToString() : null, null, null));
                }
            }
            if (failure != null)
            {
                items.Add(failure);
            }
            return new LdapSearchResults(items);
        }

        public void Disconnect()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }
    }

    public class LdapSearchResults
    {
        private readonly Queue<object> items;

        internal LdapSearchResults(IEnumerable<object> results)
        {
            items = new Queue<object>(results);
        }

        /// <summary>Entries and errors not yet read with next().</summary>
        public int Count
        {
            get { return items.Count; }
        }

        public bool hasMore()
        {
            return items.Count > 0;
        }

        public LdapEntry next()
        {
            if (items.Count == 0)
            {
                throw new InvalidOperationException("No more search results");
            }
            object item = items.Dequeue();
            LdapException error = item as LdapException;
            if (error != null)
            {
                throw error;
            }
            return (LdapEntry)item;
        }
    }

    public class LdapEntry
    {
        private readonly string dn;
        private readonly LdapAttributeSet attributes = new LdapAttributeSet();

        public LdapEntry()
        {
        }

        internal LdapEntry(Protocols.SearchResultEntry entry)
        {
            dn = entry.DistinguishedName;
            foreach (Protocols.DirectoryAttribute attribute in entry.Attributes.Values)
            {
                attributes.Add(new LdapAttribute(attribute.Name, (byte[][])attribute.GetValues(typeof(byte[]))));
            }
        }

        public string DN
        {
            get { return dn; }
        }

        public LdapAttributeSet getAttributeSet()
        {
            return attributes;
        }
    }

    public class LdapAttributeSet : IEnumerable
    {
        private readonly List<LdapAttribute> attributes = new List<LdapAttribute>();

        internal void Add(LdapAttribute attribute)
        {
            attributes.Add(attribute);
        }

        public IEnumerator GetEnumerator()
        {
            return attributes.GetEnumerator();
        }
    }

    public class LdapAttribute
    {
        private readonly string name;
        private readonly byte[][] values;

        internal LdapAttribute(string name, byte[][] values)
        {
            this.name = name;
            this.values = values;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>The first value as UTF-8 text, or null when the attribute has no value.</summary>
        public string StringValue
        {
            get { return values.Length == 0 ? null : Encoding.UTF8.GetString(values[0]); }
        }

        public string[] StringValueArray
        {
            get { return Array.ConvertAll(values, value => Encoding.UTF8.GetString(value)); }
        }

        /// <summary>The first value's bytes, or null when the attribute has no value.</summary>
        public byte[] ByteValue
        {
            get { return values.Length == 0 ? null : values[0]; }
        }
    }

    /// <summary>
    /// Carries the LDAP result code, the server's error message and the matched DN.
    /// </summary>
    public class LdapException : Exception
    {
        private readonly int resultCode;
        private readonly string ldapErrorMessage;
        private readonly string matchedDN;

        /// <summary>
        /// This constructor is internal, unlike the library's public LdapException constructors, so
        /// code outside this assembly cannot create one.
        /// </summary>
        internal LdapException(string message, int resultCode, string serverMessage, string matchedDN, Exception inner)
            : base(message, inner)
        {
            this.resultCode = resultCode;
            ldapErrorMessage = serverMessage;
            this.matchedDN = matchedDN;
        }

        public int ResultCode
        {
            get { return resultCode; }
        }

        public string LdapErrorMessage
        {
            get { return ldapErrorMessage; }
        }

        public string MatchedDN
        {
            get { return matchedDN; }
        }
    }

    public class LdapReferralException : LdapException
    {
        internal LdapReferralException(string message, int resultCode, string serverMessage, string matchedDN, Exception inner)
            : base(message, resultCode, serverMessage, matchedDN, inner)
        {
        }
    }
}
