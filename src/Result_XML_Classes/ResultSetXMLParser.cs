/*
 * Reads the DM2ContentIndexing_SearchResponse root element into a ResultSet. GetSubNodes reads
 * forward, parses proccessingInfo and resultItems children with their own parsers on the shared
 * reader, and attaches each to the set. Parsing ends at the root end tag; running out of input or
 * meeting a nested root start tag throws. The root's attributes are ignored.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace DM2WebLib.Result_XML_Classes
{
    class ResultSetXMLParser : dmResultBaseXMLParser 
    {
        protected override bool CheckCorrectNodeType(XmlTextReader  xmlr)
        {
            if (xmlr.Name.Equals("DM2ContentIndexing_SearchResponse" , StringComparison.OrdinalIgnoreCase)== false)
            {
                return false;
            }

            return true;
        }
        

        protected override bool GetSubNodes(ref XmlTextReader  xmlr, ref object objInstance)
        {
            ResultSet  parentObject;

            parentObject = objInstance as ResultSet;

            if (parentObject == null)
            {
                return false;
            }

            // Element names in this switch are matched case-sensitively, unlike the
            // case-insensitive root check above.
            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    case "proccessingInfo":
                        {
                            ProccessingInformation proccessingInformation = new ProccessingInformation();

                            if (proccessingInformation.ParseXML(ref xmlr) == true)
                            {
                                parentObject.AddResultStructure(proccessingInformation);
                                continue;
                            }
                            else
                            {
                                return false;
                            }

                        }                        

                    case "resultItems":
                        {
                            ResultItems resultItems;


                            resultItems = new ResultItems();

                            if (resultItems.ParseXML(ref xmlr) == false)
                            {
                                return false;
                            }

                            parentObject.AddResultStructure(resultItems);

                            continue;
                        }
            
                    // A start element with the root's name inside the root is treated as malformed
                    // and throws.
                    case "DM2ContentIndexing_SearchResponse":
                        {
                            if (xmlr.NodeType == XmlNodeType.EndElement)
                            {
                                return true;
                            }
                            else
                            {
                                throw new System.ApplicationException("Wrong XML Format, No end tag <\\DM2ContentIndexing_SearchResponse> found");
                            }
                        }
                    default:
                        {
                            continue;
                        }
                }
            }

            // Reached only when input ends before the closing root tag.
            throw new System.ApplicationException("Error Parsing Query XML; No end tag for DM2ContentIndexing_SearchResponse is present");
            
            
        }


        /// <summary>
        /// The root carries no attributes that are read, so any present are ignored.
        /// </summary>
        protected override bool GetAttributeValues(ref XmlTextReader  xmlr , ref object  objInstance)
        {
            return true;
        }
    }
}
