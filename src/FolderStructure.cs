/*
 * Builds a tree of folders from flat path strings, where each node maps a path segment to its
 * child node. AddFolder splits off the first segment, creates that child if it is missing, and
 * recurses on the remainder. It stores the item count on the last segment. GetBrowseData then
 * walks the tree depth first into nested BrowseData lists, building each full path from the node's
 * ParentName.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DM2WebLib
{
    public class FolderStructure: Dictionary<string,FolderStructure>
    {
        public int ItemCount { get; set; }
        public string ParentName { get; set; }
        public bool FileSystem { get; set; }
        /// <summary>
        /// A backslash always splits a path. A forward slash splits it only when the tree was built
        /// with fileSystem true.
        /// </summary>
        private List<char> separator = new List<char> { '\\' };

        public FolderStructure(bool fileSystem)
        {
            ParentName = string.Empty;
            FileSystem = fileSystem;
            if (fileSystem)
            {
                separator.Add('/');
            }
        }
        public void AddFolder(string folder, int count, string parent)
        {
            int index = folder.IndexOfAny(separator.ToArray());
            string current = folder;
            string separatorString = "\\";
            if (folder.Contains("/") && FileSystem)
            {
                separatorString = "/";
            }
            // ParentName is set only once, from the first non-empty parent passed in. Later calls
            // with a different parent do not change it.
            if (!string.IsNullOrEmpty(parent) && string.IsNullOrEmpty(ParentName))
                    ParentName = parent + separatorString;

            string rest = string.Empty;
            if (index != -1)
            {
                current = folder.Substring(0, index);
                rest = folder.Substring(index + 1);
            }

            if (!ContainsKey(current))
            {
                this[current] = new FolderStructure(FileSystem);
            }
            if (!string.IsNullOrEmpty(rest))
            {
                if (string.IsNullOrEmpty(this[current].ParentName))
                    this[current].ParentName = ParentName + current + separatorString;
                // Example on a root with no parent: AddFolder("a\\b", 3, null) creates "a" with
                // ParentName "a\\", then recurses with "b". The child stores "b" with ItemCount 3,
                // and GetBrowseData reports "b" with full path "a\\b".
                this[current].AddFolder(rest, count, ParentName + current);
            }
            else
            {
                // A count of zero or less leaves any earlier count in place, so intermediate
                // segments stay at 0 unless they are added as paths of their own.
                if(count > 0)
                    this[current].ItemCount = count;
            }
        }

        public List<DM2ContentIndexingMsg.BrowseData> GetBrowseData()
        {
            List<DM2ContentIndexingMsg.BrowseData> data = new List<DM2ContentIndexingMsg.BrowseData>();
            foreach (string key in Keys)
            {
                DM2ContentIndexingMsg.BrowseData item = new DM2ContentIndexingMsg.BrowseData();
                item.folderName = key;
                item.fullPath = ParentName + key;
                item.browseData = this[key].GetBrowseData();
                item.itemCount = this[key].ItemCount;
                data.Add(item);
            }
            return data;
        }
    }
}
