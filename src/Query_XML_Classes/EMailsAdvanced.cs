/*
 * Holds the criteria of an e-mail search: text fields each paired with an
 * IntraFieldRelationOperator, a receive date range, address and recipient lists, and per-user
 * delegate folder lists. It plugs into the dmQueryBase framework by supplying
 * EMailsAdvancedXMLBuilder and EMailsAdvancedXMLParser, so BuildQueryXML writes it as an eMail
 * element and ParseXML fills it back in. A parent's AddQueryStructure and ModifyQueryStructure
 * call ValidatePrivateData, which refuses a search with no criteria. ValidateAgainstChildData
 * stops an eMail node from holding another one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DM2WebLib.Query_XML_Classes
{
    public class EMailsAdvanced : dmQueryBase
    {
        private string _subject;
        private IntraFieldRelationOperator _subjectIntraOperator;

        private string _to;
        private IntraFieldRelationOperator _toIntraOperator;

        private string _from;
        private IntraFieldRelationOperator _fromIntraOperator;

        private string _cc;
        private IntraFieldRelationOperator _ccIntraOperator;

        private string _bcc;
        private IntraFieldRelationOperator _bccIntraOperator;

        private string _folderPath;
        private IntraFieldRelationOperator _folderPathIntraOperator;

        private string _attachmentName;
        private IntraFieldRelationOperator _attachNameIntraOperator;

        /// <summary>
        /// DateTime.MinValue marks an unset bound. The builder writes it as an empty attribute, and
        /// ValidatePrivateData treats it as no criterion.
        /// </summary>
        private DateTime _receiveFromDate;
        private DateTime _receiveToDate;
        private List<string> _smtpAddresses;
        private IntraFieldRelationOperator _smtpAddrIntraOperator;
        private List<string> _recipientList = null;
        private IntraFieldRelationOperator _recipientListIntraOperator;

        /// <summary>
        /// Entries are added through InsertDelegate, which matches existing entries by user name.
        /// ValidatePrivateData counts a non-empty list as a criterion.
        /// </summary>
        public List<DelegateInfo> Delegates { get; set; }
        public IntraFieldRelationOperator DelegateOperator { get; set; }



        /// <summary>
        /// Strings start empty rather than null, so the builder writes each text attribute together
        /// with its operator. The text and list operators stay at the enum's default value until
        /// set.
        /// </summary>
        public EMailsAdvanced()
        {
            _bcc = "";
            _cc = "";
            _folderPath = "";
            _from = "";
            _subject = "";
            _to = "";
            _receiveFromDate = DateTime.MinValue;
            _receiveToDate = DateTime.MinValue;
            _smtpAddresses = new List<string>();
            _attachmentName = "";
            _recipientList = new List<string>();
            Delegates = new List<DelegateInfo>();
            DelegateOperator = IntraFieldRelationOperator.containsAny;
        }

        #region Properties

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public IntraFieldRelationOperator SubjectIntraOperator
        {
            get { return _subjectIntraOperator; }
            set { _subjectIntraOperator = value; }
        }

        public string To
        {
            get { return _to; }
            set { _to = value; }
        }
        /// <summary>
        /// Builds a new list on every read, so changing the result does not change To. It splits on
        /// ';' and drops empty entries but does not trim: "a;;b; c" gives "a", "b" and " c". A null
        /// or empty To gives an empty list.
        /// </summary>
        public List<string> ToList
        {
            get
            {
                List<string> retList = new List<string>();
                if (_to != null && _to.Length > 0)
                {
                    string[] toUsers;
                    toUsers = _to.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < toUsers.Length; ++i)
                    {
                        retList.Add(toUsers[i]);
                    }
                }
                return retList;
            }
        }

        public IntraFieldRelationOperator ToIntraOperator
        {
            get { return _toIntraOperator; }
            set { _toIntraOperator = value; }
        }

        public string From
        {
            get { return _from; }
            set { _from = value; }
        }

        public IntraFieldRelationOperator FromIntraOperator
        {
            get { return _fromIntraOperator; }
            set { _fromIntraOperator = value; }
        }
        /// <summary>
        /// Same splitting as ToList, applied to From.
        /// </summary>
        public List<string> FromList
        {
            get
            {
                List<string> retList = new List<string>();
                if (_from != null && _from.Length > 0)
                {
                    string[] toUsers;
                    toUsers = _from.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < toUsers.Length; ++i)
                    {
                        retList.Add(toUsers[i]);
                    }
                }
                return retList;
            }
        }


        public string CC
        {
            get { return _cc; }
            set { _cc = value; }
        }

        /// <summary>
        /// Same splitting as ToList, applied to CC.
        /// </summary>
        public List<string> CCList
        {
            get
            {
                List<string> retList = new List<string>();
                if (_cc != null && _cc.Length > 0)
                {
                    string[] toUsers;
                    toUsers = _cc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < toUsers.Length; ++i)
                    {
                        retList.Add(toUsers[i]);
                    }
                }
                return retList;
            }
        }

        public IntraFieldRelationOperator CCIntraOperator
        {
            get { return _ccIntraOperator; }
            set { _ccIntraOperator = value; }
        }


        public string BCC
        {
            get { return _bcc; }
            set { _bcc = value; }
        }
        /// <summary>
        /// Same splitting as ToList, applied to BCC.
        /// </summary>
        public List<string> BCCList
        {
            get
            {
                List<string> retList = new List<string>();
                if (_bcc != null && _bcc.Length > 0)
                {
                    string[] toUsers;
                    toUsers = _bcc.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < toUsers.Length; ++i)
                    {
                        retList.Add(toUsers[i]);
                    }
                }
                return retList;
            }
        }

        public IntraFieldRelationOperator BCCIntraOperator
        {
            get { return _bccIntraOperator; }
            set { _bccIntraOperator = value; }
        }

        public DateTime ReceiveFromDate
        {
            get { return _receiveFromDate; }
            set { _receiveFromDate = value; }
        }

        public DateTime ReceiveToDate
        {
            get { return _receiveToDate; }
            set { _receiveToDate = value; }
        }

        public string FolderPath
        {
            get { return _folderPath; } 
            set { _folderPath = value; }
        }

        public IntraFieldRelationOperator FolderPathIntraOperator
        {
            get { return _folderPathIntraOperator; }
            set { _folderPathIntraOperator = value; }
        }

        /// <summary>
        /// The setter replaces the list object itself. The builder, the parser and
        /// ValidatePrivateData all use whatever list is stored here.
        /// </summary>
        public List<string> SmtpAddresses
        {
            get { return _smtpAddresses; }
            set { _smtpAddresses = value; }
        }

        public IntraFieldRelationOperator SmtpAddressesIntraOperator
        {
            get { return _smtpAddrIntraOperator; }
            set { _smtpAddrIntraOperator = value; }
        }

        public List<string> RecipientList
        {
            get { return _recipientList; }
            set { _recipientList = value; }
        }

        /// <summary>
        /// The getter joins entries with ';' and adds no trailing separator: ["a","b"] gives "a;b",
        /// and an empty list gives "".
        /// </summary>
        public string RecipientListDelimString
        {
            get
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                bool bFirst = true;
                foreach (string s in _recipientList)
                {
                    if (!bFirst)
                        sb.Append(";");

                    sb.Append(s);
                    bFirst = false;
                }
                return sb.ToString();
            }
            // The setter appends to the current entries instead of replacing them: setting "x;;y"
            // on a list holding "a" leaves "a", "x", "y". A null list is created first.
            set
            {
                if (_recipientList == null)
                    _recipientList = new List<string>();
                foreach (string s in value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    _recipientList.Add(s);
                }
            }
        }

        public IntraFieldRelationOperator RecipientListIntraOperator
        {
            get { return _recipientListIntraOperator; }
            set { _recipientListIntraOperator = value; }
        }

        public string AttachmentName
        {
            get { return _attachmentName; }
            set { _attachmentName = value; }
        }

        public IntraFieldRelationOperator AttachmentNameIntraOperator
        {
            get { return _attachNameIntraOperator; }
            set { _attachNameIntraOperator = value; }
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Supplies the builder that writes this node as an eMail element. BuildQueryXML and
        /// BuildChainedXML in the base both obtain their builder through here.
        /// </summary>
        protected override bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new EMailsAdvancedXMLBuilder();
            if (null != xmlbuilder)
                return true;
            return false;
        }

        /// <summary>
        /// Supplies the parser that both base ParseXML overloads use. Without it the base returns
        /// no parser and ParseXML returns false.
        /// </summary>
        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new EMailsAdvancedXMLParser();
            if (null != xmlParser)
                return true;
            return false;
        }

        /// <summary>
        /// The base ValidateData calls this on every add or modify. Another EMailsAdvanced is
        /// reported as an error, which ValidateData turns into an exception. Any other type is
        /// ignored here and then goes through the single-instance check.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            if (queryStructure.GetType().ToString() == typeof(EMailsAdvanced).ToString())
                return ValidationReturnTypes.error;
            return ValidationReturnTypes.ignored;
        }

        /// <summary>
        /// Replaces every '-' in the user name with 'X' before storing, and recreates the delegate
        /// list if it was set to null. The insert is passed to CollectionUtils.Insert with a
        /// comparer that matches entries by user name only, ignoring case under the current
        /// culture, so folder lists take no part in matching.
        /// </summary>
        public bool InsertDelegate(string delegateUser, List<string> delegateFolders)
        {
            DelegateInfoComparer comparer = new DelegateInfoComparer(StringComparison.CurrentCultureIgnoreCase);
            delegateUser = delegateUser.Replace('-', 'X');
            if (this.Delegates == null) 
            {
                this.Delegates = new List<DelegateInfo>();
            }
            return DM2WebLib.Utils.CollectionUtils.Insert<DelegateInfo, DelegateInfoComparer>(this.Delegates, new DelegateInfo(delegateUser, delegateFolders), comparer);
        }

        /// <summary>
        /// Succeeds when at least one criterion is set. Strings that are null, empty or whitespace
        /// count as unset, dates at DateTime.MinValue count as unset, and lists count only when
        /// non-empty. For example, Subject "  " with nothing else set returns false, so the parent
        /// refuses to add the node.
        /// </summary>
        protected override bool ValidatePrivateData()
        {
            if ((this.Subject == null || this.Subject.Trim().Length == 0) &&
                (this.From == null || this.From.Trim().Length == 0) &&
                (this.To == null || this.To.Trim().Length == 0) &&
                (this.CC == null || this.CC.Trim().Length == 0) &&
                (this.BCC == null || this.BCC.Trim().Length == 0) &&
                (this.FolderPath == null || this.FolderPath.Trim().Length == 0) &&
                this._receiveFromDate == DateTime.MinValue && this._receiveToDate == DateTime.MinValue &&
                this._smtpAddresses.Count == 0 &&
                this._recipientList.Count == 0 &&
                (this.AttachmentName == null || this.AttachmentName.Trim().Length == 0) &&
                (this.Delegates == null || this.Delegates.Count == 0))
                return false;
            else
                return true;
        }

        /// <summary>
        /// Every child type counts as single-instance, so the base uniqueness check applies to all
        /// of them.
        /// </summary>
        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Tells the builder framework that any sub node type may be left out.
        /// </summary>
        internal override bool IsOptionalSubNode(System.Type nodeType)
        {
            return true;
        }
    }
}
