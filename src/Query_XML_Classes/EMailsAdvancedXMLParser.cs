/*
 * Reads an eMail element back into an EMailsAdvanced. The base parser checks the name, then
 * GetAttributeValues copies attributes into the matching properties. For non-empty elements only,
 * GetSubNodes then collects the repeated address and recipient children until the closing eMail
 * tag. Missing, empty or unparsable values leave the object's current values in place rather than
 * failing the parse.
 */
using System;
using System.Linq;
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    class EMailsAdvancedXMLParser : dmQueryBaseXMLParser
    {
        #region Overridden Methods

        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            // The name check ignores case, but GetSubNodes ends only on an end tag spelled exactly
            // eMail.
            if (!xmlr.Name.Equals("eMail", StringComparison.OrdinalIgnoreCase))
                return false;
            return true;
        }

        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            EMailsAdvanced retObj = objInstance as EMailsAdvanced;
            if (retObj == null)
                return false;

            // Element names not listed below, including unknown children, are passed over.
            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    // A second eMail start tag before the end tag fails the parse.
                    case "eMail":
                        if (xmlr.NodeType == XmlNodeType.EndElement)
                            return true;
                        return false;

                    case "smptpAddresses":
                        // Takes the element's first attribute whatever its name. An element with
                        // no attributes or an empty value adds nothing. Entries are appended, so
                        // values already in the list are kept.
                        if (xmlr.MoveToFirstAttribute())
                        {
                            if (xmlr.Value.Length > 0)
                            {
                                retObj.SmtpAddresses.Add(xmlr.Value);
                            }
                        }
                        break;

                    // Handled the same way as the address elements, but the value goes to
                    // RecipientList.
                    case "recipient":
                        if (xmlr.MoveToFirstAttribute())
                        {
                            if (xmlr.Value.Length > 0)
                            {
                                retObj.RecipientList.Add(xmlr.Value);
                            }
                        }
                        break;

                }
            }
            // Input that ends before the closing tag is an error, not a partial success.
            throw new ApplicationException("Error Parsing Query XML; No end tag for eMail is present");
        }

        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref object objInstance)
        {
            EMailsAdvanced retObj = objInstance as EMailsAdvanced;
            if (retObj == null)
                return false;

            // Walks each attribute once. Names are matched case-sensitively, and unknown names are
            // ignored.
            while (xmlr.MoveToNextAttribute())
            {
                // Reset for each attribute so that a failed TryParse leaves the property
                // unchanged.
                int retAttrib = 0;
                switch (xmlr.Name)
                {
                    case "subject":
                        // An empty value keeps the constructor's empty string.
                        if (xmlr.Value.Length > 0)
                            retObj.Subject = xmlr.Value;
                        break;

                    case "subjectIntraOper":
                        // Any integer is cast to the enum without checking that it is a defined
                        // member. Non-numeric text leaves the operator as it was.
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.SubjectIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                    case "to":
                        if (xmlr.Value.Length > 0)
                            retObj.To = xmlr.Value;
                        break;

                    case "toIntraOper":
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.ToIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                    case "from":
                        if (xmlr.Value.Length > 0)
                            retObj.From = xmlr.Value;
                        break;

                    case "fromIntraOper":
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.FromIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                    case "cc":
                        if (xmlr.Value.Length > 0)
                            retObj.CC = xmlr.Value;
                        break;

                    case "ccIntraOper":
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.CCIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                    case "bcc":
                        if (xmlr.Value.Length > 0)
                            retObj.BCC = xmlr.Value;
                        break;

                    case "bccIntraOper":
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.BCCIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                    case "folderPath":
                        if (xmlr.Value.Length > 0)
                            retObj.FolderPath = xmlr.Value;
                        break;

                    case "folderPathIntraOper":
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.FolderPathIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                    case "receiveFromDate":
                        {
                            ulong retDateTime;
                            // Only non-negative whole numbers are accepted. A value such as "-5"
                            // or "" leaves the date at its current value, DateTime.MinValue by
                            // default, which means unset.
                            if (xmlr.Value.Length > 0 && UInt64.TryParse(xmlr.Value, out retDateTime))
                                retObj.ReceiveFromDate = Utilities.UnixTimeToDateTime(retDateTime);
                        }
                        break;

                    case "receiveToDate":
                        {
                            ulong retDateTime;
                            if (xmlr.Value.Length > 0 && UInt64.TryParse(xmlr.Value, out retDateTime))
                                retObj.ReceiveToDate = Utilities.UnixTimeToDateTime(retDateTime);
                        }
                        break;

                    case "recipientListIntraOper":
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.RecipientListIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                    case "smtpAddressesIntraOper":
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.SmtpAddressesIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                    case "attachmentName":
                        if (xmlr.Value.Length > 0)
                            retObj.AttachmentName = xmlr.Value;
                        break;

                    case "attachmentNameIntraOper":
                        if (Int32.TryParse(xmlr.Value, out retAttrib)) retObj.AttachmentNameIntraOperator = (IntraFieldRelationOperator)retAttrib;
                        break;

                }
            }
            return true; //if Attributes are not set; it does not mean XML has wrong values. Still return true.
        }

        #endregion
    }
}
