using System;
using System.Xml;

namespace DM2WebLib.Result_XML_Classes
{
    internal class EMailXMLParser : dmResultBaseXMLParser
    {
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            return xmlr.Name.Equals("eMail", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Reads lower-case names except attachmentName; a missing attribute leaves its property
        /// null.
        /// </summary>
        protected override bool GetAttributeValues(ref XmlTextReader xmlr,
                                                   ref object objInstance)
        {
            var thisEmail = objInstance as EMail;

            if (thisEmail == null)
                return false;

            //get the values and set in
            thisEmail.MailBox = xmlr.GetAttribute("mailbox");
            thisEmail.Subject = xmlr.GetAttribute("subject");
            // int.Parse throws when recievetime is absent or not a number, so that attribute is
            // effectively required.
            thisEmail.RecieveTime = Utilities.UnixTimeToDateTime(int.Parse(xmlr.GetAttribute("recievetime")));
            thisEmail.Links = xmlr.GetAttribute("links");
            thisEmail.LinkOwners = xmlr.GetAttribute("linkowners");
            thisEmail.AttachedTo = xmlr.GetAttribute("attachedto");

            thisEmail.Attachments = xmlr.GetAttribute("attachments");
            thisEmail.To = xmlr.GetAttribute("to");
            thisEmail.From = xmlr.GetAttribute("from");
            thisEmail.CC = xmlr.GetAttribute("cc");
            thisEmail.BCC = xmlr.GetAttribute("bcc");


            thisEmail.SMTPTo = xmlr.GetAttribute("smtpto");
            thisEmail.SMTPFrom = xmlr.GetAttribute("smtpfrom");
            thisEmail.SMTPCC = xmlr.GetAttribute("smtpcc");
            thisEmail.SMTPBCC = xmlr.GetAttribute("smtpbcc");

            thisEmail.AttachmentName = xmlr.GetAttribute("attachmentName");

            var flags = xmlr.GetAttribute("messageflags");//in case the information is not present
            //due to backward compatibility with the older versions
            if (flags != null && flags != "")
            {
                thisEmail.MessageFlags = int.Parse(xmlr.GetAttribute("messageflags"));
            }

            return true;
        }

        protected override bool GetSubNodes(ref XmlTextReader xmlr, 
                                            ref object objInstance)
        {
            return true;
        }
    }
}
