/*
 * Holds a file's path and name parts; the public constructor sets Path and empties FileName and
 * Directory, leaving Extension null.
 */
namespace DM2WebLib.CustomGen
{
    public class CVFileInfo
    {
        private CVFileInfo() { }
        public CVFileInfo(string path)
        {
            this.Path = path;
            this.FileName = string.Empty;
            this.Directory = string.Empty;
        }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public string Directory { get; set; }
        public string Path { get; set; }
    }
}
