/*
 * Parses a push-error request XML string into a job id, a search id, a page size, a result offset
 * and a SearchJobOptionType. CreateObject returns null when ParseXML throws, including for bad
 * number text or an out-of-range searchErrors value. It throws ApplicationException when the
 * parsed values fail ValidatePrivateData. Parsing stops after the first request element.
 */
using System;
using System.Xml;
using System.IO;

namespace DM2WebLib.Query_XML_Classes
{
    public class PushErrorRequest
    {
        private string _queryId;
        private ulong _jobId;
        private ulong _pageSize;
        private ulong _fromResultOffset;
        /// <summary>
        /// Keeps the enum's zero value when no searchErrors attribute is present.
        /// </summary>
        private SearchJobOptionType _searchErrors;

        public ulong JobId
        {
            get { return _jobId; }
            set { _jobId = value; }
        }

        public string QueryId
        {
            get { return _queryId; }
            set { _queryId = value; }
        }

        public ulong PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        public ulong FromResultOffSet
        {
            get { return _fromResultOffset; }
            set { _fromResultOffset = value; }
        }

        public SearchJobOptionType SearchErrors
        {
            get { return _searchErrors; }
            set { _searchErrors = value; }
        }

        /// <summary>
        /// A zero job id is rejected by ValidatePrivateData, so a request without a jobId attribute
        /// does not validate.
        /// </summary>
        public PushErrorRequest()
        {
            _jobId = 0;
        }

        public static PushErrorRequest CreateObject(string xmlString)
        {
            PushErrorRequest pb = new PushErrorRequest();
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

            throw new ApplicationException(String.Format("Invalid push error request {0}", xmlString));
        }

        public void ParseXML(string xmlString)
        {
            XmlTextReader xmlr = new XmlTextReader(new StringReader(xmlString));
            Boolean foundRequestNode = false;

            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    /*
                    <DM2ContentIndexing_PushErrorRequest
                        userId = ""
                        authToken = ""
                        xmlversion = ""
                        searchRequestId = ""
                        jobId = ""
                        pageSize = "">
                        fromResultOffset = ""
                        searchErrors == "0"|"1"|"2"|"3"
                    />
                   */

                    if (xmlr.Name == "DM2ContentIndexing_PushErrorRequest")
                    {
                        foundRequestNode = true;
                        while (xmlr.MoveToNextAttribute())
                        {
                            string tempString = xmlr.Name;
                            switch (tempString)
                            {
                                case "jobId":
                                    _jobId = Convert.ToUInt64(xmlr.Value);
                                    break;

                                case "searchRequestId":
                                    _queryId = xmlr.Value;
                                    break;

                                case "fromResultOffset":
                                    // No clamping here, unlike PageRequest.FromResultOffset, so 0
                                    // stays 0.
                                    _fromResultOffset = Convert.ToUInt64(xmlr.Value);
                                    break;

                                case "pageSize":
                                    _pageSize = Convert.ToUInt64(xmlr.Value);
                                    break;

                                case "searchErrors":
                                    ushort tempValue;
                                    // The text must parse as a ushort smaller than the number of
                                    // names in SearchJobOptionType, and Enum.Parse then takes the
                                    // same numeric text as the underlying value. Example: if the
                                    // enum has four names, "3" passes, while "4" or "x" throws
                                    // ApplicationException, which CreateObject catches.
                                    if (ushort.TryParse(xmlr.Value, out tempValue) && tempValue < Enum.GetNames(typeof(SearchJobOptionType)).Length)
                                        _searchErrors = (SearchJobOptionType)(Enum.Parse(typeof(SearchJobOptionType), xmlr.Value));
                                    else
                                        throw new ApplicationException(String.Format("Invalid page request {0}", xmlString));
                                    break;
                            }
                        }
                        break;
                    }
                }
            }

            if (!foundRequestNode)
                throw new ApplicationException(String.Format("Invalid page request {0}", xmlString));
        }

        /// <summary>
        /// Requires a non-zero job id and a query id other than the empty string; page size and
        /// offset are not checked.
        /// </summary>
        internal bool ValidatePrivateData()
        {
            if (_jobId == 0)
                return false;

            if (_jobId <= 0)
                return false;

            if (_queryId == "")
                return false;

            return true;
        }
    }
}
