/*
 * Holds the attributes of one e-mail message as a leaf node in the result tree. It is the only
 * child that AppTypeSpecific accepts. EMailXMLBuilder writes these properties as attributes of an
 * eMail element, and EMailXMLParser fills them back from one. It accepts no children of its own.
 */
using System;

// ReSharper disable CheckNamespace
namespace DM2WebLib.Result_XML_Classes
// ReSharper restore CheckNamespace
{
    ///<xsd:element name="eMail">
    ///    <xsd:complexType>
    ///        <xsd:attribute name="mailbox" use="required" />
    ///        <xsd:attribute name="subject" use="required" />
    ///        <xsd:attribute name="recievetime" use="required" />
    ///        <xsd:attribute name="links" use="required" />
    ///        <xsd:attribute name="linkowners" use="required" />
    ///        <xsd:attribute name="attachedto" use="required" />
    ///        <xsd:attribute name="attachments" use="required" />
    ///        <xsd:attribute name="to" />
    ///        <xsd:attribute name="from" />
    ///        <xsd:attribute name="cc" />
    ///        <xsd:attribute name="bcc" />
    ///        <xsd:attribute name="smtpto" />
    ///        <xsd:attribute name="smtpfrom" />
    ///        <xsd:attribute name="smtpcc" />
    ///        <xsd:attribute name="smtpbcc" />
    ///        <xsd:attribute use="required" name="attachmentname" />
    ///        <xsd:attribute name="messageflags" use="required" />
    ///    </xsd:complexType>
    ///</xsd:element>

    [Serializable]
	public class EMail : dmResultBase
	{
        #region Members

        private string _mailBox;
        private string _subject;
        /// <summary>
        /// This field is not set in the constructor, so it starts as DateTime.MinValue. The builder
        /// writes MinValue as recieveTime 0 and any other value as Unix time.
        /// </summary>
        private System.DateTime _recieveTime;
        private string _links;
        private string _linkOwners;
        private string _attachedTo;
        private string _attachments;
        private string _to;
        private string _from;
        private string _cc;
        private string _bcc;
        /// <summary>
        /// The four SMTP fields are optional. When one is null, the builder writes the matching To,
        /// From, CC or BCC value in its place. For example, with SMTPTo null and To set to "a",
        /// smtpto is written as "a".
        /// </summary>
        private string _smtpTo;
        private string _smtpFrom;
        private string _smtpCC;
        private string _smtpBCC;
        private string _attachmentName;
        /// <summary>
        /// This field stays 0 when the parsed element has no messageflags attribute or the
        /// attribute is empty.
        /// </summary>
        private int _messageFlags;

        #endregion

        #region Constructor

        //	methods
        //
        public EMail()
        { // initializer
            // Every string starts as null. For the non-SMTP fields, a null value makes the builder
            // write no attribute at all.
            _mailBox = null;
            _subject = null;
            _links = null;
            _linkOwners = null;
            _attachedTo = null;
            _attachments = null;

            _to = null;
            _from = null;
            _cc = null;
            _bcc = null;

            _smtpTo = null;
            _smtpFrom = null;
            _smtpCC = null;
            _smtpBCC = null;

            _attachmentName = null;
            _messageFlags = 0;
        }
        #endregion
		//
		//  publicproperties
		//
        #region Properties
        
        public string MailBox
        {
            get { return _mailBox; }
            set { _mailBox = value; }
        }
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }
        public System.DateTime RecieveTime
        {
            get { return _recieveTime; }
            set { _recieveTime = value; }
        }
        public string Links
        {
            get { return _links; }
            set { _links = value; }
        }
        public string LinkOwners
        {
            get { return _linkOwners; }
            set { _linkOwners = value; }
        }
        public string AttachedTo
        {
            get { return _attachedTo; }
            set { _attachedTo = value; }
        }
        public string Attachments
        {
            get { return _attachments; }
            set { _attachments = value; }
        }
        public string To
        {
            get { return _to; }
            set { _to = value; }
        }
        public string From
        {
            get { return _from; }
            set { _from = value; }
        }
        public string CC
        {
            get { return _cc; }
            set { _cc = value; }
        }
        public string BCC
        {
            get { return _bcc; }
            set { _bcc = value; }
        }

        public string SMTPTo
        {
            get { return _smtpTo; }
            set { _smtpTo = value; }
        }

        public string SMTPFrom
        {
            get { return _smtpFrom; }
            set { _smtpFrom = value; }
        }
        public string SMTPCC
        {
            get { return _smtpCC; }
            set { _smtpCC = value; }
        }
        public string SMTPBCC
        {
            get { return _smtpBCC; }
            set { _smtpBCC = value; }
        }

        public string AttachmentName
        {
            get { return _attachmentName; }
            set { _attachmentName = value; }
        }
        public int MessageFlags
        {
            get { return _messageFlags; }
            set { _messageFlags = value; }
        }
        #endregion

        #region Override

        //  methods

        protected override bool CreateXMLBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new EMailXMLBuilder();
            return xmlbuilder != null;
        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            // The base class returns no parser, so this override is what lets ParseXML work on an
            // EMail.
            xmlParser = new EMailXMLParser();
            return true;
        }

        protected override bool ValidatePrivateData()
        {
            return true;
        }

        //no children for this object
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmResultSetBase resultStructure, 
                                                                          bool modifyRequest)
        {
            // The result is always an error, so AddResultStructure on an EMail always returns
            // false and the node stays a leaf.
            return ValidationReturnTypes.error;
        }

        internal override bool IsOptionalSubNode(Type nodeType)
        {
            // Every sub-node type is reported as optional, which is consistent with an EMail never
            // having children.
            return true;
        }

        #endregion
    } // EMail
}
