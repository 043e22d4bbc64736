/*
 * Drives the library's Authenticator and AuthUtils against the live servers of the shared
 * collection: password checks, a user's identity attributes, group resolution through nesting and
 * the primary group, browsing of groups, users, servers and services, and a generic LDAP login on
 * slapd. Expected SIDs and GUIDs come from SambaDirectory.Read on the database, since provisioning
 * generates them anew each run. The fixtures reach each test instance through the constructor, and
 * every test only reads the shared directory data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DM2WebLib.Security;
using DM2WebLib.Security.utils;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>Directory authentication jobs A1-A3, A5, A6 against Samba AD and A9 against slapd.</summary>
    [Collection(DirectoryServers.Name)]
    public class DirectoryTests
    {
        private readonly SambaDirectory samba;
        private readonly SlapdDirectory slapd;

        /// <summary>
        /// xUnit passes the collection's single fixture instances here, because the class is in the
        /// collection that declares them.
        /// </summary>
        public DirectoryTests(SambaDirectory samba, SlapdDirectory slapd)
        {
            this.samba = samba;
            this.slapd = slapd;
        }

        /// <summary>Signs alice in with the callers' default service type.</summary>
        private static Authenticator LoginAlice()
        {
            // Callers own the returned authenticator and dispose it; a failed bind stops the test
            // here instead of in a later assertion.
            Authenticator auth = new Authenticator { ADServerName = SambaDirectory.Host };
            Assert.True(auth.AuthenticateAgainstAD("alice", SambaDirectory.AlicePassword, SambaDirectory.Domain, false));
            return auth;
        }

        [Fact]
        public void Login_AcceptsTheRightPasswordOnly()
        {
            LoginAlice().Dispose();
            // A fresh authenticator for each attempt keeps state from the earlier successful bind
            // from hiding a failure.
            using (Authenticator auth = new Authenticator { ADServerName = SambaDirectory.Host })
                Assert.False(auth.AuthenticateAgainstAD("alice", "Wrong!Passw0rd", SambaDirectory.Domain, false));
            // In LDAP an empty password makes an unauthenticated bind that the protocol accepts,
            // so this checks the library still answers false.
            using (Authenticator auth = new Authenticator { ADServerName = SambaDirectory.Host })
                Assert.False(auth.AuthenticateAgainstAD("alice", "", SambaDirectory.Domain, false));
            // The static helper has to give the same answers as the instance login.
            Assert.True(AuthUtils.isValidADUser(SambaDirectory.Host, "alice", SambaDirectory.AlicePassword, SambaDirectory.Domain, false));
            Assert.False(AuthUtils.isValidADUser(SambaDirectory.Host, "alice", "Wrong!Passw0rd", SambaDirectory.Domain, false));
        }

        [Fact]
        public void UserIdentity_IsReadAsTheDirectoryHoldsIt()
        {
            // Values are read before the login so the comparisons use what the directory stored.
            Dictionary<string, string> alice = samba.Read("alice");
            using (Authenticator auth = LoginAlice())
            {
                Assert.False(auth.IsUserPresentinAD("nobody"));
                Assert.True(auth.IsUserPresentinAD("alice"));
                auth.SearchUserName = "alice";
                Assert.Equal(alice["objectSid"], auth.UserSID);
                Assert.Equal(alice["objectSid"], auth.ADUserSID);
                Assert.Equal(alice["objectGUID"], auth.ADUserGUID);
                Assert.Equal("Alice Archer", auth.UserDisplayName);
                Assert.Equal("alice@example.test", auth.SMTPAddress);
                // Every SMTP proxy address, primary and secondary.
                Assert.Equal("SMTP:alice@example.test;smtp:alice.archer@second.test;", auth.SMTPHistory);
                // A user the directory does not hold has no display name.
                auth.SearchUserName = "nobody";
                Assert.Equal("", auth.UserDisplayName);
            }
            // Lite mode builds its checker without the server name and sets it afterwards.
            using (Authenticator lite = new Authenticator { LiteMode = true, ADServerName = SambaDirectory.Host })
            {
                Assert.True(lite.AuthenticateAgainstAD("alice", SambaDirectory.AlicePassword, SambaDirectory.Domain, false));
                lite.SearchUserName = "alice";
                Assert.Equal("Alice Archer", lite.UserDisplayName);
            }
        }

        [Fact]
        public void UserGroups_IncludeNestedAndPrimaryGroups_WithTheirSidsAndGuids()
        {
            // All Staff and the built-in Users hold Domain Users, alice's primary group.
            string[] groups = { "All Staff", "Department", "Domain Users", "Team A", "Users" };
            // One attribute dictionary per expected group, in the same order as groups.
            Dictionary<string, string>[] held = groups.Select(samba.Read).ToArray();
            Dictionary<string, string> alice = samba.Read("alice");
            using (Authenticator auth = LoginAlice())
            {
                auth.SearchUserName = "alice";
                // Five groups: Team A directly, Department through Team A, Domain Users as the
                // primary group, and All Staff and Users through Domain Users; sorting makes the
                // comparison ignore order.
                Assert.Equal(groups, auth.DirectoryUserGroupNames.OrderBy(g => g));
                Assert.Equal(groups, auth.DirectoryUserGroupNamesWithHostName.OrderBy(g => g));
                Assert.Equal(groups, auth.DirectoryUserGroups.Select(g => g.objectName).OrderBy(g => g));
                Assert.Equal(held.Select(g => g["objectGUID"]).OrderBy(g => g),
                    auth.DirectoryUserGroups.Select(g => g.objectGuid).OrderBy(g => g));

                // Seven SIDs expected: alice's own, the well-known Everyone SID S-1-1-0, and the
                // five group SIDs.
                string[] sids = new[] { alice["objectSid"], "S-1-1-0" }.Concat(held.Select(g => g["objectSid"])).ToArray();
                // Despite its name, this list is separated by semicolons.
                Assert.Equal(sids.OrderBy(s => s), auth.SIDsCommaDelimitedList.Split(';').OrderBy(s => s));
                Assert.Equal(sids.OrderBy(s => s), auth.SIDList.OrderBy(s => s));
                // Six GUIDs: alice's followed by her five groups'.
                Assert.Equal(new[] { alice["objectGUID"] }.Concat(held.Select(g => g["objectGUID"])).OrderBy(g => g),
                    auth.ADUserAndGroupGUIDs.Split(';').OrderBy(g => g));
            }
        }

        [Fact]
        public void SwitchingTheUser_GivesTheSecondUsersGroups_WithTheCachedPrimaryGroup()
        {
            // Four groups: NULL Readers directly, Domain Users as primary group, and All Staff and
            // Users through it.
            string[] bobsGroups = { "All Staff", "Domain Users", "NULL Readers", "Users" };
            using (Authenticator auth = LoginAlice())
            {
                auth.SearchUserName = "alice";
                Assert.Contains("Domain Users", auth.DirectoryUserGroups.Select(g => g.objectName));
                // bob's primary group is now read from the cache alice's lookup filled.
                auth.SearchUserName = "bob";
                Assert.Equal(bobsGroups, auth.DirectoryUserGroups.Select(g => g.objectName).OrderBy(g => g));
                Assert.Equal(bobsGroups, auth.DirectoryUserGroupNames.OrderBy(g => g));

                // The user and member GUIDs are looked up again for the next user.
                Assert.StartsWith(samba.Read("bob")["objectGUID"], auth.ADGroupMembersGUIDs);
                auth.SearchUserName = "alice";
                Assert.StartsWith(samba.Read("alice")["objectGUID"], auth.ADGroupMembersGUIDs);
            }
        }

        [Fact]
        public void Browse_ListsGroupsUsersServersAndAGroupsUsers()
        {
            using (Authenticator auth = LoginAlice())
            {
                // A null argument lists everything; the assertions check groups and users are kept
                // apart and GUIDs match the stored ones.
                List<DirectoryGroupInfo> groups = auth.GetAllGroups(null).ToList();
                Assert.Contains(groups, g => g.GroupName == "Team A" && g.GroupGuid == samba.Read("Team A")["objectGUID"]);
                Assert.Contains(groups, g => g.GroupName == "Department");
                Assert.DoesNotContain(groups, g => g.GroupName == "Alice Archer");

                List<DirectoryUserInfo> users = auth.GetAllUsers(null).ToList();
                Assert.Contains(users, u => u.UserName == "Alice Archer" && u.UserEmail == "alice@example.test"
                    && u.UserGuid == samba.Read("alice")["objectGUID"]);
                Assert.Contains(users, u => u.UserName == "Bob Baker");
                Assert.DoesNotContain(users, u => u.UserName == "Team A");

                // Members of nested groups count; a name holding "NUL" is found too.
                Assert.Equal(new[] { "alice" }, auth.GetGroupUsers("Department").Select(u => u.UserName));
                Assert.Equal(new[] { "bob" }, auth.GetGroupUsers("NULL Readers").Select(u => u.UserName));
                // Two groups that hold each other are each searched once.
                Assert.Equal(new[] { "carl" }, auth.GetGroupUsers("Ring B").Select(u => u.UserName));
                // The DN places the group in the Users container the LDIF used.
                Assert.Equal("CN=Team A,CN=Users,DC=localhost,DC=test", auth.GetGroup("Team A").GroupDN);

                // Without a filter, servers and service accounts by their own defaults.
                Assert.Equal(new[] { "DC1" }, auth.GetAllServers(null, null).Select(s => s.Name));
                List<DirectoryServiceInfo> services = auth.GetAllSPN(null).ToList();
                Assert.Contains(services, s => s.ServiceName == "DC1$");
                Assert.DoesNotContain(services, s => s.ServiceName == "alice");
            }
        }

        [Fact]
        public void SecondarySmtpAddress_IsFoundAmongAllProxyAddresses()
        {
            // Points the setting under this key at proxyAddresses, so the secondary address is
            // taken from that attribute; the expected result is the lowercase smtp entry without
            // its prefix.
            TestEnvironment.SetRegistry(Constants.WEBSEARCH_CAT, "cvSecondarySmtpregKey", "proxyAddresses");
            using (Authenticator auth = LoginAlice())
                Assert.Equal("alice.archer@second.test", auth.GetCvSecondarySmtpAddress(SambaDirectory.Domain, "alice"));
        }

        [Fact]
        public void GenericLdapLogin_ThroughAnAttributeMap()
        {
            using (Authenticator auth = new Authenticator { ADServerName = slapd.Host })
            {
                // Tells the library how to find users in a schema that is not Active Directory:
                // where to search, which entries are users and groups, and that uid names a user.
                auth.AttributeMap = new Dictionary<string, string>
                {
                    { "baseDN", SlapdDirectory.BaseDN },
                    { "UserFilter", "(objectClass=inetOrgPerson)" },
                    { "FilterGroup", "(objectClass=groupOfNames)" },
                    { "UniqueUserIdentifier", "uid" }
                };
                // The service account binds first; the dynamic logins below then find carol by uid
                // and bind as her.
                Assert.True(auth.AuthenticateAgainstAD(SlapdDirectory.ServiceDN, SlapdDirectory.ServicePassword, "EXAMPLE", false, 14));
                Assert.True(auth.AuthenticateDynamicLDAPUser("carol", SlapdDirectory.CarolPassword, "EXAMPLE", false));
                Assert.False(auth.AuthenticateDynamicLDAPUser("carol", "Wrong!Passw0rd", "EXAMPLE", false));
                // An unknown uid must fail even with a valid password.
                Assert.False(auth.AuthenticateDynamicLDAPUser("nobody", SlapdDirectory.CarolPassword, "EXAMPLE", false));
            }
        }
    }

    /// <summary>
    /// Needs no directory server, so it stays outside the collection.
    /// </summary>
    public class DominoEnvironmentTests
    {
        [Fact]
        public void SetDominoEnvironment_LeavesPathUsable()
        {
            // PATH is captured first so the call can be shown to leave it unchanged.
            string path = Environment.GetEnvironmentVariable("PATH");
            AuthUtils.setDominoEnvironment();
            Assert.Equal(path, Environment.GetEnvironmentVariable("PATH"));
        }
    }
}
