/*
 * Writes an EMailsAdvanced query as an eMail element, following the base builder's fixed sequence:
 * type check, start tag, attributes, child elements, end tag. Scalar fields become attributes,
 * with each operator written as its integer value and dates converted through
 * Utilities.DateTimeToUnixTime. The SMTP address and recipient lists become repeated child
 * elements. The attribute and element names must match the ones EMailsAdvancedXMLParser looks for.
 */
using System;
using System.Linq;
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    class EMailsAdvancedXMLBuilder : dmQueryBaseXMLBuilder
    {
        #region Overidden Protected Methods

        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {
            // Compares full type names, so only an exact EMailsAdvanced passes, not a subclass.
            if (queryStructure.GetType().ToString() == typeof(EMailsAdvanced).ToString())
                return true;
            return false;
        }

        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("eMail");
            return true;
        }

        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        //cast dmQueryBase pointer to query struct pointer to be able to get field values
        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            EMailsAdvanced eMailsObj = queryStructure as EMailsAdvanced;
            if (eMailsObj == null)
                return false;

            // A non-null field writes its value and its operator, even when the value is empty.
            // For example, Subject "report" with an operator whose value is 2 gives
            // subject="report" subjectIntraOper="2". A null field writes an empty value and no
            // operator, which the parser then leaves at its defaults.
            if (eMailsObj.Subject != null)
            {
                xmlw.WriteAttributeString("subject", eMailsObj.Subject);
                xmlw.WriteAttributeString("subjectIntraOper", ((int)(eMailsObj.SubjectIntraOperator)).ToString());
            }
            else
                xmlw.WriteAttributeString("subject", "");

            if (eMailsObj.To != null)
            {
                xmlw.WriteAttributeString("to", eMailsObj.To);
                xmlw.WriteAttributeString("toIntraOper", ((int)(eMailsObj.ToIntraOperator)).ToString());
            }
            else
                xmlw.WriteAttributeString("to", "");

            if (eMailsObj.CC != null)
            {
                xmlw.WriteAttributeString("cc", eMailsObj.CC);
                xmlw.WriteAttributeString("ccIntraOper", ((int)(eMailsObj.CCIntraOperator)).ToString());
            }
            else
                xmlw.WriteAttributeString("cc", "");

            if (eMailsObj.BCC != null)
            {
                xmlw.WriteAttributeString("bcc", eMailsObj.BCC);
                xmlw.WriteAttributeString("bccIntraOper", ((int)(eMailsObj.BCCIntraOperator)).ToString());
            }
            else
                xmlw.WriteAttributeString("bcc", "");

            if (eMailsObj.From != null)
            {
                xmlw.WriteAttributeString("from", eMailsObj.From);
                xmlw.WriteAttributeString("fromIntraOper", ((int)(eMailsObj.FromIntraOperator)).ToString());
            }
            else
                xmlw.WriteAttributeString("from", "");

            if (eMailsObj.FolderPath != null)
            {
                xmlw.WriteAttributeString("folderPath", eMailsObj.FolderPath);
                xmlw.WriteAttributeString("folderPathIntraOper", ((int)(eMailsObj.FolderPathIntraOperator)).ToString());
            }
            else
                xmlw.WriteAttributeString("folderPath", "");

            // An unset date (DateTime.MinValue) is written as an empty attribute, which the parser
            // skips.
            if (eMailsObj.ReceiveFromDate != DateTime.MinValue)
                xmlw.WriteAttributeString("receiveFromDate", (Utilities.DateTimeToUnixTime(eMailsObj.ReceiveFromDate)).ToString());
            else
                xmlw.WriteAttributeString("receiveFromDate", "");

            if (eMailsObj.ReceiveToDate != DateTime.MinValue)
                xmlw.WriteAttributeString("receiveToDate", (Utilities.DateTimeToUnixTime(eMailsObj.ReceiveToDate)).ToString());
            else
                xmlw.WriteAttributeString("receiveToDate", "");

            // List operators are written only when their list has entries. The entries themselves
            // follow as child elements in PopulateSubNodes.
            if (eMailsObj.RecipientList != null && eMailsObj.RecipientList.Count > 0)
                xmlw.WriteAttributeString("recipientListIntraOper", ((int)  eMailsObj.RecipientListIntraOperator).ToString());

            if (eMailsObj.SmtpAddresses != null && eMailsObj.SmtpAddresses.Count > 0)
                xmlw.WriteAttributeString("smtpAddressesIntraOper", ((int)eMailsObj.SmtpAddressesIntraOperator).ToString());


            // Unlike the other text fields, the attachment attributes appear only for a non-empty
            // name.
            if (eMailsObj.AttachmentName != null && eMailsObj.AttachmentName.Length > 0)
            {
                xmlw.WriteAttributeString("attachmentName", eMailsObj.AttachmentName);
                xmlw.WriteAttributeString("attachmentNameIntraOper", ((int)(eMailsObj.AttachmentNameIntraOperator)).ToString());
            }

            return true;
        }

        //call child nodes' function to add any remaining formatting
        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            EMailsAdvanced eMailsObj = queryStructure as EMailsAdvanced;
            if (eMailsObj == null)
                return false;

            // Each address becomes its own empty element with the value in val. The parser reads
            // an element's first attribute whatever its name, so val must stay the first attribute
            // and the element name must stay identical to the parser's case label.
            if (eMailsObj.SmtpAddresses != null && eMailsObj.SmtpAddresses.Count > 0)
            {
                foreach (string email in eMailsObj.SmtpAddresses)
                {
                    xmlw.WriteStartElement("smptpAddresses");
                    xmlw.WriteAttributeString("val", email);
                    xmlw.WriteEndElement();
                }
            }

            // Recipients are written after the addresses, and each list keeps its own order.
            if (eMailsObj.RecipientList != null && eMailsObj.RecipientList.Count > 0)
            {
                foreach (string recip in eMailsObj.RecipientList)
                {
                    xmlw.WriteStartElement("recipient");
                    xmlw.WriteAttributeString("val", recip);
                    xmlw.WriteEndElement();
                }
            }
            return true;
        }
        #endregion

        public EMailsAdvancedXMLBuilder()
        { }
    }
}
