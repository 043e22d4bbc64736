/*
 * Fills an EMail from the attributes of an eMail element. The base ParseXML calls
 * GetAttributeValues while the reader is on the element. Each value is found by
 * GetAttributeIgnoreCase, which scans the attributes and then moves the reader back to the
 * element. Because of that, the surrounding parse, including the empty-element check made
 * beforehand, continues from an unchanged position.
 */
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
        /// Reads attribute names without regard to case; a missing attribute leaves its property
        /// null.
        /// </summary>
        protected override bool GetAttributeValues(ref XmlTextReader xmlr,
                                                   ref object objInstance)
        {
            var thisEmail = objInstance as EMail;

            if (thisEmail == null)
                return false;

            //get the values and set in
            thisEmail.MailBox = GetAttributeIgnoreCase(xmlr, "mailbox");
            thisEmail.Subject = GetAttributeIgnoreCase(xmlr, "subject");
            // recievetime is effectively required. int.Parse throws when the attribute is missing
            // or is not an integer, and the exception propagates out of ParseXML.
            thisEmail.RecieveTime = Utilities.UnixTimeToDateTime(int.Parse(GetAttributeIgnoreCase(xmlr, "recievetime")));
            thisEmail.Links = GetAttributeIgnoreCase(xmlr, "links");
            thisEmail.LinkOwners = GetAttributeIgnoreCase(xmlr, "linkowners");
            thisEmail.AttachedTo = GetAttributeIgnoreCase(xmlr, "attachedto");

            thisEmail.Attachments = GetAttributeIgnoreCase(xmlr, "attachments");
            thisEmail.To = GetAttributeIgnoreCase(xmlr, "to");
            thisEmail.From = GetAttributeIgnoreCase(xmlr, "from");
            thisEmail.CC = GetAttributeIgnoreCase(xmlr, "cc");
            thisEmail.BCC = GetAttributeIgnoreCase(xmlr, "bcc");


            thisEmail.SMTPTo = GetAttributeIgnoreCase(xmlr, "smtpto");
            thisEmail.SMTPFrom = GetAttributeIgnoreCase(xmlr, "smtpfrom");
            thisEmail.SMTPCC = GetAttributeIgnoreCase(xmlr, "smtpcc");
            thisEmail.SMTPBCC = GetAttributeIgnoreCase(xmlr, "smtpbcc");

            // Matching ignores case, so both the builder's attachmentName and the schema's
            // attachmentname are found.
            thisEmail.AttachmentName = GetAttributeIgnoreCase(xmlr, "attachmentName");

            // Because messageflags may be absent, the value is parsed only when it is present and
            // non-empty. Otherwise MessageFlags keeps its constructor value of 0.
            var flags = GetAttributeIgnoreCase(xmlr, "messageflags");//in case the information is not present
            //due to backward compatibility with the older versions
            if (flags != null && flags != "")
            {
                thisEmail.MessageFlags = int.Parse(flags);
            }

            return true;
        }

        private static string GetAttributeIgnoreCase(XmlTextReader xmlr, string name)
        {
            // Attributes are checked in document order, and the first name that matches without
            // regard to case wins.
            for (int i = 0; i < xmlr.AttributeCount; i++)
            {
                xmlr.MoveToAttribute(i);
                if (xmlr.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    var value = xmlr.Value;
                    // The reader goes back to the element before returning, whether or not a match
                    // was found. Later lookups and the caller rely on starting from the element
                    // again.
                    xmlr.MoveToElement();
                    return value;
                }
            }
            xmlr.MoveToElement();
            return null;
        }

        protected override bool GetSubNodes(ref XmlTextReader xmlr, 
                                            ref object objInstance)
        {
            // An eMail element has no child elements, so nothing here reads past the start tag.
            return true;
        }
    }
}
