/*
 * Writes documents as plain files under a folder tree, then opens them through CVNFSFileStream
 * with the store root set on dmConf. It checks a whole read, a chunked read, a missing document,
 * and a document shorter than its stated size. A second test registers a user with the wrapper and
 * checks that DominoAuthenticator accepts only that password and fills in the canonical name and
 * the NSF file name.
 */
using System;
using System.IO;
using System.Linq;
using DM2WebLib.NFSObjectStore;
using DM2WebLib.Security.domino;
using QSDKApiCsWrapper.QSDKApi;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>Jobs U6 (object-store document stream) and A11 (Domino login).</summary>
    public class ObjectStoreDominoTests
    {
        /// <summary>
        /// The native store is opened once per process at the restore folder; the service-mode restore
        /// folder is used so that no cached registry value of another test decides where it is.
        /// </summary>
        private static readonly string StoreRoot = Path.Combine(TestEnvironment.Root, "objectstore");

        /// <summary>
        /// The document is written to StoreRoot/subClient/appId/docId, where the stream is expected
        /// to find it. The byte pattern changes with position, so a misplaced or repeated chunk
        /// makes the comparison fail.
        /// </summary>
        private static byte[] WriteDocument(string subClient, uint appId, string docId, int size)
        {
            byte[] content = Enumerable.Range(0, size).Select(i => (byte)(i * 7 + i / 251)).ToArray();
            string folder = Path.Combine(StoreRoot, subClient, appId.ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, docId), content);
            return content;
        }

        private static CVNFSFileStream Open(string subClient, uint appId, string docId, long size)
        {
            // The stream is created inside the using block, while the folder passed to SetDBInfo
            // is in force on the static dmConf.
            using (new StaticStateSnapshot(typeof(dmConf)))
            {
                dmConf.SetDBInfo(null, null, StoreRoot, null, TestEnvironment.Instance);
                return new CVNFSFileStream(subClient, appId, docId, docId + ".pdf", size, 0);
            }
        }

        [Fact]
        public void ObjectStoreDocument_IsReadWholeAndInChunksAtBufferOffsets()
        {
            byte[] content = WriteDocument("sc-u6", 57, "doc-4f1a", 5000);

            using (CVNFSFileStream stream = Open("sc-u6", 57, "doc-4f1a", content.Length))
            using (MemoryStream whole = new MemoryStream())
            {
                // After a full copy the position equals the length, and a further read returns 0
                // to mark the end.
                stream.CopyTo(whole);
                Assert.Equal(content, whole.ToArray());
                Assert.Equal(content.Length, stream.Position);
                Assert.Equal(0, stream.Read(new byte[16], 0, 16));
            }

            // Chunks land at the buffer offset asked for while the file is read on from the position.
            using (CVNFSFileStream stream = Open("sc-u6", 57, "doc-4f1a", content.Length))
            using (MemoryStream chunks = new MemoryStream())
            {
                // Reading 333 bytes at offset 37 of a 400-byte buffer shows that data lands at the
                // offset; 37 + 333 = 370 stays inside the buffer. 5000 bytes take 15 full reads
                // plus one of 5, and the length guard stops the loop if the stream never returns
                // 0.
                byte[] buffer = new byte[400];
                int read;
                while (chunks.Length <= content.Length && (read = stream.Read(buffer, 37, 333)) > 0)
                    chunks.Write(buffer, 37, read);
                Assert.Equal(content, chunks.ToArray());
            }
        }

        [Fact]
        public void ObjectStoreDocument_MissingOrEndingEarly_Throws()
        {
            // Opening a document that does not exist throws a plain Exception whose message names
            // the native open call.
            Exception missing = Assert.Throws<Exception>(() => Open("sc-u6", 57, "doc-missing", 100));
            Assert.Contains("ObjectStoreCIntf_open", missing.Message);

            // A document shorter than its stated size fails at the gap instead of returning -1.
            byte[] content = WriteDocument("sc-u6", 58, "doc-short", 3000);
            // The stated size of 4000 is larger than the 3000 bytes written. Reads return all 3000
            // bytes, then throw an IOException containing '3000 of 4000'.
            using (CVNFSFileStream stream = Open("sc-u6", 58, "doc-short", 4000))
            {
                byte[] buffer = new byte[1024];
                int total = 0, read;
                IOException gap = Assert.Throws<IOException>(() => { while ((read = stream.Read(buffer, 0, buffer.Length)) > 0) total += read; });
                Assert.Equal(content.Length, total);
                Assert.Contains("3000 of 4000", gap.Message);
            }
        }

        [Fact]
        public void DominoLogin_AcceptsOnlyTheRegisteredPassword_AndReturnsTheCanonicalName()
        {
            // The user is registered with the wrapper so that DominoLogin has a password,
            // canonical name and NSF file name to check against.
            QsdkApiWrapper.RegisterDominoUser("acme-a11", "jdoe", "Right-pw1", "CN=John Doe/O=Acme", "mail/jdoe.nsf");
            DominoAuthenticator authenticator = new DominoAuthenticator();

            // A wrong password gives false and leaves CanonicalName null. An empty password throws
            // ArgumentException instead of returning false.
            Assert.False(authenticator.DominoLogin("jdoe", "wrong-pw", "domino.acme.test", "acme-a11", 1352));
            Assert.Null(authenticator.CanonicalName);
            Assert.True(authenticator.DominoLogin("jdoe", "Right-pw1", "domino.acme.test", "acme-a11", 1352));
            Assert.Equal("CN=John Doe/O=Acme", authenticator.CanonicalName);
            Assert.Equal("mail/jdoe.nsf", authenticator.NSFFileName);
            Assert.Throws<ArgumentException>(() => authenticator.DominoLogin("jdoe", "", "domino.acme.test", "acme-a11", 1352));

            // The lookup needs no password; an unknown user leaves the name unset.
            DominoAuthenticator lookup = new DominoAuthenticator();
            lookup.RetrieveCanonicalName("nobody", "acme-a11");
            Assert.Null(lookup.CanonicalName);
            // A later lookup for the registered user on the same instance fills in the name.
            lookup.RetrieveCanonicalName("jdoe", "acme-a11");
            Assert.Equal("CN=John Doe/O=Acme", lookup.CanonicalName);
        }
    }
}
