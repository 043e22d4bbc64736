/*
 * Drives the XML parsing of a result node. ParseXML(string) skips to the first element and hands
 * the reader to ParseXML(reader, object). That method runs the derived overrides in order: tag
 * check, attribute read, and then, only for a non-empty element, a read of the child nodes. Child
 * parsers are called with the same reader, so the recursion walks one shared reader forward.
 */
using System;
using System.Xml;
using System.IO;

namespace DM2WebLib.Result_XML_Classes
{
    public class dmResultBaseXMLParser : IXMLParser
    {
        protected dmResultBaseXMLParser()
        {
        }

        //entry function for the XMLParser
        public bool ParseXML(string xmlString, ref object thisObjectInstance)
        {
            // A null or empty string is rejected up front with an ArgumentException.
            if (xmlString == null || xmlString == string.Empty)
                throw new ArgumentException("Invalid Argument passed to ParseXML");

            // With XmlResolver set to null, external resources such as DTDs referenced from the
            // input are not fetched.
            var xmlr = new XmlTextReader(new StringReader(xmlString)) {XmlResolver = null};

            bool foundAnyElement = false;
            // Declarations, comments and whitespace before the root are skipped, and only the
            // first element is parsed.
            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    foundAnyElement = true;
                    return ParseXML(ref xmlr, ref thisObjectInstance);
                }
            }

            // The loop returns on the first element, so reaching this line means the input had no
            // element and the result is false.
            return foundAnyElement;
        }

        //parse the XML string and recursively parse from there for the ....
        internal virtual bool ParseXML(ref XmlTextReader xmlr, 
                                        ref object objInstance)
        {
            if (!CheckCorrectNodeType(xmlr))
            {
                return false;
            }

            // The flag is read before the attributes are parsed, because attribute access moves
            // the reader off the element.
            var isEmptyNode = xmlr.IsEmptyElement;

            if (!GetAttributeValues(ref xmlr, ref objInstance))
            {
                return false;
            }

            // An empty element has no end tag. Reading sub nodes for one would consume siblings or
            // the parent's end tag, so only non-empty elements have their children read.
            if (!isEmptyNode && !GetSubNodes(ref xmlr, ref objInstance))
            {
                return false;
            }

            return true;
        }
        //	methods

        protected virtual bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            // These base methods throw, so every concrete parser must override all three of them.
            throw new ApplicationException("Base Class implementation used");
        }

        //called whenever we find a new atribute
        protected virtual bool GetAttributeValues(ref XmlTextReader xmlr, 
                                                  ref object thisNode)
        {
            throw new ApplicationException("Base Class implementation used");
        }

        //called for each subnode
        protected virtual bool GetSubNodes(ref XmlTextReader xmlr, 
                                           ref object objInstance)
        {
            throw new ApplicationException("Base Class implementation used");
        }
    }
}
