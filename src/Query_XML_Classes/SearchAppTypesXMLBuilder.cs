/*
 * Writes a SearchAppTypes as one "searchAppTypes" element whose attributes are "1" or "0" flags,
 * with no child elements; PopulateThisNode returns false for any other type.
 */
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    class SearchAppTypesXMLBuilder : dmQueryBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {
            // Full type-name comparison, so a derived type does not match.
            if (queryStructure.GetType().ToString() == typeof(SearchAppTypes).ToString())
                return true;

            return false;
        }
        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("searchAppTypes");
            return true;
        }
        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }
        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            SearchAppTypes sat = queryStructure as SearchAppTypes;
            if (sat == null)
                return false;

            // All overrides the individual flags: the four main attributes are written as "1", and
            // the seven variant attributes are left out entirely.
            if (sat.All)
            {
                xmlw.WriteAttributeString("eMail", "1");
                xmlw.WriteAttributeString("file", "1");
                xmlw.WriteAttributeString("lotus", "1");
                xmlw.WriteAttributeString("sharepoint", "1");
            }
            else
            {
                // Each flag maps to "1" or "0". For example, EMail and SPArchived set gives
                // eMail="1" and sharepointArchived="1", with the other nine attributes "0".
                xmlw.WriteAttributeString("eMail", sat.EMail ? "1" : "0");
                xmlw.WriteAttributeString("file", sat.FileSystem ? "1" : "0");
                xmlw.WriteAttributeString("lotus", sat.LotusNotes ? "1" : "0");
                xmlw.WriteAttributeString("sharepoint", sat.SharePoint ? "1" : "0");
                xmlw.WriteAttributeString("sharepointArchived", sat.SPArchived ? "1" : "0");
                xmlw.WriteAttributeString("sharepointBackedup", sat.SPBackedUp ? "1" : "0");
                xmlw.WriteAttributeString("filesArchived", sat.FileArchived ? "1" : "0");
                xmlw.WriteAttributeString("filesBackedup", sat.FilesBackedUp ? "1" : "0");
                xmlw.WriteAttributeString("eMailArchived", sat.ExEMailArchived ? "1" : "0");
                xmlw.WriteAttributeString("eMailBackedup", sat.ExEMailBackedup ? "1" : "0");
                xmlw.WriteAttributeString("eMailJournaled", sat.ExEMailJournaled ? "1" : "0");
            }
            return true;
        }
        /// <summary>
        /// Has no child elements to write and reports success.
        /// </summary>
        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            return true;
        }
    }
}
