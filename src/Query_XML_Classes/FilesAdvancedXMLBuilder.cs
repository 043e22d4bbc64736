/*
 * Writes a FilesAdvanced as one "files" element: scalar criteria become attributes and each
 * accessor-list entry becomes a child element carrying a "val" attribute. Both populate methods
 * return false for anything that is not a FilesAdvanced. A null folder path, a null file list and
 * unset dates are written as empty attributes rather than left out, and FilesAdvancedXMLParser
 * reads those back as unset. The attribute and element names must match the ones the parser
 * switches on.
 */
using System;
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    class FilesAdvancedXMLBuilder : dmQueryBaseXMLBuilder
    {
        #region Override Protected Methods

        /// <summary>
        /// Full type-name comparison, so a derived type does not match.
        /// </summary>
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {
            if (queryStructure.GetType().ToString() == typeof(FilesAdvanced).ToString())
                return true;

            return false;
        }
        /// <summary>
        /// Only opens the element. Attributes from PopulateThisNode land on it only while this
        /// start tag is still open, before any child element is written.
        /// </summary>
        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("files");
            return true;
        }
        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }
        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            FilesAdvanced fa = queryStructure as FilesAdvanced;
            if (fa == null)
                return false;

            // The operator is written only with a non-null path, even an empty one; a null path
            // yields folderPath="" and no operator attribute.
            if (fa.FolderPath != null)
            {
                xmlw.WriteAttributeString("folderPath", fa.FolderPath);
                xmlw.WriteAttributeString("folderPathIntraOper", ((Int32)fa.FolderPathIntraOperator).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("folderPath", "");
            }

            // The file-name operator is always written as containsAny (OR), whatever FileNameIntraOperator
            // holds. When the list exists but is empty, FileName yields "".
            if (fa.FileNames != null)
            {
                xmlw.WriteAttributeString("fileName", fa.FileName);
                xmlw.WriteAttributeString("fileNameIntraOper", ((Int32)IntraFieldRelationOperator.containsAny).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("fileName", "");
            }

            // A set date goes out as the number from Utilities.DateTimeToUnixTime. MinValue
            // becomes "", which the parser skips, so the field is still MinValue after reading
            // back. The five dates below follow the same pattern.
            if (fa.ModifiedFromDate != DateTime.MinValue)
            {
                xmlw.WriteAttributeString("modifiedFromDate", Utilities.DateTimeToUnixTime(fa.ModifiedFromDate).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("modifiedFromDate", "");
            }

            if (fa.ModifiedToDate != DateTime.MinValue)
            {
                xmlw.WriteAttributeString("modifiedToDate", Utilities.DateTimeToUnixTime(fa.ModifiedToDate).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("modifiedToDate", "");
            }

            if (fa.CreatedFromDate != DateTime.MinValue)
            {
                xmlw.WriteAttributeString("createdFromDate", Utilities.DateTimeToUnixTime(fa.CreatedFromDate).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("createdFromDate", "");
            }

            if (fa.CreatedToDate != DateTime.MinValue)
            {
                xmlw.WriteAttributeString("createdToDate", Utilities.DateTimeToUnixTime(fa.CreatedToDate).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("createdToDate", "");
            }

            if (fa.AccessedFromDate != DateTime.MinValue)
            {
                xmlw.WriteAttributeString("accessedFromDate", Utilities.DateTimeToUnixTime(fa.AccessedFromDate).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("accessedFromDate", "");
            }

            if (fa.AccessedToDate != DateTime.MinValue)
            {
                xmlw.WriteAttributeString("accessedToDate", Utilities.DateTimeToUnixTime(fa.AccessedToDate).ToString());
            }
            else
            {
                xmlw.WriteAttributeString("accessedToDate", "");
            }

            //Complex Data Types

            if (null != fa.FQFileAccessList)
            {
                if (fa.FQFileAccessList.Count > 0)
                    xmlw.WriteAttributeString("fileAccessIntraOperator", ((Int32)fa.FQFileAccessListIntraOperator).ToString());
            }

            if (null != fa.FQFileAccessGroupList)
            {
                if (fa.FQFileAccessGroupList.Count > 0)
                {
                    xmlw.WriteAttributeString("fileAccessGroupIntraOperator", ((Int32)fa.FQFileAccessGroupListIntraOperator).ToString());
                    if (fa.FQFileAccessGroupBreakdown)
                        xmlw.WriteAttributeString("fileAccessGroupBreakdown", "1");
                    else
                        xmlw.WriteAttributeString("fileAccessGroupBreakdown", "0");
                }
            }

            return true;
        }
        /// <summary>
        /// Emits one element per entry in list order, access entries before group entries. Empty
        /// strings are written too, but the parser drops entries whose value is empty.
        /// </summary>
        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            FilesAdvanced fa = queryStructure as FilesAdvanced;
            if( fa == null )
                return false;
            
            if (null != fa.FQFileAccessList)
            {
                if (fa.FQFileAccessList.Count > 0)
                {
                    foreach (string s in fa.FQFileAccessList)
                    {
                        xmlw.WriteStartElement("fileAccessList");
                        xmlw.WriteAttributeString("val", s);
                        xmlw.WriteEndElement();
                    }
                }
            }

            if (null != fa.FQFileAccessGroupList)
            {
                if (fa.FQFileAccessGroupList.Count > 0)
                {
                    foreach (string s in fa.FQFileAccessGroupList)
                    {
                        xmlw.WriteStartElement("fileAccessGroupList");
                        xmlw.WriteAttributeString("val", s);
                        xmlw.WriteEndElement();
                    }
                }
            }

            return true;
        }
        #endregion
    }
}
