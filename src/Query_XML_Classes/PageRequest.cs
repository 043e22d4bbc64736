/*
 * Parses a page-request XML string into a search id, a result offset and an options value.
 * CreateObject returns null when ParseXML throws and throws ApplicationException when the parsed
 * id is empty. Parsing stops after the first request element, so nothing past it is read.
 */
using System;
using System.Xml;
using System.IO;

namespace DM2WebLib.Query_XML_Classes
{
    public class PageRequest
    {
        private string _queryId;
        private ulong _fromResultOffset;
        private ulong _options;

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
        /// <summary>
        /// Clamps the offset to at least 1: 0 becomes 1 and 25 stays 25, and since ulong cannot be
        /// negative only 0 is caught. If the attribute is absent this setter never runs and the
        /// field stays 0.
        /// </summary>
        public ulong FromResultOffset
        {
            get
            {
                return _fromResultOffset;
            }
            set
            {
                if (value <= 0)
                    _fromResultOffset = 1;
                else
                    _fromResultOffset = value;
            }
        }

        public ulong Options
        {
            get
            {
                return _options;
            }
        }

        public static PageRequest CreateObject(string xmlString)
        {
            PageRequest pb = new PageRequest();
            try
            {
                pb.ParseXML(xmlString);
            }
            catch
            {
                return null;
            }
            if (pb.ValidatePrivateData())
                return pb;

            throw new ApplicationException(string.Format("Invalid page request {0}", xmlString));
        }

        public void ParseXML(string xmlString)
        {
            XmlTextReader xmlr = new XmlTextReader(new StringReader(xmlString));
            Boolean foundRequestNode = false;

            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    if (xmlr.Name == "DM2ContentIndexing_PageRequest")
                    {
                        foundRequestNode = true;
                        while (xmlr.MoveToNextAttribute())
                        {
                            switch (xmlr.Name)
                            {
                                case "searchRequestId":
                                    QueryId = xmlr.Value;
                                    break;

                                case "fromResultOffset":
                                    // Convert.ToUInt64 throws on empty or non-numeric text, which
                                    // CreateObject turns into null.
                                    FromResultOffset = Convert.ToUInt64(xmlr.Value);
                                    break;

                                case "options":
                                    _options = Convert.ToUInt64(xmlr.Value);
                                    break;
                            }
                        }
                        // Leaves the read loop once the request element's attributes are consumed.
                        break;
                    }
                }
            }

            if( ! foundRequestNode)
                throw new ApplicationException(string.Format("Invalid page request {0}", xmlString));

        }

        internal Boolean ValidatePrivateData()
        {
            if (_queryId == "")
                return false;

            return true;
        }
    }
}
