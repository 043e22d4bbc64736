/*
 * Converts a CommonFields query object to and from a "cFieldsAllUsers" XML element.
 * CommonFieldsXMLBuilder writes the object's scalar settings as attributes on that element and its
 * lists as child elements, handing any SearchAppTypes child to that node's own BuildChainedXML.
 * CommonFieldsXMLParser reverses this: GetAttributeValues reads the attributes back onto a
 * CommonFields instance, and GetSubNodes walks forward through the reader until the closing
 * cFieldsAllUsers tag, inserting each child's values as it goes. The attribute names and encodings
 * must stay identical on both sides for a request to round-trip, for example sortBy "path" for
 * SortFields.url and "0"/"1" for flags and sort direction.
 */
using System;
using System.Xml;
using DM2WebLib.Utils;

namespace DM2WebLib.Query_XML_Classes
{
    /// <summary>
    /// Overrides the base builder's hooks for CommonFields; the hooks keep no state of their own,
    /// and everything they produce goes to the XmlTextWriter passed in.
    /// </summary>
    class CommonFieldsXMLBuilder : dmQueryBaseXMLBuilder
    {
        /// <summary>
        /// This method is given an object of a type that the caller wants 
        /// XML to be constructed in. If the object passed in matches 
        /// this class type name proceed with XML construction otherwise 
        /// return false
        /// </summary>
        /// <param name="queryStructure"></param>
        /// <returns></returns>
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {
            //ALL THE BELOW CODE IS THE SAME FOR ALL QUERY STRUCTURES.
            //ADD NEW CODE IN PopulateThisNode() METHOD TO CHECK THE CORRECT QUERY STRUCTURE IS ACTUALLY PASSED IN 
            if (queryStructure.GetType().ToString() == typeof(CommonFields).ToString())
                return true;
            else
                return false;
        }

        /// <summary>
        /// Sets the root element for this type of query in the XML
        /// </summary>
        /// <param name="xmlw"></param>
        /// <returns></returns>
        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {

            // The element is named cFieldsAllUsers even though the type checked is CommonFields;
            // the parser's CheckCorrectNodeType looks for this same name, ignoring case, so both
            // sides must change together.
            xmlw.WriteStartElement("cFieldsAllUsers");
            return true;
        }

        /// <summary>
        /// Close the root node
        /// </summary>
        /// <param name="xmlw"></param>
        /// <returns></returns>
        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            // Closes whichever element is currently open on the writer, so every child written in
            // between must already be closed; each child writer in PopulateSubNodes pairs its
            // WriteStartElement with its own WriteEndElement.
            xmlw.WriteEndElement();
            return true;
        }

        /// <summary>
        /// If the object passed in can be converted to this type of class
        /// simply call this type of class function to build its XML
        /// </summary>
        /// <param name="xmlw"></param>
        /// <param name="queryStructure"></param>
        /// <returns></returns>
        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            // Returns false rather than throwing when the object is not a CommonFields, and leaves
            // the writer untouched in that case.
            CommonFields cFields = queryStructure as CommonFields;
            if (cFields == null)
            {
                return false;
            }

            // Any source other than galaxy, including none, is written as web, and the parser maps
            // web back to FastRequestSource.web, so a none value comes back as web.
            if (cFields.QuerySource == FastRequestSource.galaxy)
            {
                xmlw.WriteAttributeString("querySource", "galaxy");
            }
            else
            {
                xmlw.WriteAttributeString("querySource", "web");
            }
            // XmlTextWriter accepts attributes only while the start tag from StartThisNode is
            // still open, so every attribute here must be written before any child element from
            // PopulateSubNodes; otherwise the writer throws InvalidOperationException.
            xmlw.WriteAttributeString("searchRequestId",        cFields.QueryId);
            xmlw.WriteAttributeString("keyWords",		        cFields.KeyWords);
            // If SearchDataOn holds none of the three listed members, no searchPrimarySecondary
            // attribute is written, and on reading the object keeps its existing value.
            switch (cFields.SearchDataOn)
            {
                case SearchDataResidingOn.both:
                    xmlw.WriteAttributeString("searchPrimarySecondary", "both");
                    break;
                case SearchDataResidingOn.offline:
                    xmlw.WriteAttributeString("searchPrimarySecondary", "offline");
                    break;
                case SearchDataResidingOn.online:
                    xmlw.WriteAttributeString("searchPrimarySecondary", "online");
                    break;
            }
            // Numbers are written with ToString; the parser reads fromResultOffset as UInt32 and
            // the other four as UInt64, and skips any value that fails to parse without reporting
            // it.
            xmlw.WriteAttributeString("fromResultOffset",       cFields.StartOffset.ToString());
            xmlw.WriteAttributeString("pageSize",               cFields.PageSize.ToString());
            xmlw.WriteAttributeString("sizeRangeMin",           cFields.MinumumFileSize.ToString());
            xmlw.WriteAttributeString("sizeRangeMax",           cFields.MaximumFileSize.ToString());
            xmlw.WriteAttributeString("samplingIncrement",      cFields.SamplingIncrement.ToString());

            // Flags go out as "1" or "0"; the parser compares against these exact strings, so no
            // other spelling such as "true" is understood.
            if (cFields.IsRawQuery == true)
            {
                xmlw.WriteAttributeString("isRawQuery", 1.ToString());
            }
            else
            {
                xmlw.WriteAttributeString("isRawQuery", 0.ToString());
            }

            // Each member is written under its own name except SortFields.url, which goes out as
            // "path"; the parser maps "path" back to url. A member not listed here produces no
            // sortBy attribute at all.
            switch (cFields.SortByField)
            {
                case SortFields.modifiedTime:
                    xmlw.WriteAttributeString("sortBy", "modifiedTime");
                    break;
                case SortFields.relevance:
                    xmlw.WriteAttributeString("sortBy", "relevance");
                    break;
                case SortFields.size:
                    xmlw.WriteAttributeString("sortBy", "size");
                    break;
                case SortFields.url:
                    xmlw.WriteAttributeString("sortBy", "path");
                    break;
                case SortFields.client:
                    xmlw.WriteAttributeString("sortBy", "client");
                    break;
                case SortFields.from:
                    xmlw.WriteAttributeString("sortBy", "from");
                    break;
                case SortFields.to:
                    xmlw.WriteAttributeString("sortBy", "to");
                    break;
                case SortFields.mailBox:
                    xmlw.WriteAttributeString("sortBy", "mailBox");
                    break;
                case SortFields.mimeType:
                    xmlw.WriteAttributeString("sortBy", "mimeType");
                    break;
                case SortFields.jobId:
                    xmlw.WriteAttributeString("sortBy", "jobId");
                    break;
                case SortFields.jId:
                    xmlw.WriteAttributeString("sortBy", "jId");
                    break;
                case SortFields.cijId:
                    xmlw.WriteAttributeString("sortBy", "cijId");
                    break;
                case SortFields.appType:
                    xmlw.WriteAttributeString("sortBy", "appType");
                    break;
                case SortFields.appId:
                    xmlw.WriteAttributeString("sortBy", "appId");
                    break;
                case SortFields.subject:
                    xmlw.WriteAttributeString("sortBy", "subject");
                    break;
            }

            // Direction is numeric: descending is "1" and ascending is "0", matching the parser's
            // sortDirection case.
            switch (cFields.SortDirection)
            {
                case SortDirection.descending:
                    xmlw.WriteAttributeString("sortDirection", "1");
                    break;
                case SortDirection.ascending:
                    xmlw.WriteAttributeString("sortDirection", "0");
                    break;
            }
            xmlw.WriteAttributeString("userName",               cFields.UserNameFullyQualified);

            // Query types are written in upper case, and the parser's queryType case compares
            // case-sensitively, so these spellings must not change on either side.
            switch (cFields.Query_Type)
            {
                case QueryType.All:
                    xmlw.WriteAttributeString("queryType", "ALL");
                    break;
                case QueryType.Any:
                    xmlw.WriteAttributeString("queryType", "ANY");
                    break;
                case QueryType.Exact_Phrase:
                    xmlw.WriteAttributeString("queryType", "EXACT_PHRASE");
                    break;
            }
            if (cFields.SearchHintIsRequired)
            {
                xmlw.WriteAttributeString("searchHint", 1.ToString());
            }
            else
            {
                xmlw.WriteAttributeString("searchHint", 0.ToString());
            }
            xmlw.WriteAttributeString("options",                cFields.Options.ToString());
            // When SearchJobIdList is set, the items of JobIdList are joined into one
            // ";"-separated string, which the parser splits again with ExtractTokens into
            // InsertSearchJobIdString. The option enum is written as its UInt16 number.
            if (cFields.SearchJobIdList != null)
            {
                string SearchJobId = CollectionUtils.ConvertItemsToDelimiterSeparatedString<string>(cFields.JobIdList,
                                                                                                    ";",
                                                                                                    CollectionUtils.StringConvertor);
                xmlw.WriteAttributeString("searchJobId",            SearchJobId);
                xmlw.WriteAttributeString("searchJobOption",        ((UInt16)cFields.SearchJobOption).ToString());
            }
            // These optional text attributes are omitted when null or empty, so a parser reading
            // this XML leaves PreviousQuery and QueryLanguage as they were.
            if(cFields.PreviousQuery != null && cFields.PreviousQuery.Length > 0)
                xmlw.WriteAttributeString("previousQuery", cFields.PreviousQuery);

            if(cFields.QueryLanguage != null && cFields.QueryLanguage.Length > 0)
                xmlw.WriteAttributeString("language", cFields.QueryLanguage);
            return true;
        }

        /// <summary>
        /// If the object passed in can be converted to this type of class
        /// create XML output nodes for all sub-nodes that need to be created
        /// </summary>
        /// <param name="xmlw"></param>
        /// <param name="queryStructure"></param>
        /// <returns></returns>
        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            // Same type guard as PopulateThisNode; a non-CommonFields object yields false before
            // any child element is written.
            CommonFields cFields = queryStructure as CommonFields;
            if (cFields == null)
            {
                return false;
            }

            // Each client id becomes its own client element with a single val attribute; the
            // parser reads the first attribute of each one and inserts it with InsertClient.
            if (cFields.Clients != null && cFields.Clients.Length > 0)
            {
                foreach (ulong i in cFields.Clients)
                {
                    xmlw.WriteStartElement("client");
                    xmlw.WriteAttributeString("val", i.ToString());
                    xmlw.WriteEndElement();
                }
            }

            // One element per entry; on reading, entries with an empty value are dropped.
            if (cFields.SearchWithinResultsList != null && cFields.SearchWithinResultsList.Count> 0)
            {
                foreach (string sWithinResults in cFields.SearchWithinResultsList)
                {
                    xmlw.WriteStartElement("searchWithinResults");
                    xmlw.WriteAttributeString("val", sWithinResults);
                    xmlw.WriteEndElement();
                }
            }
            //There should only be a single searchAppTypes node.
            //Test that and build the node
            SearchAppTypes sType = cFields.GetNode(typeof(SearchAppTypes).ToString()) as SearchAppTypes;
            // A missing SearchAppTypes child is accepted only when IsOptionalSubNode says so;
            // otherwise InvalidOperationException stops the whole build. A present child whose own
            // BuildChainedXML fails makes this method return false instead.
            if (sType == null)
            {
                if (cFields.IsOptionalSubNode(typeof(SearchAppTypes)) == false)
                {
                    throw new InvalidOperationException("Node information not right");
                }
                else
                {
                    //Don't do anything this is an optional node
                }
            }
            else if (sType.BuildChainedXML(ref xmlw) == false)
            {
                return false;
            }

            // Filters and iDAs use the same one-element-per-value form as clients; the per-value
            // element is named iDAs in both builder and parser.
            if (cFields.Filters != null && cFields.Filters.Length > 0)
            {
                foreach (string filter in cFields.Filters)
                {
                    xmlw.WriteStartElement("filter");
                    xmlw.WriteAttributeString("val", filter);
                    xmlw.WriteEndElement();
                }
            }

            if (cFields.iDAs != null && cFields.iDAs.Length > 0)
            {
                foreach (ulong iDA in cFields.iDAs)
                {
                    xmlw.WriteStartElement("iDAs");
                    xmlw.WriteAttributeString("val", iDA.ToString());
                    xmlw.WriteEndElement();
                }
            }

            // All tags go into a single tags element, each followed by ";", so tags "a" and "b"
            // give val="a;b;". The operator is written as the enum's integer value, which the
            // parser casts back.
            if (cFields.TagList != null && cFields.TagList.Count > 0)
            {
                System.Text.StringBuilder tagStr = new System.Text.StringBuilder();
                xmlw.WriteStartElement("tags");

                foreach (string tag in cFields.TagList)
                {
                    tagStr.Append(tag);
                    tagStr.Append(";");
                }
                xmlw.WriteAttributeString("val", tagStr.ToString());
                xmlw.WriteAttributeString("intraoperator", ((int)cFields.TagOperator).ToString());
                xmlw.WriteEndElement();
            }

            // Tag-user pairs use the same encoding as tags, with their own operator taken from
            // TagUserPairOperator.
            if (cFields.TagUserPairList != null && cFields.TagUserPairList.Count > 0)
            {
                System.Text.StringBuilder tagStr = new System.Text.StringBuilder();
                xmlw.WriteStartElement("tagusers");

                foreach (string tagUserPair in cFields.TagUserPairList)
                {
                    tagStr.Append(tagUserPair);
                    tagStr.Append(";");
                }
                xmlw.WriteAttributeString("val", tagStr.ToString());
                xmlw.WriteAttributeString("intraoperator", ((int)cFields.TagUserPairOperator).ToString());
                xmlw.WriteEndElement();
            }

            //If we manage to reach here then everything was created ok.
            return true;
        }
    }

    /// <summary>
    /// This class is used to parse XML <cFieldsAllUsers> CommonFields AllUsers </cFieldsAllUsers>  sections
    /// </summary>
    class CommonFieldsXMLParser : dmQueryBaseXMLParser
    {
        /// <summary>
        /// Test whether the XML being parsed now is this structures' XML
        /// </summary>
        /// <param name="xmlr"></param>
        /// <returns></returns>
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        { //ALL THE BELOW CODE IS THE SAME FOR ALL QUERY STRUCTURES.
            // The root name is matched ignoring case, unlike the child element names in
            // GetSubNodes, which are compared exactly by the switch.
            if (xmlr.Name.Equals("cFieldsAllUsers", StringComparison.OrdinalIgnoreCase) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets all the sub nodes of the XML passed in, creates objects that can store information from XML, and 
        /// adds them as logical children of the current classes' instance
        /// The sequence of nodes constitutes; 
        /// One or more occurences of; 
        /// the nodes specified in @SubNodes
        /// 
        /// </summary>
        /// <param name="xmlr"></param>
        /// <param name="objInstance"></param>
        /// <returns></returns>
        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            CommonFields cFields = objInstance as CommonFields;
            if (cFields == null)
            {
                return false;
            }

            // Each Read moves to the next node of any kind, and xmlr.Name is the same for a start
            // and an end tag, so a case can run twice for one element. The end tag of client,
            // filter, iDAs or searchWithinResults has no attributes, so MoveToFirstAttribute
            // returns false and nothing is inserted a second time. Nodes whose name matches no
            // case are skipped.
            while (xmlr.Read() == true)
            {
                switch (xmlr.Name)
                {
                    case "client":
                        {
                            // Reads the first attribute whatever its name, which the builder
                            // writes as val; a value that is not a valid UInt64 is skipped without
                            // error.
                            if (xmlr.MoveToFirstAttribute() == true)
                            {
                                ulong appId;
                                if (UInt64.TryParse(xmlr.Value, out appId) == true)
                                {
                                    cFields.InsertClient(appId);
                                }
                            }
                            break;
                        }

                    case "searchAppTypes":
                        {
                            // SearchAppTypes parses its own part of the XML from the current
                            // position; a failure there aborts the whole cFieldsAllUsers parse
                            // with false, while success adds it as a child that the builder later
                            // finds through GetNode.
                            SearchAppTypes sType = new SearchAppTypes();
                            if (sType.ParseXML(ref xmlr) == true)
                            {
                                cFields.AddQueryStructure(sType);
                            }
                            else
                            {
                                return false;
                            }
                            break;
                        }

                    case "filter":
                        {
                            if (xmlr.MoveToFirstAttribute() == true)
                            {
                                cFields.InsertFilter(xmlr.Value);
                            }
                            break;
                        }

                    case "iDAs":
                        {
                            if (xmlr.MoveToFirstAttribute() == true)
                            {
                                UInt64 iDA;
                                if (UInt64.TryParse(xmlr.Value, out iDA) == true)
                                {
                                    cFields.InsertIDA(iDA);
                                }
                            }
                            break;
                        }

                    // Reaching the closing cFieldsAllUsers tag ends the parse successfully; an
                    // opening tag of the same name found here is treated as malformed input and
                    // returns false.
                    case "cFieldsAllUsers":
                        {
                            if (xmlr.NodeType == XmlNodeType.EndElement)
                            {
                                return true;
                            }
                            return false;
                        }

                    case "searchWithinResults":
                        {
                            if (xmlr.MoveToFirstAttribute() == true)
                            {
                                // Empty values are ignored, and the list is created only when the
                                // first non-empty value arrives, so it stays null when the XML
                                // holds none.
                                if (xmlr.Value.Length > 0)
                                {
                                    if (cFields.SearchWithinResultsList == null)
                                    {
                                        cFields.SearchWithinResultsList = new System.Collections.Generic.List<string>();
                                    }
                                    cFields.SearchWithinResultsList.Add(xmlr.Value);
                                }
                            }
                            break;
                        }

                    case "tags":
                        {
                            if (xmlr.HasAttributes == true)
                            {
                                // The attributes are handled one at a time, in any order. Only
                                // the intraoperator attribute sets TagOperator.
                                while (xmlr.MoveToNextAttribute() == true)
                                {
                                    // The operator is reset to containsAll for every attribute;
                                    // when intraoperator does not parse as an integer, TagOperator
                                    // is still assigned, as containsAll, because the name check
                                    // below does not depend on the parse.
                                    IntraFieldRelationOperator tagOperator = IntraFieldRelationOperator.containsAll;
                                    TagAttributeRetriever(xmlr.Name, xmlr.Value, ";",
                                                          new CollectionUtils.GenericOperation<string>(cFields.InsertTag),
                                                          out tagOperator);
                                    if (xmlr.Name == "intraoperator")
                                        cFields.TagOperator = tagOperator;
                                }
                            }
                        }
                        break;

                    case "tagusers":
                        {
                            if (xmlr.HasAttributes == true)
                            {
                                while (xmlr.MoveToNextAttribute() == true)
                                {
                                    // Same per-attribute handling as tags, with tokens going to
                                    // InsertTagUserPair and the operator to TagUserPairOperator.
                                    IntraFieldRelationOperator tagUserOperator = IntraFieldRelationOperator.containsAll;
                                    TagAttributeRetriever(xmlr.Name, xmlr.Value, ";",
                                                          new CollectionUtils.GenericOperation<string>(cFields.InsertTagUserPair),
                                                          out tagUserOperator);
                                    if (xmlr.Name == "intraoperator")
                                        cFields.TagUserPairOperator = tagUserOperator;
                                }
                            }
                        }
                        break;
                }
            }
            // Running out of input before the closing tag still counts as success.
            return true;
        }

        /// <summary>
        /// Handles one tag attribute by name: val is split into tokens that are each handed to
        /// tokIns, intraoperator sets the out operator, and any other name is ignored. The out
        /// value starts as containsAll, so callers always receive a defined operator.
        /// </summary>
        private static void TagAttributeRetriever(string tagname, string tagValue, string tagSeparator, 
                                                  CollectionUtils.GenericOperation<string> tokIns, 
                                                  out IntraFieldRelationOperator tagOperator)
        {
            tagOperator = IntraFieldRelationOperator.containsAll;
            switch (tagname)
            {
                case "val":
                    {
                        // Each token passes through StringConvertor and then to tokIns, so for the
                        // tags element it lands in InsertTag and for tagusers in
                        // InsertTagUserPair.
                        CollectionUtils.ExtractTokens<string>(tagValue, ";", tokIns,
                                                              new CollectionUtils.TypeConvertor<string, string>(CollectionUtils.StringConvertor));
                        break;
                    }
                case "intraoperator":
                    {
                        int tagoperator;
                        if (int.TryParse(tagValue, out tagoperator) == true)
                        {
                            // The integer is cast straight to the enum, mirroring the builder's
                            // (int) cast when it wrote intraoperator.
                            tagOperator = (IntraFieldRelationOperator)tagoperator;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Obtains the attribute values of this XML and assigns them to the current clas objects' members
        /// </summary>
        /// <param name="xmlr"></param>
        /// <param name="objInstance"></param>
        /// <returns></returns>
        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref object  objInstance)
        {
            CommonFields cFields = objInstance as CommonFields;
            if (cFields == null)
            {
                return false;
            }

            // Attributes are applied one at a time in document order; names not listed in the
            // switch fall through and are ignored.
            while (xmlr.MoveToNextAttribute() == true)
            {
                switch (xmlr.Name)
                {

                    case "querySource":
                        // querySource is the only attribute whose unrecognised value aborts
                        // parsing with false; every other enum-like attribute below keeps the
                        // current value when its text does not match.
                        if (xmlr.Value.Equals("galaxy", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.QuerySource = FastRequestSource.galaxy;
                        }
                        else if (xmlr.Value.Equals("web", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.QuerySource = FastRequestSource.web;
                        }
                        else
                        {
                            return false;
                        }
                        break;

                    case "searchRequestId":
                        cFields.QueryId = xmlr.Value;
                        break;

                    case "keyWords":
                        cFields.KeyWords = xmlr.Value;
                        break;

                    case "searchPrimarySecondary":
                        if (xmlr.Value.Equals("both", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SearchDataOn = SearchDataResidingOn.both;
                        }
                        else if (xmlr.Value.Equals("offline", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SearchDataOn = SearchDataResidingOn.offline;
                        }
                        else if (xmlr.Value.Equals("online", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SearchDataOn = SearchDataResidingOn.online;
                        }
                        break;

                    case "fromResultOffset":
                        UInt32 startOffset;
                        // fromResultOffset is parsed as UInt32 while the other sizes are UInt64;
                        // an out-of-range or non-numeric value is skipped and the prior value
                        // stays.
                        if (UInt32.TryParse(xmlr.Value, out startOffset))
                            cFields.StartOffset = startOffset;
                        break;

                    case "pageSize":
                        UInt64 pageSize;
                        if (UInt64.TryParse(xmlr.Value, out pageSize) == true)
                            cFields.PageSize = pageSize;
                        break;

                    case "sizeRangeMin":
                        UInt64 minumumFileSize;
                        if (UInt64.TryParse(xmlr.Value, out minumumFileSize) == true)
                            cFields.MinumumFileSize = minumumFileSize;
                        break;

                    case "sizeRangeMax":
                        UInt64 maximumFileSize;
                        if (UInt64.TryParse(xmlr.Value, out maximumFileSize) == true)
                            cFields.MaximumFileSize = maximumFileSize;
                        break;

                    case "samplingIncrement":
                        UInt64 samplingIncrement;
                        if (UInt64.TryParse(xmlr.Value, out samplingIncrement) == true)
                            cFields.SamplingIncrement = samplingIncrement;
                        break;

                    case "options":
                        UInt64 options;
                        if (UInt64.TryParse(xmlr.Value, out options) == true)
                            cFields.Options = options;
                        break;

                    case "sortBy":
                        // Matching ignores case; "path" maps to SortFields.url, reversing the
                        // builder, and an unknown name leaves SortByField unchanged.
                        if (xmlr.Value.Equals("modifiedTime", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.modifiedTime;
                        }
                        else if (xmlr.Value.Equals("path", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.url;
                        }
                        else if (xmlr.Value.Equals("relevance", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.relevance;
                        }
                        else if (xmlr.Value.Equals("size", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.size;
                        }
                        else if (xmlr.Value.Equals("client", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.client;
                        }
                        else if (xmlr.Value.Equals("from", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.from;
                        }
                        else if (xmlr.Value.Equals("to", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.to;
                        }
                        else if (xmlr.Value.Equals("mailBox", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.mailBox;
                        }
                        else if (xmlr.Value.Equals("mimeType", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.mimeType;
                        }
                        else if (xmlr.Value.Equals("jobId", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.jobId;
                        }
                        else if (xmlr.Value.Equals("jId", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.jId;
                        }
                        else if (xmlr.Value.Equals("cijId", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.cijId;
                        }
                        else if (xmlr.Value.Equals("appType", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.appType;
                        }
                        else if (xmlr.Value.Equals("appId", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.appId;
                        }
                        else if (xmlr.Value.Equals("subject", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortByField = SortFields.subject;
                        }
                        break;

                    case "sortDirection":
                        if (xmlr.Value.Equals("0", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortDirection = SortDirection.ascending;
                        }
                        else if (xmlr.Value.Equals("1", StringComparison.OrdinalIgnoreCase))
                        {
                            cFields.SortDirection = SortDirection.descending;
                        }
                        break;

                    case "userName":
                        cFields.UserNameFullyQualified = xmlr.Value;
                        break;

                    case "queryType":
                        // Case-sensitive comparison: "all" would not match, and Query_Type would
                        // keep its prior value.
                        if (xmlr.Value.Equals("ALL"))
                        {
                            cFields.Query_Type = QueryType.All;
                        }
                        else if (xmlr.Value.Equals("ANY"))
                        {
                            cFields.Query_Type = QueryType.Any;
                        }
                        else if (xmlr.Value.Equals("EXACT_PHRASE"))
                        {
                            cFields.Query_Type = QueryType.Exact_Phrase;
                        }
                        break;

                    case "searchHint":
                        // Only the exact strings "1" and "0" change SearchHintIsRequired; anything
                        // else leaves it as it was.
                        if (xmlr.Value.Equals("1"))
                        {
                            cFields.SearchHintIsRequired = true;
                        }
                        else if (xmlr.Value.Equals("0"))
                        {
                            cFields.SearchHintIsRequired = false;
                        }
                        break;

                    case "isRawQuery":
                        if (xmlr.Value.Equals("1"))
                        {
                            cFields.IsRawQuery = true;
                        }
                        else if (xmlr.Value.Equals("0"))
                        {
                            cFields.IsRawQuery = false;
                        }
                        break;

                    case "searchJobId":
                        // Splits the ";"-separated id list written by the builder and passes each
                        // id to InsertSearchJobIdString.
                        CollectionUtils.ExtractTokens<string>(xmlr.Value, ";",
                                                              new CollectionUtils.GenericOperation<string>(cFields.InsertSearchJobIdString),
                                                              new CollectionUtils.TypeConvertor<string, string>(CollectionUtils.StringConvertor));
                        break;

                    case "searchJobOption":
                        UInt16 tmpSearchJobOption;
                        // The text must parse as UInt16 and be smaller than the count of names in
                        // SearchJobOptionType, for example below 3 when it has three names;
                        // Enum.Parse then turns the numeric string into the member with that
                        // value, the same number the builder wrote.
                        if ((UInt16.TryParse(xmlr.Value, out tmpSearchJobOption) == true) && (tmpSearchJobOption < Enum.GetNames(typeof(SearchJobOptionType)).Length))
                        {
                            cFields.SearchJobOption = (SearchJobOptionType)Enum.Parse(typeof(SearchJobOptionType), xmlr.Value);
                        }
                        break;

                    case "previousQuery":
                        // Stored as given, including an empty string, even though the builder
                        // leaves out empty values.
                        cFields.PreviousQuery = xmlr.Value;
                        break;

                    case "language":
                        cFields.QueryLanguage = xmlr.Value;
                        break;

                }
            }
            // When the loop ends the reader is left on the last attribute; a following Read, like
            // those in GetSubNodes, moves on to the element's content.
            return true;
        }
    }
}
