/*
 * Records which application sources a search covers as Boolean flags: All, EMail, FileSystem,
 * LotusNotes and SharePoint, plus archived, backed-up and journaled variants. It plugs into
 * dmQueryBase through SearchAppTypesXMLBuilder and SearchAppTypesXMLParser. AllEMail and AllFiles
 * are recomputed from the flags on every read. ValidatePrivateData requires at least one of the
 * five main flags, so variant flags alone are rejected.
 */
using System;

namespace DM2WebLib.Query_XML_Classes
{
    public class SearchAppTypes : dmQueryBase
    {
        private Boolean _all;
        private Boolean _eMail;

        private Boolean _exEMailArchived;
        private Boolean _exEMailJournaled;
        private Boolean _exEMailBackedup;

        private Boolean _fileSystem;

        private Boolean _fileArchived;
        private Boolean _fileBackeup;

        private Boolean _lotusNotes;
        private Boolean _sharePoint;

        private Boolean _sharePointArchived;
        private Boolean _sharePointBackedup;

        public Boolean All
        {
            get { return _all; }
            set { _all = value; }
        }

        /// <summary>
        ///  This function Indicates if you want all Email from any of the Email systems
        ///  It is Read Only
        /// </summary>
        public Boolean AllEMail
        {
            get
            {
                // True only when EMail is set and ExEMailArchived, ExEMailBackedup,
                // ExEMailJournaled and LotusNotes are all clear. For example, EMail together with
                // ExEMailJournaled gives false, and All plays no part.
                if( !_exEMailArchived && ! _exEMailBackedup && ! _exEMailJournaled && !_lotusNotes  )
                {
                    if ( _eMail )
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }
        public Boolean EMail
        {
            get { return _eMail; }
            set { _eMail = value; }
        }

        public Boolean FileSystem
        {
            get { return _fileSystem; }
            set { _fileSystem = value; }
        }

        /// <summary>
        /// This function Returns True if you want all Files on Network Shares.
        /// It is Read Only
        /// </summary>
        public bool AllFiles
        {
            get
            {
                // True only when FileSystem is set and FileArchived, FilesBackedUp, SharePoint,
                // SPArchived and SPBackedUp are all clear; e.g. FileSystem with SharePoint gives
                // false.
                if( !_fileArchived  && !_fileBackeup && ! _sharePoint && !_sharePointArchived && !_sharePointBackedup  )
                {
                    if ( _fileSystem )
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }


        public Boolean LotusNotes
        {
            get { return _lotusNotes; }
            set { _lotusNotes = value; }
        }

        public Boolean SharePoint
        {
            get { return _sharePoint; }
            set { _sharePoint = value; }
        }

        public Boolean ExEMailArchived
        {
            get { return _exEMailArchived; }
            set { _exEMailArchived = value; }
        }

        public Boolean ExEMailJournaled
        {
            get { return _exEMailJournaled; }
            set { _exEMailJournaled = value; }
        }

        public Boolean ExEMailBackedup
        {
            get { return _exEMailBackedup; }
            set { _exEMailBackedup = value; }
        }

        public Boolean FileArchived
        {
            get { return _fileArchived; }
            set { _fileArchived = value; }
        }

        public Boolean FilesBackedUp
        {
            get { return _fileBackeup; }
            set { _fileBackeup = value; }
        }

        public Boolean SPArchived
        {
            get { return _sharePointArchived; }
            set { _sharePointArchived = value; }
        }

        public Boolean SPBackedUp
        {
            get { return _sharePointBackedup; }
            set { _sharePointBackedup = value; }
        }
        #region Query Builders
        protected override bool CreateQueryBuilder(out DM2WebLib.IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new SearchAppTypesXMLBuilder();
            if (xmlbuilder != null)
                return true;

            return false;
        }
        protected override Boolean CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new SearchAppTypesXMLParser();
            if (xmlParser != null)
                return true;

            return false;
        }
        #endregion

        /// <summary>
        /// Returns error for any structure passed in, whatever its type.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            return ValidationReturnTypes.error;
        }

        /// <summary>
        /// Example: SPArchived alone gives false, and All alone gives true.
        /// </summary>
        protected override bool ValidatePrivateData()
        {
            if (!_all && !_eMail && !_fileSystem && !_lotusNotes && !_sharePoint )
                return false;

            return true;
        }

        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every node type.
        /// </summary>
        internal override Boolean IsOptionalSubNode(Type nodeType)
        {
            return false;
        }

    }
}
