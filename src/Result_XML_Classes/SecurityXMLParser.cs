/*
 * Reads a security element into a Security. GetAttributeValues copies a non-empty fileOwner and
 * ignores other attributes; GetSubNodes skips any content up to the security end tag, throwing on
 * a nested security start tag or on end of input.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace DM2WebLib.Result_XML_Classes
{
    class  SecurityXMLParser : dmResultBaseXMLParser 
    {
        protected override bool CheckCorrectNodeType(XmlTextReader  xmlr)
        {
            if (xmlr.Name.Equals("security" , StringComparison.OrdinalIgnoreCase)== false)
            {
                return false;
            }

            return true;
        }
        

        /// <summary>
        /// Nothing inside the element is stored; the loop only advances the reader to the closing
        /// tag so the parent parser resumes after it.
        /// </summary>
        protected override bool GetSubNodes(ref XmlTextReader  xmlr, ref object  objInstance)
        {
            if ((objInstance is Security) == false)
            {
                return false;
            }

            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    // A start element named security inside security is treated as malformed and
                    // throws.
                    case "security":
                        {
                            if (xmlr.NodeType == XmlNodeType.EndElement)
                            {
                                return true;
                            }
                            else
                            {
                                throw new System.ApplicationException("Wrong XML Format, No end tag <\\security> found");
                            }
                        }
                    default:
                        {
                            continue;
                        }
                }
            }

            throw new System.ApplicationException("Error Parsing Query XML; No end tag for security is present");
            
        }


        protected override bool GetAttributeValues(ref XmlTextReader  xmlr , ref object  objInstance)
        {
            Security parentObject;

            parentObject = objInstance as Security;

            if (parentObject == null)
            {
                return false;
            }

            while (xmlr.MoveToNextAttribute())
            {
                switch (xmlr.Name)
                {
                    case "fileOwner" :
                        {
                            // An empty fileOwner leaves FileOwner unchanged, which is null for a
                            // new Security, and Security.ValidatePrivateData reports null as
                            // invalid.
                            if (xmlr.Value.Length > 0)
                            {
                                parentObject.FileOwner = xmlr.Value;
                            }

                            continue;
                        }

                    default :
                        {
                            continue;
                        }
                }
            }
            
            return true;
        }

    }
}
