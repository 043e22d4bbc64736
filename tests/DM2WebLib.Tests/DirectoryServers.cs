/*
 * Starts a Samba Active Directory domain controller and an OpenLDAP slapd for the directory tests,
 * each provisioned from nothing in a temp folder, filled with fixed users and groups from LDIF,
 * then launched as a child process. The collection definition has xUnit build one instance of each
 * fixture for all test classes in the collection and dispose it after them. ServerFixture holds
 * the lifecycle: its constructor gives a clean folder, Run executes setup tools, Start launches
 * the long-running server and waits for its port, and Dispose kills it and removes the folder.
 * Each subclass constructor writes config and data first and calls Start last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>The directory servers the directory tests share; each is started once and stopped after them.</summary>
    [CollectionDefinition(Name)]
    public class DirectoryServers : ICollectionFixture<SambaDirectory>, ICollectionFixture<SlapdDirectory>
    {
        /// <summary>
        /// Test classes join by putting this exact string in their [Collection] attribute; a
        /// mismatch leaves them without the fixtures.
        /// </summary>
        public const string Name = "Directory servers";
    }

    /// <summary>A server run from a temp folder of its own and stopped, with the folder, on dispose.</summary>
    public abstract class ServerFixture : IDisposable
    {
        /// <summary>
        /// Named by prefix plus process id, so the two fixtures in one run get different folders.
        /// </summary>
        protected readonly string Folder;
        private Process server;
        private readonly StringBuilder serverOutput = new StringBuilder();

        protected ServerFixture(string prefix)
        {
            // Short: Samba puts unix sockets under it.
            Folder = Path.Combine("/tmp", prefix + Environment.ProcessId);
            // A folder left by an earlier process with the same id is removed so provisioning
            // always starts empty.
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Directory.CreateDirectory(Folder);
        }

        /// <summary>
        /// Runs a setup tool to completion and returns its standard output, or throws with both
        /// output streams when the exit code is not zero. Standard error is drained asynchronously
        /// while standard output is read, so a child filling either pipe cannot block.
        /// </summary>
        protected static string Run(string program, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            using (Process process = Process.Start(info))
            {
                Task<string> error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(program + " failed: " + output + error.Result);
                return output;
            }
        }

        /// <summary>
        /// Reports whether something accepts a TCP connection on the loopback port; a refused
        /// connect surfaces as SocketException and gives false.
        /// </summary>
        protected static bool Answers(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Output lines arrive on other threads, hence the lock on the shared buffer; the text is
        /// only shown if the server fails to come up.
        /// </summary>
        protected void Start(int port, string program, params string[] args)
        {
            ProcessStartInfo info = new ProcessStartInfo(program) { RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            server = new Process { StartInfo = info };
            server.OutputDataReceived += (s, e) => { lock (serverOutput) serverOutput.AppendLine(e.Data); };
            server.ErrorDataReceived += (s, e) => { lock (serverOutput) serverOutput.AppendLine(e.Data); };
            server.Start();
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            // Polls every 100 ms for up to 60 seconds until the port accepts a connection.
            for (DateTime end = DateTime.UtcNow.AddSeconds(60); !Answers(port); Thread.Sleep(100))
            {
                // A server that exited or missed the deadline is stopped here because a
                // constructor that throws yields no object, so nobody else would call Dispose.
                if (server.HasExited || DateTime.UtcNow > end)
                {
                    Dispose();
                    lock (serverOutput)
                        throw new InvalidOperationException(program + " did not start on port " + port + ": " + serverOutput);
                }
            }
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree, and WaitForExit lets it release its files
            // before the folder is deleted; setting server to null makes a second Dispose skip
            // this block.
            if (server != null)
            {
                if (!server.HasExited)
                    server.Kill(true);
                server.WaitForExit();
                server.Dispose();
                server = null;
            }
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
        }
    }

    /// <summary>
    /// Samba as an Active Directory domain controller on 127.0.0.1:389 (the code binds there itself),
    /// provisioned in a temp folder with its own smb.conf; simple binds are allowed. NetBIOS domain
    /// LOCALHOST, so the domain name also reaches the server for the logins that connect to it.
    /// alice is in Team A, which is in Department; bob is in NULL Readers; both in Domain Users,
    /// which is in All Staff. carl is in Ring A; Ring A and Ring B hold each other.
    /// </summary>
    public class SambaDirectory : ServerFixture
    {
        public const string Host = "127.0.0.1";
        public const string Domain = "LOCALHOST";
        public const string AlicePassword = "Al1ce!Passw0rd";
        private const string Users = "CN=Users,DC=localhost,DC=test";
        private readonly string samDb;

        /// <summary>
        /// Samba is bound to the fixed port 389, so a server already answering there would make
        /// Start's poll succeed against the wrong process; the fixture refuses instead.
        /// </summary>
        public SambaDirectory() : base("dm2ad-")
        {
            if (Answers(389))
                throw new InvalidOperationException("127.0.0.1:389 is already in use; the directory tests start Samba there");
            // Provisions with DNS off and only the LDAP service, bound to loopback, with its pid
            // file kept inside the folder.
            Run("samba-tool", "domain", "provision", "--targetdir=" + Folder, "--realm=LOCALHOST.TEST", "--domain=" + Domain,
                "--host-name=DC1", "--adminpass=Adm1n!Passw0rd", "--server-role=dc", "--dns-backend=NONE",
                "--option=interfaces=127.0.0.1", "--option=bind interfaces only=yes", "--option=server services=ldap",
                "--option=pid directory=" + Folder);
            string conf = Path.Combine(Folder, "etc", "smb.conf");
            // Moves logging into the folder and adds the option that lets clients make simple
            // binds. The pattern needs a tab-indented log file line ending in a newline; if
            // provisioning writes none, the file is left unchanged.
            File.WriteAllText(conf, Regex.Replace(File.ReadAllText(conf), @"\tlog file = .*\n",
                "\tlog file = " + Folder + "/log.%m\n\tldap server require strong auth = no\n"));

            samDb = Path.Combine(Folder, "private", "sam.ldb");
            string ldif = Path.Combine(Folder, "entries.ldif");
            // Records are added in file order, so every group names a member defined above it or
            // created by provisioning, as Domain Users is.
            File.WriteAllText(ldif, User("Alice Archer", "alice", AlicePassword,
                    "proxyAddresses: SMTP:alice@example.test\nproxyAddresses: smtp:alice.archer@second.test\n")
                + User("Bob Baker", "bob", "B0b!Passw0rd", "")
                + Group("Team A", "CN=Alice Archer," + Users)
                + Group("Department", "CN=Team A," + Users)
                + Group("NULL Readers", "CN=Bob Baker," + Users)
                + Group("All Staff", "CN=Domain Users," + Users)
                + User("Carl Cole", "carl", "C4rl!Passw0rd", "")
                + Group("Ring A", "CN=Carl Cole," + Users)
                + Group("Ring B", "CN=Ring A," + Users));
            Run("ldbadd", "-H", samDb, ldif);
            // Ring B does not exist when Ring A is added, so Ring A's membership in Ring B is
            // added afterwards, closing the cycle.
            File.WriteAllText(ldif, "dn: CN=Ring A," + Users + "\nchangetype: modify\nadd: member\nmember: CN=Ring B," + Users + "\n");
            Run("ldbmodify", "-H", samDb, ldif);
            Start(389, "samba", "-i", "-M", "single", "-s", conf);
        }

        /// <summary>
        /// Builds one LDIF user record; unicodePwd is the password in double quotes, encoded
        /// UTF-16LE and base64, which the double colon marks. userAccountControl 512 is a normal
        /// enabled account. A non-empty more must end with a newline, and the trailing blank line
        /// separates records.
        /// </summary>
        private static string User(string cn, string login, string password, string more)
        {
            string unicodePwd = Convert.ToBase64String(Encoding.Unicode.GetBytes("\"" + password + "\""));
            return "dn: CN=" + cn + "," + Users + "\nobjectClass: user\nsAMAccountName: " + login + "\ndisplayName: " + cn
                + "\nmail: " + login + "@example.test\n" + more + "unicodePwd:: " + unicodePwd + "\nuserAccountControl: 512\n\n";
        }

        private static string Group(string cn, string member)
        {
            // The group's account name equals its common name, so Read and the tests can look
            // groups up by the names they display.
            return "dn: CN=" + cn + "," + Users + "\nobjectClass: group\nsAMAccountName: " + cn + "\nmember: " + member + "\n\n";
        }

        /// <summary>Attributes of the entry with this account name as the directory itself shows them (SIDs and GUIDs as text).</summary>
        public Dictionary<string, string> Read(string accountName)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string line in Run("ldbsearch", "-H", samDb, "(sAMAccountName=" + accountName + ")", "objectSid", "objectGUID").Split('\n'))
            {
                int colon = line.IndexOf(": ");
                // Lines without a colon past the first character and comment lines are skipped;
                // the dn line is kept as well, and a repeated attribute keeps its last value.
                if (colon > 0 && !line.StartsWith("#"))
                    values[line.Substring(0, colon)] = line.Substring(colon + 2);
            }
            return values;
        }
    }

    /// <summary>
    /// OpenLDAP's slapd with its own slapd.conf and database in a temp folder, on a free loopback port:
    /// a service account and the user carol (uid) in group staff.
    /// </summary>
    public class SlapdDirectory : ServerFixture
    {
        public const string BaseDN = "dc=example,dc=test";
        public const string ServiceDN = "cn=svc,dc=example,dc=test";
        public const string ServicePassword = "Svc!Passw0rd";
        public const string CarolPassword = "Car0l!Passw0rd";
        public readonly string Host;

        /// <summary>
        /// Binding port 0 makes the OS pick a free loopback port, which is read and released for
        /// slapd to use; Host carries that port, unlike Samba's.
        /// </summary>
        public SlapdDirectory() : base("dm2ldap-")
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Host = "127.0.0.1:" + port;

            string conf = Path.Combine(Folder, "slapd.conf");
            Directory.CreateDirectory(Path.Combine(Folder, "data"));
            // Loads the standard schemas that inetOrgPerson and groupOfNames need, plus the mdb
            // backend storing its data in the folder.
            File.WriteAllText(conf, "include /etc/ldap/schema/core.schema\ninclude /etc/ldap/schema/cosine.schema\n"
                + "include /etc/ldap/schema/inetorgperson.schema\nmodulepath /usr/lib/ldap\nmoduleload back_mdb\n"
                + "pidfile " + Folder + "/slapd.pid\ndatabase mdb\nsuffix \"" + BaseDN + "\"\n"
                + "rootdn \"cn=admin," + BaseDN + "\"\ndirectory " + Folder + "/data\n");
            string ldif = Path.Combine(Folder, "entries.ldif");
            File.WriteAllText(ldif, "dn: " + BaseDN + "\nobjectClass: dcObject\nobjectClass: organization\ndc: example\no: Example\n\n"
                + "dn: " + ServiceDN + "\nobjectClass: organizationalRole\nobjectClass: simpleSecurityObject\ncn: svc\nuserPassword: " + ServicePassword + "\n\n"
                + "dn: uid=carol," + BaseDN + "\nobjectClass: inetOrgPerson\nuid: carol\ncn: Carol Clark\nsn: Clark\nmail: carol@example.test\nuserPassword: " + CarolPassword + "\n\n"
                + "dn: cn=staff," + BaseDN + "\nobjectClass: groupOfNames\ncn: staff\nmember: uid=carol," + BaseDN + "\n");
            // slapadd loads the entries offline before slapd starts; the base entry comes first
            // because the others sit under it.
            Run("slapadd", "-f", conf, "-l", ldif);
            // -d keeps slapd in the foreground, so the started process is the server that Dispose
            // later kills.
            Start(port, "slapd", "-f", conf, "-h", "ldap://" + Host + "/", "-d", "0");
        }
    }
}
