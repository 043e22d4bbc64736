// Stand-in for SevenZip (the SevenZipSharp wrapper over 7z.dll): the compressor and extractor that
// Utils/ZipUtil.cs uses, doing the work with the 7-Zip command `7zz` (Debian package 7zip). Only the
// members ZipUtil calls. A 7zz run that does not end with exit code 0 throws SevenZipException
// carrying what 7zz wrote to stderr.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SevenZip
{
    public enum OutArchiveFormat
    {
        SevenZip,
        Zip
    }

    /// <summary>The value is 7-Zip's -mx level.</summary>
    public enum CompressionLevel
    {
        Fast = 1
    }

    public enum CompressionMethod
    {
        Default
    }

    public enum CompressionMode
    {
        Create,
        Append
    }

    public class SevenZipException : Exception
    {
        public SevenZipException(string message) : base(message) { }
    }

    internal static class SevenZipCommand
    {
        public const string Program = "7zz";

        /// <summary>Runs 7zz; its standard output goes to output when given, else it is read and returned.</summary>
        public static string Run(string workingDirectory, Stream output, params string[] arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(Program)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                StandardOutputEncoding = output == null ? Encoding.UTF8 : null
            };
            if (workingDirectory != null)
            {
                startInfo.WorkingDirectory = workingDirectory;
            }
            foreach (string argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            using (Process process = Process.Start(startInfo))
            {
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                string text = null;
                if (output != null)
                {
                    process.StandardOutput.BaseStream.CopyTo(output);
                }
                else
                {
                    text = process.StandardOutput.ReadToEnd();
                }
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new SevenZipException(string.Format("{0} {1} failed with exit code {2}: {3}",
                        Program, arguments[0], process.ExitCode, (error.Result + text).Trim()));
                }
                return text;
            }
        }
    }

    public class SevenZipCompressor
    {
        private static string libraryPath;

        public OutArchiveFormat ArchiveFormat { get; set; } = OutArchiveFormat.SevenZip;
        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Fast;
        public CompressionMethod CompressionMethod { get; set; } = CompressionMethod.Default;
        public CompressionMode CompressionMode { get; set; } = CompressionMode.Create;
        /// <summary>Compression without progress events; 7zz reports none, so it changes nothing.</summary>
        public bool FastCompression { get; set; }

        /// <summary>Keeps the path of the 7-Zip library; the work is done by the 7zz command.</summary>
        public static void SetLibraryPath(string libraryPath)
        {
            SevenZipCompressor.libraryPath = libraryPath;
        }

        /// <summary>Compresses the files and sub-folders of directory, stored relative to it.</summary>
        public void CompressDirectory(string directory, string archiveName)
        {
            if (!Directory.Exists(directory))
            {
                throw new DirectoryNotFoundException("Directory not found: " + directory);
            }
            Compress(Path.GetFullPath(directory), archiveName, "*");
        }

        /// <summary>Compresses the files, each stored under its file name.</summary>
        public void CompressFiles(string archiveName, params string[] fileFullNames)
        {
            foreach (string fileName in fileFullNames)
            {
                if (!File.Exists(fileName))
                {
                    throw new FileNotFoundException("File not found: " + fileName, fileName);
                }
            }
            List<string> names = new List<string>();
            foreach (string fileName in fileFullNames)
            {
                names.Add(Path.GetFullPath(fileName));
            }
            Compress(null, archiveName, names.ToArray());
        }

        private void Compress(string workingDirectory, string archiveName, params string[] items)
        {
            string archivePath = Path.GetFullPath(archiveName);
            if (CompressionMode == CompressionMode.Create && File.Exists(archivePath))
            {
                File.Delete(archivePath);
            }
            else if (CompressionMode == CompressionMode.Append && !File.Exists(archivePath))
            {
                throw new FileNotFoundException("Archive to append to not found: " + archivePath, archivePath);
            }

            List<string> arguments = new List<string>
            {
                "a",
                ArchiveFormat == OutArchiveFormat.Zip ? "-tzip" : "-t7z",
                "-mx" + (int)CompressionLevel,
                "-y",
                "-bd"
            };
            if (workingDirectory == null)
            {
                // Plain names, not wildcards.
                arguments.Add("-spd");
            }
            arguments.Add("--");
            arguments.Add(archivePath);
            arguments.AddRange(items);
            SevenZipCommand.Run(workingDirectory, null, arguments.ToArray());
        }
    }

    public class SevenZipExtractor : IDisposable
    {
        private string archivePath;
        private string tempArchivePath;
        private List<KeyValuePair<string, bool>> entries;

        public SevenZipExtractor(string archiveFullName)
        {
            if (!File.Exists(archiveFullName))
            {
                throw new FileNotFoundException("Archive not found: " + archiveFullName, archiveFullName);
            }
            archivePath = Path.GetFullPath(archiveFullName);
        }

        /// <summary>Reads the archive from the start of the stream; the caller keeps the stream.</summary>
        public SevenZipExtractor(Stream archiveStream)
        {
            tempArchivePath = Path.Combine(Path.GetTempPath(), "sevenzip-" + Guid.NewGuid().ToString("N"));
            if (archiveStream.CanSeek)
            {
                archiveStream.Position = 0;
            }
            using (FileStream file = File.Create(tempArchivePath))
            {
                archiveStream.CopyTo(file);
            }
            archivePath = tempArchivePath;
        }

        /// <summary>Every entry's path in the archive, folders included.</summary>
        public ReadOnlyCollection<string> ArchiveFileNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (KeyValuePair<string, bool> entry in Entries())
                {
                    names.Add(entry.Key);
                }
                return names.AsReadOnly();
            }
        }

        public void ExtractArchive(string directory)
        {
            Directory.CreateDirectory(directory);
            SevenZipCommand.Run(null, null, "x", "-y", "-bd", "-o" + Path.GetFullPath(directory), "--", archivePath);
        }

        /// <summary>Writes the file entry with exactly this path into stream.</summary>
        public void ExtractFile(string fileName, Stream stream)
        {
            if (!Entries().Exists(entry => entry.Key == fileName && !entry.Value))
            {
                throw new ArgumentOutOfRangeException("fileName", "The file " + fileName + " was not found in the archive.");
            }
            SevenZipCommand.Run(null, stream, "x", "-so", "-spd", "-bd", "--", archivePath, fileName);
        }

        /// <summary>Entry paths with whether each is a folder, listed once per extractor.</summary>
        private List<KeyValuePair<string, bool>> Entries()
        {
            if (entries == null)
            {
                string listing = SevenZipCommand.Run(null, null, "l", "-slt", "-ba", "--", archivePath);
                List<KeyValuePair<string, bool>> list = new List<KeyValuePair<string, bool>>();
                foreach (string line in listing.Split('\n'))
                {
                    string text = line.TrimEnd('\r');
                    if (text.StartsWith("Path = "))
                    {
                        list.Add(new KeyValuePair<string, bool>(text.Substring("Path = ".Length), false));
                    }
                    else if (list.Count > 0 && (text == "Folder = +" || text.StartsWith("Attributes = D")))
                    {
                        // zip listings say Folder = +; 7z listings give the D attribute.
                        list[list.Count - 1] = new KeyValuePair<string, bool>(list[list.Count - 1].Key, true);
                    }
                }
                entries = list;
            }
            return entries;
        }

        public void Dispose()
        {
            if (tempArchivePath != null && File.Exists(tempArchivePath))
            {
                File.Delete(tempArchivePath);
            }
        }
    }
}
