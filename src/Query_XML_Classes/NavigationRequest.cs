/*
 * Turns a navigation-request XML string into an object holding a search id, options, a navigation
 * branch, a bucket name, a delete flag and bucket names to delete. CreateObject runs ParseXML and
 * then ValidatePrivateData. Any exception while parsing, such as a missing request element or bad
 * number text, makes it return null, while a parsed request that fails validation makes it throw
 * ApplicationException. Only QueryId has a setter, so the other values come solely from the XML.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace DM2WebLib.Query_XML_Classes
{
    public class NavigationRequest
    {
        private string _queryId;
        private ulong _options;
        private string _navigationBranchId;

        private string _bucketName;
        private Boolean _delete;

        /// <summary>
        /// Stays null until a non-blank name is read, so DeleteBucketNames returns null, not an
        /// empty list, when none are given.
        /// </summary>
        private List<string> _deleteBucketList;

        public string QueryId
        {
            get
            {
                return _queryId;
            }
            set
            {
                _queryId = value;
            }
        }
        public ulong Options
        {
            get
            {
                return _options;
            }
        }
        public string NavigationBranchId
        {
            get
            {
                return _navigationBranchId;
            }
        }
        public string BucketName
        {
            get
            {
                return _bucketName;
            }
        }
        public Boolean Delete
        {
            get
            {
                return _delete;
            }
        }
        public List<string> DeleteBucketNames
        {
            get
            {
                return _deleteBucketList;
            }
        }

        /// <summary>
        /// Example: searchRequestId="" parses, then fails validation and throws; options="x" throws
        /// inside ParseXML and yields null.
        /// </summary>
        public static NavigationRequest CreateObject(string xmlString)
        {
            NavigationRequest nb = new NavigationRequest();
            try
            {
                nb.ParseXML(xmlString);
            }
            catch
            {
                return null;
            }
            if (nb.ValidatePrivateData())
                return nb;

            throw new ApplicationException(string.Format("Invalid xml navigation request {0}", xmlString));
        }

        /// <summary>
        /// Reads the whole document without stopping at the request element, so later elements such
        /// as deleteBucketNames are still reached. Malformed XML anywhere surfaces as an exception,
        /// and a repeated request element overwrites earlier values.
        /// </summary>
        public void ParseXML(string xmlString)
        {
            XmlTextReader xmlr = new XmlTextReader(new StringReader(xmlString));
            Boolean foundRequestNode = false;

            while ( xmlr.Read() )
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    /*
                    <DM2ContentIndexing_NavigationRequest
                        userId = ""
                        authToken = ""
                        xmlversion = ""
                        searchRequestId = ""
                        options = ""
                        deleteBucket = ""
                        navigationBranchId = ""
                        bucketName = ""
                    />
                     */
                    if( xmlr.Name == "DM2ContentIndexing_NavigationRequest" )
                    {
                        foundRequestNode = true;

                        while (xmlr.MoveToNextAttribute())
                        {
                            switch (xmlr.Name)
                            {
                                case "searchRequestId":
                                    QueryId = xmlr.Value;
                                    break;

                                case "options":
                                    // Convert.ToUInt64 throws on empty, non-numeric, negative or
                                    // oversized text, which CreateObject turns into null.
                                    _options = Convert.ToUInt64(xmlr.Value);
                                    break;

                                case "deleteBucket":
                                    // Any non-zero number, e.g. "2", sets the flag; "0" clears it.
                                    _delete = Convert.ToUInt64(xmlr.Value) != 0 ? true : false;
                                    break;

                                case "navigationBranchId":
                                    _navigationBranchId = xmlr.Value;
                                    break;

                                case "bucketName":
                                    _bucketName = xmlr.Value;
                                    break;
                            }
                        }
                    }

                    if ( xmlr.Name == "deleteBucketNames" )
                    {
                                /*
                     <deleteBucketNames
                         name_1 = ""
                         name_2 = ""
                         ........
                         name_N = ""
                    />
                     */
                        while (xmlr.MoveToNextAttribute())
                        {
                            // Every attribute counts as a bucket name whatever it is called. Empty
                            // or whitespace-only values are skipped, and the rest are added
                            // untrimmed.
                            if (xmlr.Value.Trim().Length > 0)
                            {
                                if (null == _deleteBucketList )
                                    _deleteBucketList = new List<string>();
                                
                                _deleteBucketList.Add(xmlr.Value);
                            }
                        }
                    }


                }
                    
            }

            if(! foundRequestNode )
                throw new ApplicationException(string.Format("Invalid xml navigation request {0}", xmlString));
        }

        /// <summary>
        /// Rejects the request only when the query id or the branch id is exactly the empty string.
        /// </summary>
        internal Boolean ValidatePrivateData()
        {
            if (_queryId == "" || _navigationBranchId == "")
                return false;

            return true;
        }
    }
}
