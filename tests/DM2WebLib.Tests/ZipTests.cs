// System.Drawing.Common is marked Windows-only; it runs here over libgdiplus (System.Drawing.EnableUnixSupport).
#pragma warning disable CA1416
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using DM2WebLib.Utils;
using Xunit;

namespace DM2WebLib.Tests
{
    /// <summary>Jobs U7 (zip), U8 (compressed strings) and U18 (base64 images).</summary>
    public class ZipTests
    {
        /// <summary>
        /// Only the leading bytes of produced images are compared against these signatures, so the
        /// image tests check the output format, not the pixels.
        /// </summary>
        private static readonly byte[] JpegSignature = { 0xFF, 0xD8, 0xFF };
        private static readonly byte[] PngSignature = { 0x89, (byte)'P', (byte)'N', (byte)'G' };

        /// <summary>
        /// Each call makes a fresh folder under TestEnvironment.Root, named with a hyphen-free
        /// GUID, so tests never share archives or extraction output; nothing here deletes the
        /// folder afterwards.
        /// </summary>
        private static string NewFolder()
        {
            string dir = Path.Combine(TestEnvironment.Root, "zip-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Writes alpha.txt and beta.bin into dir and returns their paths.</summary>
        private static string[] TwoFiles(string dir)
        {
            string alpha = Path.Combine(dir, "alpha.txt");
            string beta = Path.Combine(dir, "beta.bin");
            File.WriteAllText(alpha, "alpha line\nsecond line");
            // beta.bin holds 10,000 bytes where byte i is i*7 truncated to 8 bits; for example,
            // i=40 gives 280, stored as 24. The repeating pattern is compressible but is not text.
            File.WriteAllBytes(beta, Enumerable.Range(0, 10000).Select(i => (byte)(i * 7)).ToArray());
            return new[] { alpha, beta };
        }

        /// <summary>
        /// Copies one entry's decompressed bytes into memory for an exact comparison. GetEntry
        /// yields null for an absent name, so callers pass only names already known to be in the
        /// archive.
        /// </summary>
        private static byte[] ReadEntry(ZipArchive archive, string name)
        {
            using (Stream stream = archive.GetEntry(name).Open())
            using (MemoryStream copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return copy.ToArray();
            }
        }

        /// <summary>
        /// The same two files go through three zip helpers, and each archive is checked both with
        /// that helper's own readers and with System.IO.Compression.
        /// </summary>
        [Fact]
        public void TwoFiles_ZippedByEachZipClass_ReadBack()
        {
            string dir = NewFolder();
            string[] files = TwoFiles(dir);

            // SharpZipLib: entries under their file names.
            string cvZip = Path.Combine(dir, "cv.zip");
            // addFilesToZip takes its list by ref, so the array has to be copied into a List
            // variable first.
            List<string> fileList = files.ToList();
            Assert.True(new CVZipUtil(cvZip).addFilesToZip(ref fileList, false));
            using (ZipArchive archive = ZipFile.OpenRead(cvZip))
            {
                // Entry order is not asserted, only the set of names, so both sides are sorted
                // before the comparison.
                Assert.Equal(new[] { "alpha.txt", "beta.bin" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
                Assert.Equal(File.ReadAllBytes(files[0]), ReadEntry(archive, "alpha.txt"));
                Assert.Equal(File.ReadAllBytes(files[1]), ReadEntry(archive, "beta.bin"));
            }

            // 7-Zip as a zip archive.
            string sevenZip = Path.Combine(dir, "seven.zip");
            Assert.True(ZipUtil.CreateZip(files, sevenZip, asSevenZip: false));
            Assert.Equal(new[] { "alpha.txt", "beta.bin" }, ZipUtil.GetFilesList(sevenZip).OrderBy(n => n));
            // The upper-case name still matches, which shows IsFilePresent compares entry names
            // without regard to case.
            Assert.True(ZipUtil.IsFilePresent(sevenZip, "BETA.bin"));
            Assert.Equal("alpha line\nsecond line", ZipUtil.ReadFromZip("alpha.txt", sevenZip));
            // The stream overload reads from an in-memory copy of the archive; the CanRead check
            // that follows shows ReadFromZipStream leaves the caller's stream open.
            using (MemoryStream source = new MemoryStream(File.ReadAllBytes(sevenZip)))
            {
                Assert.Equal("alpha line\nsecond line", ZipUtil.ReadFromZipStream("alpha.txt", source));
                Assert.True(source.CanRead);
            }
            // Reading with System.IO.Compression shows that output made with asSevenZip: false is
            // a standard zip that other readers accept.
            using (ZipArchive archive = ZipFile.OpenRead(sevenZip))
            {
                Assert.Equal(File.ReadAllBytes(files[1]), ReadEntry(archive, "beta.bin"));
            }

            // System.IO.Compression.
            string dotNetZip = Path.Combine(dir, "dotnet.zip");
            Assert.True(DotNetZip.Create(files, dotNetZip));
            Assert.Equal(new[] { "alpha.txt", "beta.bin" }, DotNetZip.GetFilesList(dotNetZip).OrderBy(n => n));
            Assert.True(DotNetZip.IsFilePresent(dotNetZip, "Alpha.TXT"));
            Assert.Equal("alpha line\nsecond line", DotNetZip.Read("alpha.txt", dotNetZip));
            using (ZipArchive archive = ZipFile.OpenRead(dotNetZip))
            {
                Assert.Equal(File.ReadAllBytes(files[1]), ReadEntry(archive, "beta.bin"));
            }
        }

        [Fact]
        public void Folder_ZippedAndExtracted()
        {
            string dir = NewFolder();
            string source = Path.Combine(dir, "source");
            Directory.CreateDirectory(Path.Combine(source, "sub"));
            File.WriteAllText(Path.Combine(source, "top.txt"), "top");
            File.WriteAllText(Path.Combine(source, "sub", "inner.txt"), "inner");
            string zip = Path.Combine(dir, "folder.zip");

            Assert.True(ZipUtil.CreateZip(source, zip));
            // The folder shows up as its own "sub" entry, and nested paths use forward slashes.
            // Ordinal ordering fixes the expected order regardless of culture.
            Assert.Equal(new[] { "sub", "sub/inner.txt", "top.txt" }, ZipUtil.GetFilesList(zip).OrderBy(n => n, StringComparer.Ordinal));
            // A second CreateZip replaces the archive rather than adding to it.
            File.Delete(Path.Combine(source, "top.txt"));
            Assert.True(ZipUtil.CreateZip(source, zip));
            Assert.False(ZipUtil.IsFilePresent(zip, "top.txt"));

            // target does not exist yet, so ExtractTo is expected to create it.
            string target = Path.Combine(dir, "target");
            Assert.True(ZipUtil.ExtractTo(zip, target));
            Assert.Equal("inner", File.ReadAllText(Path.Combine(target, "sub", "inner.txt")));

            // DotNetZip: an empty target means a folder beside the archive, named after it.
            string extracted = string.Empty;
            Assert.True(DotNetZip.ExtractZip(zip, ref extracted));
            // Through the ref parameter, ExtractZip reports the folder it picked, which here is
            // dir/folder for folder.zip.
            Assert.Equal(Path.Combine(dir, "folder"), extracted);
            Assert.Equal("inner", File.ReadAllText(Path.Combine(extracted, "sub", "inner.txt")));
            // Extracting over files that are already there fails.
            Assert.False(DotNetZip.ExtractZip(zip, ref extracted));
        }

        [Fact]
        public void SevenZipArchive_AppendedTo()
        {
            string dir = NewFolder();
            string[] files = TwoFiles(dir);
            string archive = Path.Combine(dir, "store.7z");

            // Unlike the .zip tests, asSevenZip is left at its default here. The second call, with
            // append: true, adds beta.bin to the existing archive, whereas the folder test saw a
            // plain second CreateZip replace the archive.
            Assert.True(ZipUtil.CreateZip(new[] { files[0] }, archive));
            Assert.True(ZipUtil.CreateZip(new[] { files[1] }, archive, append: true));

            Assert.Equal(new[] { "alpha.txt", "beta.bin" }, ZipUtil.GetFilesList(archive).OrderBy(n => n));
            Assert.Equal("alpha line\nsecond line", ZipUtil.ReadFromZip("alpha.txt", archive));
        }

        [Fact]
        public void String_CompressedAndRestored()
        {
            // Repeats a line holding an umlaut, CJK characters and an em dash 200 times. The round
            // trip therefore covers multi-byte UTF-8 text, and the repetition makes the compressed
            // form reliably shorter.
            string text = string.Concat(Enumerable.Repeat("Grüße, 世界 — line\n", 200));
            string compressed = CompressStringUtil.CompressString(text);

            // Lengths are compared in chars, so the compressed result must be shorter as a string,
            // not merely as bytes.
            Assert.True(compressed.Length < text.Length);
            Assert.Equal(text, CompressStringUtil.DecompressString(compressed));
        }

        [Fact]
        public void Base64Png_ConvertedToJpeg_AndBack()
        {
            string png;
            // Builds a 12x8 gradient. Every channel stays within the 0–255 range Color.FromArgb
            // requires: x*20 peaks at 220 and y*30 at 210.
            using (Bitmap bitmap = new Bitmap(12, 8))
            using (MemoryStream stream = new MemoryStream())
            {
                for (int x = 0; x < 12; x++)
                    for (int y = 0; y < 8; y++)
                        bitmap.SetPixel(x, y, Color.FromArgb(x * 20, y * 30, 90));
                bitmap.Save(stream, ImageFormat.Png);
                png = Convert.ToBase64String(stream.ToArray());
            }

            // Base64ToImage decodes the PNG and re-encodes it in the format named by the extension
            // string, here JPG.
            byte[] jpeg = ImageUtil.Base64ToImage(png, "JPG");
            Assert.Equal(JpegSignature, jpeg.Take(3));
            // Decoding the JPEG again confirms the dimensions survive the conversion. Pixel values
            // are not compared, because JPEG is lossy.
            using (Image image = Image.FromStream(new MemoryStream(jpeg)))
            {
                Assert.Equal(new Size(12, 8), image.Size);
                Assert.Equal(PngSignature, ImageUtil.imageToByteArray(image, "png").Take(4));
            }
            // An unknown extension gives JPEG.
            Assert.Equal(JpegSignature, ImageUtil.Base64ToImage(png, "webp").Take(3));
            // A null extension falls back to JPEG as well, matching the unknown-extension case
            // above.
            Assert.Equal(ImageFormat.Jpeg, ImageUtil.getFormat(null));
        }

        [Fact]
        public void MissingEntry_ThrowsFromZipUtil_EmptyFromDotNetZip()
        {
            string dir = NewFolder();
            string[] files = TwoFiles(dir);
            string sevenZip = Path.Combine(dir, "seven.zip");
            string dotNetZip = Path.Combine(dir, "dotnet.zip");
            Assert.True(ZipUtil.CreateZip(files, sevenZip, asSevenZip: false));
            Assert.True(DotNetZip.Create(files, dotNetZip));

            // The two helpers differ on an absent entry: ZipUtil throws, while DotNetZip returns
            // an empty string. Both IsFilePresent calls simply answer false.
            Assert.ThrowsAny<Exception>(() => ZipUtil.ReadFromZip("gamma.txt", sevenZip));
            Assert.False(ZipUtil.IsFilePresent(sevenZip, "gamma.txt"));
            Assert.Equal(string.Empty, DotNetZip.Read("gamma.txt", dotNetZip));
            Assert.False(DotNetZip.IsFilePresent(dotNetZip, "gamma.txt"));
            // A file that is not there fails the whole archive.
            Assert.False(ZipUtil.CreateZip(new[] { files[0], Path.Combine(dir, "none.txt") }, Path.Combine(dir, "m.7z")));
            List<string> withMissing = new List<string> { files[0], Path.Combine(dir, "none.txt") };
            Assert.False(new CVZipUtil(Path.Combine(dir, "m.zip")).addFilesToZip(ref withMissing, false));
            List<string> none = new List<string>();
            // An empty file list is also reported as a failure, not as an empty archive.
            Assert.False(new CVZipUtil(Path.Combine(dir, "e.zip")).addFilesToZip(ref none, false));
        }

        [Fact]
        public void BadArchive_GivesEmptyListsAndFalse_ReadsThrow()
        {
            string dir = NewFolder();
            string bad = Path.Combine(dir, "bad.zip");
            // Plain text saved under a .zip name checks how each method behaves when the content
            // cannot be parsed as an archive.
            File.WriteAllText(bad, "this is not an archive");

            // Listing, lookup and extraction turn the parse failure into an empty list or false,
            // while reading an entry lets an exception escape.
            Assert.Empty(ZipUtil.GetFilesList(bad));
            Assert.False(ZipUtil.IsFilePresent(bad, "any.txt"));
            Assert.False(ZipUtil.ExtractTo(bad, Path.Combine(dir, "out")));
            Assert.ThrowsAny<Exception>(() => ZipUtil.ReadFromZip("any.txt", bad));
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes("not an archive either")))
            {
                Assert.ThrowsAny<Exception>(() => ZipUtil.ReadFromZipStream("any.txt", stream));
            }

            Assert.Empty(DotNetZip.GetFilesList(bad));
            Assert.False(DotNetZip.IsFilePresent(bad, "any.txt"));
            // Only here is the exact exception type pinned down; the ZipUtil reads above accept
            // any exception.
            Assert.Throws<InvalidDataException>(() => DotNetZip.Read("any.txt", bad));
            string extracted = Path.Combine(dir, "dotnet-out");
            Assert.False(DotNetZip.ExtractZip(bad, ref extracted));
            // Without overwrite an existing file is not replaced.
            Assert.False(DotNetZip.Create(TwoFiles(dir), bad, overwrite: false));
        }

        [Fact]
        public void BadBase64_GivesEmptyString_OrThrows()
        {
            // DecompressString turns input that is not valid base64 into an empty string, whereas
            // Base64ToImage lets the FormatException from decoding through.
            Assert.Equal(string.Empty, CompressStringUtil.DecompressString("not base64 at all!"));
            Assert.Throws<FormatException>(() => ImageUtil.Base64ToImage("not base64 at all!"));
        }
    }
}
