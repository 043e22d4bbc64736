/*
 * Builds and parses the searchClients XML element and its searchClient children.
 * SearchClientsXMLBuilder writes a searchClients element and has each SearchClient child write
 * itself. That runs SearchClientXMLBuilder, which emits a searchClient element with an id
 * attribute and the AppTypeAdmin children. Going the other way, SearchClientsXMLParser reads up to
 * the closing searchClients tag and creates one SearchClient for each searchClient element.
 * SearchClientXMLParser then reads that client's id and any appTypes children.
 */
using System;
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    public class SearchClients : dmQueryBase
    {
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            // Only SearchClient children are acceptable, compared by full type name.
            if (queryStructure.GetType().ToString() == typeof(SearchClient).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }

            return ValidationReturnTypes.error;
        }

        protected override bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new SearchClientsXMLBuilder();
            if (xmlbuilder != null)
            {
                return true;
            }

            return false;
        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new SearchClientsXMLParser();
            if (xmlParser != null)
            {
                return true;
            }
            return false;
        }

        protected override bool ValidatePrivateData()
        {
            // The list node holds no data of its own, so it always validates.
            return true;
        }

        protected override bool IsMultipleSubNodeType(String nodeTypeString)
        {
            if (nodeTypeString.Equals(typeof(SearchClient).ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }

        internal override bool IsOptionalSubNode(Type nodeType)
        {
            // The list may hold no clients at all.
            if (nodeType.ToString() == typeof(SearchClient).ToString())
            {
                return true;
            }

            return false;
        }
    }

    public class SearchClientsXMLBuilder : dmQueryBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {
            // Exact type match by name, so a subclass of SearchClients is rejected.
            if (queryStructure.GetType().ToString() == typeof(SearchClients).ToString())
            {
                return true;
            }

            return false;
        }

        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("searchClients");
            return true;
        }

        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            // Closes the element that StartThisNode opened, so the two calls must stay paired.
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            // Writes no attributes; only the type is checked.
            if ((queryStructure as SearchClients) == null)
            {
                return false;
            }

            return true;
        }

        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            SearchClients searchClients = queryStructure as SearchClients;
            if (searchClients == null)
            {
                return false;
            }

            // A null list is allowed because SearchClient is optional. An empty array writes no
            // children.
            IdmQueryBase[] nodeList = searchClients.GetNodeList(typeof(SearchClient).ToString());
            if (nodeList == null)
            {
                if (!searchClients.IsOptionalSubNode(typeof(SearchClient)))
                {
                    // This is an error
                    throw new InvalidOperationException("Node information not right");
                }
            }
            else
            {
                foreach (var child in nodeList)
                {
                    // Entries that are not SearchClient are skipped. A child that fails to build
                    // stops the loop and returns false, leaving the writer partway through the
                    // element.
                    SearchClient sc = child as SearchClient;
                    if (sc != null)
                    {
                        if (!sc.BuildChainedXML(ref xmlw))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }

    public class SearchClientsXMLParser : dmQueryBaseXMLParser
    {
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            if (String.Compare(xmlr.Name, "searchClients", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            return true;
        }

        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref Object objInstance)
        {
            SearchClients obj = objInstance as SearchClients;
            if (obj == null)
            {
                return false;
            }

            while (xmlr.Read())
            {
                // The switch looks at the name of every node read, start or end. Text and
                // whitespace nodes match no case and are skipped.
                switch (xmlr.Name)
                {
                    case "searchClient":
                        // Each searchClient start element gets a fresh SearchClient, parsed by its
                        // own ParseXML. A failed parse ends the whole list with false.
                        SearchClient sc = new SearchClient();
                        if (sc.ParseXML(ref xmlr))
                        {
                            obj.AddQueryStructure(sc);
                            break;
                        }
                        return false;

                    case "searchClients":
                        // The closing tag ends the list with success. A nested searchClients start
                        // element is treated as malformed.
                        if (xmlr.NodeType == XmlNodeType.EndElement)
                        {
                            return true;
                        }
                        return false;
                }

            }

            // Input that ends before the closing tag still counts as success.
            return true;
        }

        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref Object objInstance)
        {
            // Reads no attributes; only the instance type is checked.
            if ((objInstance as SearchClients) == null)
            {
                return false;
            }
            return true;
        }
    }

    public class SearchClientXMLBuilder : dmQueryBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {
            // Exact type match by name.
            if (queryStructure.GetType().ToString() == typeof(SearchClient).ToString())
            {
                return true;
            }
            return false;
        }

        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("searchClient");
            return true;
        }

        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            SearchClient searchClient = queryStructure as SearchClient;
            if (searchClient == null)
            {
                return false;
            }

            // For example, ClientId 42 writes id="42".
            xmlw.WriteAttributeString("id", searchClient.ClientId.ToString());
            return true;
        }

        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            SearchClient searchClient = queryStructure as SearchClient;
            if (searchClient == null)
            {
                return false;
            }

            // Unlike the list builder, this treats an empty array like null, and a failed child
            // build throws instead of returning false.
            IdmQueryBase[] nodeList = searchClient.GetNodeList(typeof(AppTypeAdmin).ToString());
            if (nodeList == null || nodeList.Length == 0)
            {
                if (!searchClient.IsOptionalSubNode(typeof(AppTypeAdmin)))
                {
                    throw new InvalidOperationException("Node information not right");
                }
            }
            else
            {
                foreach (var child in nodeList)
                {
                    AppTypeAdmin atype = child as AppTypeAdmin;
                    if (atype != null)
                    {
                        if (!atype.BuildChainedXML(ref xmlw))
                        {
                            throw new InvalidOperationException("Unable to Build XML");
                        }
                    }
                }
            }

            return true;
        }
    }

    public class SearchClientXMLParser : dmQueryBaseXMLParser
    {
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            if (String.Compare(xmlr.Name, "searchClient", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            return true;
        }

        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref Object objInstance)
        {
            SearchClient sc = objInstance as SearchClient;
            if (sc == null)
            {
                return false;
            }

            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    // An appTypes element becomes an AppTypeAdmin child, parsed by its own
                    // ParseXML. A failure aborts with false.
                    case "appTypes":
                        AppTypeAdmin ata = new AppTypeAdmin();
                        if (ata.ParseXML(ref xmlr))
                        {
                            sc.AddQueryStructure(ata);
                            break;
                        }
                        return false;
                    case "searchClient":
                        // The closing searchClient tag ends this client. A nested searchClient
                        // start element is rejected.
                        if (xmlr.NodeType == XmlNodeType.EndElement)
                        {
                            return true;
                        }
                        return false;
                }
            }

            return true;
        }

        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref Object objInstance)
        {
            SearchClient sc = objInstance as SearchClient;
            if (sc == null)
            {
                return false;
            }

            while (xmlr.MoveToNextAttribute())
            {
                switch (xmlr.Name)
                {
                    // A non-numeric, negative or over-range id such as "-1" or "4294967296" is
                    // ignored, leaving ClientId at 0, which ValidatePrivateData rejects. Other
                    // attributes are skipped.
                    case "id":
                        UInt32 iVal;
                        if (UInt32.TryParse(xmlr.Value, out iVal))
                        {
                            sc.ClientId = iVal;
                        }
                        break;
                }

            }
            return true;
        }
    }
}
