/*
 * Reads a searchAppTypes XML element into a SearchAppTypes object, through overrides of the base
 * query parser. Every setting arrives as an attribute whose value must be the string 1 or 0, and
 * each attribute maps to one boolean property. The parser reads no children of the element. Its
 * three overrides check the element name, map the attributes onto the object, and skip to the
 * closing tag.
 */
using System;
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    internal class SearchAppTypesXMLParser : dmQueryBaseXMLParser
    {
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            // The element name is matched case-insensitively, so SearchAppTypes or SEARCHAPPTYPES
            // is accepted as well.
            if (String.Compare(xmlr.Name, "searchAppTypes", StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The element carries all its data in attributes; this only reads to its closing tag.
        /// </summary>
        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref Object objInstance)
        {
            // Any child elements are passed over. Reaching the end of input without the closing
            // tag still returns true.
            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.EndElement && String.Compare(xmlr.Name, "searchAppTypes", StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            return true;
        }

        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref Object objInstance)
        {
            // Only a SearchAppTypes instance can be filled; any other type, or null, fails at
            // once.
            SearchAppTypes obj = objInstance as SearchAppTypes;
            if (obj == null)
            {
                return false;
            }

            // The switch matches attribute names case-sensitively, unlike the element name, and
            // ignores unknown attributes. The first value that is neither 1 nor 0 makes the method
            // return false, and flags set by earlier attributes stay set. For example, file="1"
            // then lotus="yes" sets FileSystem and then fails.
            while (xmlr.MoveToNextAttribute())
            {
                switch (xmlr.Name)
                {
                    case "eMail":
                        // Ordinal comparison against a single digit, so only exactly "1" or "0"
                        // passes; "true", " 1" or an empty value fails.
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.EMail = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.EMail = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // The file attribute sets FileSystem.
                    case "file":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.FileSystem = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.FileSystem = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // The lotus attribute sets LotusNotes.
                    case "lotus":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.LotusNotes = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.LotusNotes = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "sharepoint":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.SharePoint = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.SharePoint = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // sharepointArchived and sharepointBackedup set the SP-prefixed properties.
                    case "sharepointArchived":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.SPArchived = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.SPArchived = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "sharepointBackedup":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.SPBackedUp = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.SPBackedUp = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // filesArchived sets FileArchived, and filesBackedup below sets FilesBackedUp.
                    case "filesArchived":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.FileArchived = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.FileArchived = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "filesBackedup":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.FilesBackedUp = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.FilesBackedUp = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    // eMailBackedup, eMailArchived and eMailJournaled set the Ex-prefixed
                    // properties.
                    case "eMailBackedup":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.ExEMailBackedup = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.ExEMailBackedup = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "eMailArchived":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.ExEMailArchived = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.ExEMailArchived = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "eMailJournaled":
                        if (string.Equals(xmlr.Value, "1", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.ExEMailJournaled = true;
                        }
                        else if (string.Equals(xmlr.Value, "0", StringComparison.OrdinalIgnoreCase))
                        {
                            obj.ExEMailJournaled = false;
                        }
                        else
                        {
                            return false;
                        }
                        break;
                }

            }

            // Also reached when the element has no attributes, which leaves every flag at its
            // previous value.
            return true;
        }
    }
}
