/*
 * Result node carrying the file owner of a result item. FileOwner must be set for
 * ValidatePrivateData to pass, and the node accepts no children.
 */
using System;

namespace DM2WebLib.Result_XML_Classes
{
    [Serializable]
    public class Security : dmResultBase 
    {
        private string _fileOwner;

        public string FileOwner
        {
            get { return _fileOwner; }
            set { _fileOwner = value; }
        }

        public Security() 
        {
            _fileOwner = null;
        }

        protected override bool CreateXMLBuilder(out IXMLBuilder xmlbuilder)
        {
            SecurityXMLBuilder securityBuilder;

            securityBuilder = new SecurityXMLBuilder();

            xmlbuilder = securityBuilder;

            if (xmlbuilder != null)
            {
                return true;
            }


            // Can never come to this place
            return false;
        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            SecurityXMLParser securityParser;

            securityParser = new SecurityXMLParser();
            xmlParser = securityParser;

            return true;
        }

        /// <summary>
        /// A null owner fails validation; an empty string passes.
        /// </summary>
        protected override bool ValidatePrivateData()
        {
            if (_fileOwner == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Every child type is rejected, so a Security node cannot hold sub-nodes.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmResultSetBase resultStructure, bool modifyRequest)
        {
            return ValidationReturnTypes.error;
        }

        /// <summary>
        /// Returns true for any type, so the builder never requires a child here.
        /// </summary>
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            return true;
        }
     }
}
