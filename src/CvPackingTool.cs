/*
 * Pack runs four steps in a fixed order: make the folders, write the installer config, archive
 * srcPath with 7z.exe, then join stub, config and archive with cmd.exe. Each external step waits
 * for its process to exit, so the config and archive exist before the copy reads them.
 */
using DM2WebLib.Utils;
using System.Diagnostics;
using System.IO;

namespace DM2WebLib
{
    /// <summary>
    /// Builds a self-extracting executable by zipping srcPath with 7z.exe and appending the config
    /// and archive to an SFX stub that sits next to srcPath. Temp files go in a PackTemp folder
    /// beside srcPath, and the output is written to srcPath's parent.
    /// </summary>
    public class CvPackingTool
    {
        private string tempDir;
        private string outputDir;
        private string outputFileName;
        private string tempZipFileName;
        private string runProgram;
        private string srcPath;
        /// <summary>
        /// Shared by GenerateConfig, which writes it, and CreateSelfExe, which appends it after the
        /// stub.
        /// </summary>
        private string configFileName = "config.txt";

        public CvPackingTool(string runProgram, string srcPath, string outputFileName)
        {
            this.runProgram = runProgram;
            this.srcPath = srcPath;
            // Example: srcPath "C:\a\b" gives tempDir "C:\a\PackTemp" and outputDir "C:\a".
            this.tempDir = Path.Combine(Directory.GetParent(srcPath).FullName, "PackTemp");
            this.outputDir = Directory.GetParent(srcPath).FullName;
            this.outputFileName = outputFileName;
            // Example: "Tool.exe" gives "Tool.7z".
            this.tempZipFileName = Path.GetFileNameWithoutExtension(outputFileName) + ".7z";
        }

        private void Prepare()
        {
            Directory.CreateDirectory(tempDir);
            Directory.CreateDirectory(outputDir);
        }

        private void GenerateConfig()
        {
            // runProgram is placed inside quotes as given.
            string[] lines = { @";!@Install@!UTF-8!",
                                @"RunProgram=""" + runProgram + @"""",
                                @"GUIMode=""2""",
                                @"Progress=""no""",
                                @";!@InstallEnd@!"
                             };

            File.WriteAllLines(Path.Combine(tempDir, configFileName), lines);
            // The cast passes the lines as the argument list itself, so {0} takes the first line.
            LogUtil.getLogger().DebugLvl("CvPackingTool:GenerateConfig", 5, "Config Text {0}", (object[])lines);
        }

        private void Zip()
        {
            // Removed first because the 7z "a" command adds to an existing archive instead of
            // replacing it.
            File.Delete(Path.Combine(tempDir, tempZipFileName));
            // "srcPath\*" archives the folder's contents, not the folder itself, so entries sit at
            // the archive root.
            string arguments = string.Format("a \"{0}\" \"{1}\\*\"", Path.Combine(tempDir, tempZipFileName), srcPath);
            LogUtil.getLogger().DebugLvl("CvPackingTool:Zip ", 5, "Zip command {0} ", arguments);
            Process p = Process.Start(new ProcessStartInfo("7z.exe") { Arguments = arguments });
            p.WaitForExit();
        }

        private void CreateSelfExe()
        {
            // copy /b joins the binary files in order: stub, then config, then archive.
            string arguments = string.Format("/C copy /b \"{0}\" + \"{1}\" + \"{2}\" \"{3}\"", Path.Combine(Directory.GetParent(srcPath).FullName, "CvFileCrawler.sfx"), Path.Combine(tempDir, configFileName), Path.Combine(tempDir, tempZipFileName), Path.Combine(outputDir, outputFileName));
            LogUtil.getLogger().DebugLvl("CvPackingTool:CreateSelfExe ", 5, "CreateSelfExe command {0} ", arguments);
            Process p = Process.Start(new ProcessStartInfo("cmd.exe") { Arguments = arguments });
            p.WaitForExit();
        }

        public void Pack()
        {
            Prepare();
            GenerateConfig();
            Zip();
            CreateSelfExe();
        }
    }
}
