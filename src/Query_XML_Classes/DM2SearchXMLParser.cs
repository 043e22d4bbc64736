/*
 * Fills a DM2Search object from a DM2ContentIndexing_SearchRequest element. The base parser first
 * checks the element name and reads its attributes, then calls GetSubNodes for non-empty elements.
 * Each recognised child element gets a fresh query object, which parses itself from the shared
 * reader and is then added to the search through AddQueryStructure, whose validation may throw.
 */
using System;
using System.Xml;

using DM2WebLib;

namespace DM2WebLib.Query_XML_Classes
{
    class DM2SearchXMLParser : dmQueryBaseXMLParser
    {
        #region Overridden Methods

        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            // The name check ignores case, but GetSubNodes stops only on an end tag spelled
            // exactly this way.
            if (!xmlr.Name.Equals("DM2ContentIndexing_SearchRequest", StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }

        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            DM2Search dm2sObj = objInstance as DM2Search;
            if (dm2sObj == null)
                return false;
            while (xmlr.Read())
            {
                // Start and end tags are both matched by name. Only the root's end tag returns,
                // and unknown elements are passed over.
                switch (xmlr.Name)
                {
                    case "DM2ContentIndexing_SearchRequest":
                        if (xmlr.NodeType == XmlNodeType.EndElement)
                            return true;
                        break;

                    case "cFieldsAllUsers":
                        {
                            CommonFields cmnFldsNode = new CommonFields();

                            // A failed cFieldsAllUsers parse only leaves the switch, so the node
                            // is dropped and reading goes on.
                            if (!cmnFldsNode.ParseXML(ref xmlr))
                                break; //XML is bad
                            dm2sObj.AddQueryStructure(cmnFldsNode); //this can throw an exception.
                        }
                        break;

                    case "cFieldsAdminComp":
                        {
                            CommonFieldsAdminComp cmnFldsAdminNode = new CommonFieldsAdminComp();

                            if (!cmnFldsAdminNode.ParseXML(ref xmlr))
                                break; //XML is bad
                            dm2sObj.AddQueryStructure(cmnFldsAdminNode); //this can throw an exception.
                        }
                        break;

                    case "appTypeSpecific":
                        {
                            AppTypeAdvanced cmnTypeNode = new AppTypeAdvanced();
                            // Unlike the two common-field cases, a failed parse here aborts the
                            // whole search parse with an exception.
                            bool bRet = cmnTypeNode.ParseXML(ref xmlr);
                            if (bRet)
                                dm2sObj.AddQueryStructure(cmnTypeNode); //this can throw an exception.
                            else
                                throw new ApplicationException("Error Parsing the Query AppTypeSpecific node");
                        }
                        break;
                }
            }
            // Input that ends without the root end tag still counts as success.
            return true;  //reached the end of file without running into end tag
        }

        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref object objInstance)
        {
            // The root's attributes are ignored. Returning true lets the base parser go on to the
            // child elements.
            return true;
        }
        
        #endregion
    }
}
