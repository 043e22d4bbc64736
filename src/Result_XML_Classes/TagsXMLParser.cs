/*
 * Reads a tags element into a Tags, parsing each tag child with a new Tag and adding it to the
 * parent. Parsing stops at the tags end element; reaching end of input also returns true. Failures
 * of a child parse or add throw instead of returning false.
 */
using System;
using System.Xml;
using System.Xml.Serialization;



namespace DM2WebLib.Result_XML_Classes
{
    class TagsXMLParser : dmResultBaseXMLParser 
    {
        protected override bool CheckCorrectNodeType(XmlTextReader  xmlr)
        {
            if (xmlr.Name.Equals("tags", StringComparison.OrdinalIgnoreCase) == false)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns false only when the instance is not a Tags; other failures throw.
        /// </summary>
        protected override bool GetSubNodes( ref XmlTextReader  xmlr, ref object  objInstance)
        {
            Tags parentObject;

            parentObject = objInstance as Tags;

            if (parentObject == null)
            {
                return false;
            }

            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    case "tag":
                        {
                            Tag tagXmlResult = new Tag();

                            // A child that fails to parse or cannot be added throws
                            // ApplicationException, ending the whole parse.
                            if (tagXmlResult.ParseXML(ref xmlr) == true)
                            {
                                // Add the Tag Node to the Parent
                                if (parentObject.AddResultStructure(tagXmlResult) == true)
                                {
                                    continue;
                                }
                                else
                                {
                                    throw new System.ApplicationException("Error adding the Tag Node to parent");
                                }
                                
                            }
                            else
                            {
                                throw new System.ApplicationException("Error parsing the Tag Node");
                            }
                        }
                    // A start element named tags inside tags throws as malformed input; other
                    // element names match no case and are skipped.
                    case "tags":
                        {
                            if (xmlr.NodeType == XmlNodeType.EndElement)
                            {
                                return true;
                            }
                            else
                            {
                                throw new System.ApplicationException("Wrong XML Format, No end tag <\\tags> found");
                            }
                        }
                }
            }

            // Tags element does not have a endtag <\tags> because it is optional
            return true;
        }

        
        protected override bool GetAttributeValues(ref XmlTextReader  xmlr , ref object  objInstance)
        {
            // Tags has no attributes
            return true;
        }
    }
}
