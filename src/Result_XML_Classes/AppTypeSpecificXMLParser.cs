/*
 * Reads an appSpecific element back into an AppTypeSpecific object. After the base parser has
 * checked the tag name, GetSubNodes advances the shared reader node by node. It hands each eMail
 * element to EMail.ParseXML on that same reader and attaches the result to the parent. It stops at
 * the closing appSpecific tag. The element has no attributes to read.
 */
using System;
using System.Xml;

namespace DM2WebLib.Result_XML_Classes
{
    internal class AppTypeSpecificXMLParser : dmResultBaseXMLParser
    {
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            // The tag name matches without regard to case, so both APPSPECIFIC and appSpecific are
            // accepted.
            return xmlr.Name.Equals("appSpecific", StringComparison.OrdinalIgnoreCase);

        }

        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            Result_XML_Classes.AppTypeSpecific ats = objInstance as AppTypeSpecific;
            if (ats == null)
                return false;
            
            // The reader is shared with the child parsers, so after EMail.ParseXML returns, this
            // loop continues from wherever the child left the reader.
            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    case "eMail":
                        {
                            var email = new EMail();
                            if (!email.ParseXML(ref xmlr))
                            {
                                throw new ApplicationException("Error paring the Query EMail Node");
                            }
                            else if (!ats.AddResultStructure(email))
                            {
                                throw new ApplicationException("Error adding the Query EMail Node in to the parent");
                            }
                            break;
                        }
                    // Only the end tag returns. A start tag named appSpecific nested inside the
                    // element is rejected with an exception.
                    case "appSpecific":
                        {
                            //our job is done, just return 
                            if (xmlr.NodeType == XmlNodeType.EndElement)
                            {
                                return true;

                            }
                            else
                            {
                                throw new ApplicationException(@"Wrong XML Format, No end tag <\appTypeSpecific> found");
                            }
                        }
                    // Whitespace, text and elements with other names are skipped.
                    default:
                        break;

                }

            }

            // This point is reached only when the input ends before a closing appSpecific tag, and
            // the method still reports success.
            return true;
        }

        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref object objInstance)
        {
            return true;
        }
    }
}
