/*
 * Reads a "files" element back into a FilesAdvanced. GetAttributeValues handles the start tag's
 * attributes, and GetSubNodes handles the child elements up to the matching end tag. Values go
 * through the public setters, so file names are split and filtered by the FileName setter, and
 * empty date attributes leave the MinValue default in place. Text that does not parse leaves the
 * field unchanged instead of failing, and unknown attribute or element names are skipped.
 */
using System;
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    class FilesAdvancedXMLParser : dmQueryBaseXMLParser
    {
        /// <summary>
        /// Matches the current node's name ignoring case.
        /// </summary>
        protected override Boolean CheckCorrectNodeType(XmlTextReader xmlr)
        {
            if ( !xmlr.Name.Equals("files", StringComparison.OrdinalIgnoreCase))
                return false;

            return true;
        }

        /// <summary>
        /// Reads forward until an end tag named exactly "files" and returns true there; running out
        /// of input throws ApplicationException rather than returning false. Other nodes, including
        /// a nested "files" start tag, are passed over.
        /// </summary>
        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            FilesAdvanced files = objInstance as FilesAdvanced;
            if (files == null)
                return false;

            while (xmlr.Read() == true)
            {
                switch (xmlr.Name)
                {
                    case "files":
                        if (xmlr.NodeType == XmlNodeType.EndElement)
                            return true;

                        break;

                    // Takes the first attribute as the value whatever its name. An element with no
                    // attributes or an empty first value adds nothing. Entries are appended, so
                    // repeated elements accumulate in document order.
                    case "fileAccessList":
                        if (xmlr.MoveToFirstAttribute())
                        {
                            if (xmlr.Value.Length > 0)
                                files.FQFileAccessList.Add(xmlr.Value);
                        }

                        break;

                    case "fileAccessGroupList":
                        if (xmlr.MoveToFirstAttribute())
                        {
                            if (xmlr.Value.Length > 0)
                                files.FQFileAccessGroupList.Add(xmlr.Value);
                        }

                        break;
                    default:

                        break;
                }
            }
            throw new ApplicationException("Error Parsing Query XML; No end tag for Files is present");
        }
        /// <summary>
        /// Attributes may come in any order; each known name sets one property, and unknown names
        /// fall through the switch.
        /// </summary>
        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref object objInstance)
        {
            FilesAdvanced files = objInstance as FilesAdvanced;
            Int32 tempInt;

            if (files == null)
                return false;

            while (xmlr.MoveToNextAttribute())
            {
                switch (xmlr.Name)
                {
                    // An empty folderPath, as written for a null path, leaves FolderPath as it
                    // was.
                    case "folderPath":
                        if (xmlr.Value.Length > 0)
                            files.FolderPath = xmlr.Value;

                        break;

                    case "folderPathIntraOper":
                        // Non-numeric text keeps the current operator; any integer is cast,
                        // whether or not the enum names that value.
                        if (!Int32.TryParse(xmlr.Value, out tempInt))
                            break;

                        files.FolderPathIntraOperator = (IntraFieldRelationOperator)tempInt;
                        break;

                    case "modifiedFromDate":
                        {
                            // Empty text and anything ulong.TryParse rejects, such as "-5" or
                            // "abc", keep the current date, e.g. MinValue.
                            if (xmlr.Value.Length > 0)
                            {
                                ulong tempUlong;
                                if( ulong.TryParse( xmlr.Value, out tempUlong) )
                                    files.ModifiedFromDate = Utilities.UnixTimeToDateTime(tempUlong);
                            }
                        }
                        break;
                    case "modifiedToDate":
                        {
                            if (xmlr.Value.Length > 0)
                            {
                                ulong tempUlong;
                                if( ulong.TryParse( xmlr.Value, out tempUlong) )
                                    files.ModifiedToDate = Utilities.UnixTimeToDateTime(tempUlong);
                            }
                        }
                        break;

                    case "createdFromDate":
                        {
                            if (xmlr.Value.Length > 0)
                            {
                                ulong tempUlong;
                                if( ulong.TryParse( xmlr.Value, out tempUlong) )
                                    files.CreatedFromDate = Utilities.UnixTimeToDateTime(tempUlong);
                            }
                        }
                        break;
                    case "createdToDate":
                        {
                            if (xmlr.Value.Length > 0)
                            {
                                ulong tempUlong;
                                if( ulong.TryParse( xmlr.Value, out tempUlong) )
                                    files.CreatedToDate = Utilities.UnixTimeToDateTime(tempUlong);
                            }
                        }
                        break;

                    case "accessedFromDate":
                        {
                            if (xmlr.Value.Length > 0)
                            {
                                ulong tempUlong;
                                if (ulong.TryParse(xmlr.Value, out tempUlong))
                                    files.AccessedFromDate = Utilities.UnixTimeToDateTime(tempUlong);
                            }
                        }
                        break;

                    case "accessedToDate":
                        {
                            if (xmlr.Value.Length > 0)
                            {
                                ulong tempUlong;
                                if( ulong.TryParse( xmlr.Value, out tempUlong) )
                                    files.AccessedToDate = Utilities.UnixTimeToDateTime(tempUlong);
                            }
                        }
                        break;
                    // Goes through the FileName setter, so "a;b" adds two filtered names to the
                    // existing FileNames.
                    case "fileName":
                        if (xmlr.Value.Length > 0)
                            files.FileName = xmlr.Value;

                        break;

                    case "fileNameIntraOper":
                        if (!Int32.TryParse(xmlr.Value, out tempInt))
                            break;

                        files.FileNameIntraOperator = (IntraFieldRelationOperator)tempInt;
                        break;
                    case "fileAccessIntraOperator":
                        if (!Int32.TryParse(xmlr.Value, out tempInt))
                            break;

                        files.FQFileAccessListIntraOperator = (IntraFieldRelationOperator)tempInt;
                        break;

                    case "fileAccessGroupIntraOperator":
                        if (!Int32.TryParse(xmlr.Value, out tempInt))
                            break;

                        files.FQFileAccessGroupListIntraOperator = (IntraFieldRelationOperator)tempInt;
                        break;
                    // Only "1" and "0" are acted on; any other text keeps the current flag.
                    case "fileAccessGroupBreakdown":
                        if (xmlr.Value.Equals("1", StringComparison.OrdinalIgnoreCase))
                            files.FQFileAccessGroupBreakdown = true;
                        else if (xmlr.Value.Equals("0", StringComparison.OrdinalIgnoreCase))
                            files.FQFileAccessGroupBreakdown = false;

                        break;
                }
            }
            return true;
        }
    }
}
