/*
 * Reads a tag element into a Tag. GetAttributeValues copies non-empty id and userId values;
 * GetSubNodes skips content up to the tag end element, throwing on a nested tag start element or
 * end of input.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


namespace DM2WebLib.Result_XML_Classes
{
    class  TagXMLParser : dmResultBaseXMLParser 
    {
        protected override bool CheckCorrectNodeType(XmlTextReader  xmlr)
        {
            if (xmlr.Name.Equals("tag" , StringComparison.OrdinalIgnoreCase)== false)
            {
                return false;
            }

            return true;
        }
        

        /// <summary>
        /// Nothing inside the element is kept; the loop only moves the reader past the closing tag.
        /// </summary>
        protected override bool GetSubNodes(ref XmlTextReader  xmlr, ref object  objInstance)
        {
            if ((objInstance is Tag) == false)
            {
                return false;
            }

            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    // A start element named tag inside a tag throws as malformed input.
                    case "tag":
                        {
                            if (xmlr.NodeType == XmlNodeType.EndElement)
                            {
                                return true;
                            }
                            else
                            {
                                throw new System.ApplicationException("Wrong XML Format, No end tag <\\tag> found");
                            }
                        }
                    default:
                        {
                            continue;
                        }
                }
            }

            throw new System.ApplicationException("Error Parsing Query XML; No end tag for tag is present");
            
        }


        protected override bool GetAttributeValues(ref XmlTextReader  xmlr , ref object  objInstance)
        {
            Tag parentObject;

            parentObject = objInstance as Tag;

            if (parentObject == null)
            {
                return false;
            }

            while (xmlr.MoveToNextAttribute())
            {
                // Names other than userId and id match no case and fall out of the switch, so the
                // loop simply moves to the next attribute.
                switch (xmlr.Name)
                {
                    case "userId":
                         {
                             // Empty values leave the property unchanged, which is null for a new
                             // Tag.
                             if (xmlr.Value.Length > 0)
                             {
                                 parentObject.UserID = xmlr.Value;
                             }
                             
                             continue;
                         }
                    case "id":
                         {
                             if (xmlr.Value.Length > 0)
                             {
                                 parentObject.TagID = xmlr.Value;
                             }
                             
                             continue;
                         }
                }
            }
            
            return true;
        }

    }
}
