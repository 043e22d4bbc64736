using System;
using System.Xml;

// ReSharper disable CheckNamespace
namespace DM2WebLib.Result_XML_Classes
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// this class ensures that common implementation for all common parts of the xml builder are put
    /// up only on the individual overrides
    /// </summary>
    internal class EMailXMLBuilder : dmResultBaseXMLBuilder
    {
        //	methods
        //
        protected override bool CheckCorrectNodeType(IdmResultSetBase resultStructure)
        {
            return resultStructure.GetType().ToString() == typeof(EMail).ToString();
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

        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, 
                                                 IdmResultSetBase resultStructure)
        {
            var thisnode = resultStructure as EMail;

            if (thisnode == null)
                return false;

            // Attribute names are written in mixed case (mailBox, recieveTime, linkOwners,
            // attachedTo, attachmentName, messageFlags), the same names EMailXMLParser reads.
            xmlw.WriteAttributeString("mailBox", thisnode.MailBox); //mailbox
            xmlw.WriteAttributeString("subject", thisnode.Subject); //subject
            // An unset time is written as 0 instead of converting MinValue.
            if (thisnode.RecieveTime != DateTime.MinValue)
                xmlw.WriteAttributeString("recieveTime", Utilities.DateTimeToUnixTime(thisnode.RecieveTime).ToString()); //recieveTime
            else 
                xmlw.WriteAttributeString("recieveTime", 0.ToString()); //recieveTime

            xmlw.WriteAttributeString("links", thisnode.Links); //Links
            xmlw.WriteAttributeString("linkOwners", thisnode.LinkOwners); //LinkOwners
            xmlw.WriteAttributeString("attachedTo", thisnode.AttachedTo); //AttachedTo
            xmlw.WriteAttributeString("attachments", thisnode.Attachments); //Attachments
            xmlw.WriteAttributeString("attachmentName", thisnode.AttachmentName); //AttachmentName
            xmlw.WriteAttributeString("to", thisnode.To); //To
            xmlw.WriteAttributeString("from", thisnode.From); //From
            xmlw.WriteAttributeString("cc", thisnode.CC); //CC
            xmlw.WriteAttributeString("bcc", thisnode.BCC); //BCC

            // An SMTP address that is not set falls back to the display address, so smtpto always
            // repeats "to" when SMTPTo is null.
            xmlw.WriteAttributeString("smtpto", thisnode.SMTPTo == null ? thisnode.To : thisnode.SMTPTo); //SMTPTo
            xmlw.WriteAttributeString("smtpfrom", thisnode.SMTPFrom == null ? thisnode.From : thisnode.SMTPFrom); //SMTPFrom
            xmlw.WriteAttributeString("smtpcc", thisnode.SMTPCC == null ? thisnode.CC : thisnode.SMTPCC); //SMTPCC
            xmlw.WriteAttributeString("smtpbcc", thisnode.SMTPBCC == null ? thisnode.BCC : thisnode.SMTPBCC); //SMTPBCC 

            xmlw.WriteAttributeString("messageFlags", thisnode.MessageFlags.ToString()); //messageFlags

            return true;
        }

        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw,
                                                 IdmResultSetBase resultStructure)
        {
            return true;
        }
    }
} // DM2WebLib
