/*
 * Models an application type in an admin query as an id plus a list of subclient ids kept free of
 * duplicates. It maps this to an "appTypes" element with an id attribute and one subclient child
 * per id. AppTypeAdmin holds the data and the validation, and its factory overrides pair it with
 * AppTypeAdminXMLBuilder and AppTypeAdminXMLParser. The parser reads the id from the element's
 * attributes and collects subclient values until the closing appTypes tag, and validation then
 * requires a non-zero id.
 */
using System;
using System.Collections;
using System.Xml;
using DM2WebLib.Utils;

namespace DM2WebLib.Query_XML_Classes
{
    public class AppTypeAdmin : dmQueryBase
    {
        private uint _id;
        private ArrayList _subclientList;
        public uint AppTypeID
        {
            get
            {
                return this._id;
            }
            set
            { 
                this._id = value;
            }
        }
        /// <summary>
        /// Copies the list into a new uint array on each access. The constructor creates the list,
        /// so the copy always has a source.
        /// </summary>
        public uint[] SubclientList
        {
            get
            {
                return this._subclientList.ToArray(typeof(uint)) as uint[];
            }
        }
        public AppTypeAdmin()
        {
            this._subclientList = new ArrayList();
        }
        /// <summary>
        /// Zero entries already in the list are passed over during the scan, so a subclient id of 0
        /// is added on every call, while any other id is added only once. Returns false for a
        /// duplicate.
        /// </summary>
        bool Insert(ref ArrayList itemList, uint item)
        {
            bool existing = false;
            foreach (uint e in itemList)
            {
                if (e != 0)
                {
                    existing = (e == item);
                    if (existing == true)
                    {
                        break;
                    }
                }
            }
            if (existing)
            {
                return false;
            }
            itemList.Add(item);
            return true;

        }
        public bool InsertSubclient(uint subClientId)
        {
            return this.Insert(ref this._subclientList, subClientId);
        }
        /// <summary>
        /// Both branches return error, so no child structure of any type, a nested AppTypeAdmin
        /// included, is accepted.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            /* We do not have any child structure as of now, we need return 
             * the error condition so that parent can ignore this structure
             * from the query*/
            if (queryStructure.GetType().ToString() == typeof(AppTypeAdmin).ToString())
            {
                return ValidationReturnTypes.error;

            }

            return ValidationReturnTypes.error;
        }

        protected override bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new AppTypeAdminXMLBuilder();
            if (xmlbuilder != null)
            {
                return true;
            }
            return false;

        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new AppTypeAdminXMLParser();
            if (xmlParser != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An id of 0 is invalid. On a new object, GetAttributeValues leaves the id at 0 when the
        /// attribute is missing or is not a uint, so such an element fails here.
        /// </summary>
        protected override bool ValidatePrivateData()
        {
            if (this._id == 0)
            {
                return false;
            }
            return true;
        }

        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
            //AppTypeAdmin has no child elements to support multiple nodes and has 0 to 1
            //mandatory elements to be held by the class, No further sub classing possible as of now
            return false;
        }

        /// <summary>
        /// Only AppTypeAdmin itself counts as optional; any other type does not.
        /// </summary>
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            /* AppTypeAdmin does not have any mandatory subnodes asusch there is
             * always a valide construct of the base object and 
             * look for more data to see if any mandatory information
             * is missing, returning true in all cases*/
            if (nodeType.ToString() == typeof(AppTypeAdmin).ToString())
            {
                return true;
            }
            /* for all other elements we do not hold any valid objects and is not aware 
             * of their existance and their nature*/
            return false;

        }
    }

    public class AppTypeAdminXMLBuilder : dmQueryBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {

            if (queryStructure.GetType().ToString() == typeof(AppTypeAdmin).ToString())
            {
                return true;
            }
            return false;
        }

        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("appTypes");
            return true;
        }

        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            AppTypeAdmin query = queryStructure as AppTypeAdmin;
            if (query == null)
            {
                return false;
            }
            // The id is written as a decimal number, so id 7 gives id="7".
            xmlw.WriteAttributeString("id", query.AppTypeID.ToString());
            return true;
        }

        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            AppTypeAdmin query = queryStructure as AppTypeAdmin;
            if (query == null)
            {
                return false;
            }
            // Each id becomes one subclient element with a val attribute, so ids 3 and 5 give two
            // elements with val="3" and val="5".
            if (query.SubclientList != null && query.SubclientList.Length > 0)
            {
                foreach (uint e in query.SubclientList)
                {
                    xmlw.WriteStartElement("subclient");
                    xmlw.WriteAttributeString("val", e.ToString());
                    xmlw.WriteEndElement();
                }
            }
            return true;
        }
    }

    public class AppTypeAdminXMLParser : dmQueryBaseXMLParser
    {
        protected override bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            // The element name is matched without regard to case.
            if (xmlr.Name.Equals("appTypes", StringComparison.OrdinalIgnoreCase) == false)
            {
                return false;
            }
            return true;

        }

        protected override bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            AppTypeAdmin query = objInstance as AppTypeAdmin;
            if (query == null)
            {
                return false;
            }
            // Reads forward until the closing appTypes tag, which returns true. An opening
            // appTypes tag inside the element returns false, other elements are passed over, and
            // running out of input returns true.
            while (xmlr.Read())
            {
                switch (xmlr.Name)
                {
                    case "subclient":
                        uint id = 0;
                        // The first attribute is parsed whatever its name. Values that are not a
                        // uint are dropped, and InsertSubclient rejects duplicates.
                        if (xmlr.MoveToFirstAttribute() == true && uint.TryParse(xmlr.Value,out id) == true)
                        {
                            query.InsertSubclient(id);
                        }
                        break;
                    case "appTypes":
                        if (xmlr.NodeType == XmlNodeType.EndElement)
                        {
                            return true;
                        }
                        return false;
                    default:
                        break;
                }
            }
            return true;
        }
        protected override bool GetAttributeValues(ref XmlTextReader xmlr, ref object objInstance)
        {
            AppTypeAdmin query = objInstance as AppTypeAdmin;
            if (query == null)
            {
                return false;
            }
            while (xmlr.MoveToNextAttribute())
            {
                switch (xmlr.Name)
                {
                    // An unparsable id leaves AppTypeID unchanged, and other attributes are
                    // ignored.
                    case "id":
                        uint id = 0;
                        if (uint.TryParse(xmlr.Value, out id) == true)
                        {
                            query.AppTypeID = id;
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
    }
}
