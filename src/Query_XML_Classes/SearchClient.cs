/*
 * Query node for one search client. It carries a client id, may hold any number of AppTypeAdmin
 * children, and leaves XML writing and reading to SearchClientXMLBuilder and
 * SearchClientXMLParser.
 */
using DM2WebLib.Query_XML_Classes;
using System;

namespace DM2WebLib.Query_XML_Classes
{
    public class SearchClient : dmQueryBase
    {
        private uint _clientId;
        public uint ClientId
        {
            get
            {
                return _clientId;
            }
            set
            {
                _clientId = value;
            }
        }

        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            // Types are compared by their full-name strings, so only an AppTypeAdmin child is
            // acceptable and anything else is an error.
            if (queryStructure.GetType().ToString() == typeof(AppTypeAdmin).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }
            return ValidationReturnTypes.error;
        }

        protected override bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            // new never yields null, so this always returns true.
            xmlbuilder = new SearchClientXMLBuilder();
            if (xmlbuilder != null)
            {
                return true;
            }

            return false;
        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new SearchClientXMLParser();
            if (xmlParser != null)
            {
                return true;
            }

            return false;
        }

        protected override bool ValidatePrivateData()
        {
            // A zero id is rejected. Zero is the default, and it is also what the parser leaves
            // when the id attribute is missing or cannot be parsed.
            if (_clientId == 0)
            {
                return false;
            }
            return true;
        }

        protected override bool IsMultipleSubNodeType(String nodeTypeString)
        {
            // Several AppTypeAdmin children are allowed; the type name is compared ignoring case.
            if (nodeTypeString.Equals(typeof(AppTypeAdmin).ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }

            return false;
        }
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            // AppTypeAdmin children may be absent entirely.
            if (nodeType.ToString() == typeof(AppTypeAdmin).ToString())
            {
                return true;
            }

            return false;
        }
    }
}
