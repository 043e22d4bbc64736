/*
 * Base of a tree of query nodes. Each dmQueryBase keeps its children in an ArrayList, and virtual
 * hooks let subclasses decide which child types they accept, whether a type may repeat, and which
 * builder and parser handle them. dmQueryBaseXMLBuilder and dmQueryBaseXMLParser fix the order of
 * steps for writing or reading one node, with subclasses filling in the steps. Child nodes reuse
 * the caller's XmlTextWriter or XmlTextReader through BuildChainedXML and the internal ParseXML.
 * DelegateInfo and its comparer describe per-user delegate folders matched by user name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace DM2WebLib.Query_XML_Classes
{
    /////////* dmQueryBase class modelling a generic query *////////////
	public class dmQueryBase : IdmQueryBase
	{	// protected constructor; only to be used by child class
        /// <summary>
        /// Holds children in insertion order. Node types are compared everywhere by their full type
        /// name string.
        /// </summary>
        protected ArrayList _nodeCollection;

        /// <summary>
        /// Returns the live list, so callers can change children without going through
        /// AddQueryStructure's validation.
        /// </summary>
        public ArrayList NodeCollection
        {
            get { return _nodeCollection; }
        }

        protected dmQueryBase()
        {
            _nodeCollection = new ArrayList();
        }

        #region public methods
        /// <summary>
        /// Runs the parent check, then the type check, then the child's own ValidatePrivateData,
        /// and appends only a node that passes all three. With the base ValidateData, a rejected
        /// type or a duplicate single-instance child throws ApplicationException instead of
        /// returning false. A child with no data returns false.
        /// </summary>
        public virtual bool AddQueryStructure(IdmQueryBase queryStructure)
        {
            if (ValidateData(queryStructure, false) == ValidationReturnTypes.error)
                return false;
            dmQueryBase newChild = queryStructure as dmQueryBase;
            if (!(queryStructure is dmQueryBase))
                throw new InvalidCastException();
            ////////////////////////////
            // perform child related validations here!!!. 
            if (!newChild.ValidatePrivateData())
                return false;
            //////////////////////////////////
            _nodeCollection.Add(queryStructure);
            return true;
        }


        public virtual bool ModifyQueryStructure(IdmQueryBase queryStructure)
        {
            if (ValidateData(queryStructure, true) == ValidationReturnTypes.error)
                return false;

            dmQueryBase newChild = queryStructure as dmQueryBase;
            // Anything that is not a dmQueryBase throws InvalidCastException, after ValidateData
            // has already run.
            if (!(queryStructure is dmQueryBase))
                throw new InvalidCastException();

            // perform child related validations here!!!.
            if (!newChild.ValidatePrivateData())
                return false;

            //Catch: need to match nodes of same type only (for searching for additional auto meta data fields)
            foreach (IdmQueryBase nd in _nodeCollection)
            {
                // Only the first child of the same type is removed. The loop stops at once,
                // because removing from an ArrayList during enumeration would make the next step
                // throw. The replacement goes at the end, so the children's order changes.
                if (nd.GetType().ToString() == queryStructure.GetType().ToString())
                {
                    _nodeCollection.Remove(nd);
                    break;
                }
            }

            _nodeCollection.Add(queryStructure);

            return true;
        }

        /// <summary>
        /// Returns null when the subclass supplies no builder. Otherwise the builder writes this
        /// node as one XML string.
        /// </summary>
        public virtual string BuildQueryXML()
        {
            IXMLBuilder bldr;
            if (CreateQueryBuilder(out bldr))
                return bldr.BuildXML(this);
            return null;
        }

        /// <summary>
        /// Passes this object as the target for the parser to fill in. Returns false for types that
        /// supply no parser.
        /// </summary>
        public virtual bool ParseXML(string xmlText)
        {
            IXMLParser parser = null;
            object bd = this;

            if (!CreateXMLParser(out parser))
                return false;
            return parser.ParseXML(xmlText, ref bd);
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Continues parsing from the caller's reader position, so a parent parser can hand an
        /// element to its child object.
        /// </summary>
        internal virtual bool ParseXML(ref XmlTextReader xmlr)
        {
            IXMLParser parser = null;
            object bd = this;

            if (!CreateXMLParser(out parser))
                return false;
            return ((parser as dmQueryBaseXMLParser).ParseXML(ref xmlr, ref bd));
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Errors from ValidateAgainstChildData are thrown rather than returned. For a
        /// single-instance type, adding when one is already present, or modifying when none is
        /// present, also throws. For example, a second EMailsAdvanced added to a parent that treats
        /// it as single-instance raises the "already has the node" exception. Otherwise the child
        /// check's result is returned.
        /// </summary>
        protected virtual ValidationReturnTypes ValidateData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            ValidationReturnTypes checkResult = ValidateAgainstChildData(queryStructure, modifyRequest);
            if (checkResult == ValidationReturnTypes.error)
                throw new ApplicationException(String.Format("Cannot add structure:{0} to structure:{1}", this.GetType().ToString(),
                    queryStructure.GetType().ToString()));
            else if (!IsMultipleSubNodeType(queryStructure.GetType().ToString()))
            {
                bool childPresent = CheckUniqueNodeAlreadyPresent(queryStructure.GetType().ToString());
                if (childPresent && !modifyRequest)
                    throw new ApplicationException(String.Format("The parent node {0} already has the node {1}, and only one instance of this node {2} " +
                        "can be present in the parent", this.GetType().ToString(), queryStructure.GetType().ToString(), queryStructure.GetType().ToString()));
                if (!childPresent && modifyRequest)
                    throw new ApplicationException(String.Format("The parent node {0} does not contain child {1}, so modify request of {2} failed",
                        this.GetType().ToString(), queryStructure.GetType().ToString(), queryStructure.GetType().ToString()));
            }

            return checkResult;
        }

        /// <summary>
        /// Matches the exact type name, so a subclass instance does not count.
        /// </summary>
        protected virtual bool CheckUniqueNodeAlreadyPresent(string typeName)
        {
            foreach (IdmQueryBase nd in _nodeCollection)
            {
                if (nd.GetType().ToString() == typeName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The base accepts any data. EMailsAdvanced overrides this to reject nodes with no
        /// criteria.
        /// </summary>
        protected virtual bool ValidatePrivateData()
        {
            return true;
        }

        /// <summary>
        /// Returns the first child of the named type, or null if there is none. Types that may
        /// repeat get null here and must use GetNodeList instead.
        /// </summary>
        public virtual IdmQueryBase GetNode(string nodeTypeString)
        {
            if (IsMultipleSubNodeType(nodeTypeString) == true)
                return null;

            foreach (IdmQueryBase nd in _nodeCollection)
            {
                if (nd.GetType().ToString() == nodeTypeString)
                {
                    return nd;
                }
            }

            return null;
        }

        /// <summary>
        /// The mirror of GetNode: it returns null for single-instance types. Otherwise it returns
        /// every matching child in order, which may be an empty array.
        /// </summary>
        public virtual IdmQueryBase[] GetNodeList(string nodeTypeString)
        {
            ArrayList retList = new ArrayList();

            if (IsMultipleSubNodeType(nodeTypeString) == false)
                return null;

            foreach (IdmQueryBase nd in _nodeCollection)
            {
                if (nd.GetType().ToString() == nodeTypeString)
                {
                    retList.Add(nd);
                }
            }

            return retList.ToArray(typeof(IdmQueryBase)) as IdmQueryBase[];
        }


        /// <summary>
        /// Writes this node into the caller's writer so a parent builder can nest it. The builder
        /// is cast to dmQueryBaseXMLBuilder to reach the internal overload.
        /// </summary>
        internal virtual bool BuildChainedXML(ref XmlTextWriter xmlw)
        {
            IXMLBuilder bldr = null;
            if (!CreateQueryBuilder(out bldr))
                return false;
            return ((bldr as dmQueryBaseXMLBuilder).BuildXML(ref xmlw, this));

        }

        //Creates a Query XML Builder. never gets called for result XML
        protected virtual bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new dmQueryBaseXMLBuilder();
            if (xmlbuilder != null)
                return true;
            return false;
        }

        //creates a Query XML Parser
        protected virtual bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = null;
            return false;
        }

        /// <summary>
        /// By default a parent rejects every child type, so a subclass must override this to accept
        /// any children.
        /// </summary>
        protected virtual ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            return ValidationReturnTypes.error;
        }

        protected virtual bool IsMultipleSubNodeType(string nodeTypeString)
        {
            return false;
        }
        #endregion

        //intended to be used by XMLBuilder Class
        internal virtual bool IsOptionalSubNode(System.Type nodeType)
        {
            // Any subclass whose builder depends on this must override it.
            throw new ApplicationException("IsOptionalNode not overridden in the child class");
        }

    }

    //////////////////** END dmQueryBase **///////////

    ///////////////////* dmQueryBaseXMLBuilder(IXMLBuilder) CLASS *////////////////////

    public class dmQueryBaseXMLBuilder : IXMLBuilder
    {   //cannot create instance from outside this dll, but can use the inteface
        protected internal dmQueryBaseXMLBuilder()
        {
        }

        /// <summary>
        /// Builds into an in-memory UTF-8 stream and returns null if any step fails. The writer is
        /// flushed before rewinding so that all buffered output is in the stream when it is read
        /// back.
        /// </summary>
        public string BuildXML(IdmQueryBase queryStructure)
        {
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            XmlTextWriter xmlw = new XmlTextWriter(ms, Encoding.UTF8);

            if (!BuildXML(ref xmlw, queryStructure))
                return null;

            xmlw.Flush();

            ms.Seek(0, SeekOrigin.Begin);
            StreamReader sr = new StreamReader(ms, Encoding.UTF8);
            return sr.ReadToEnd().ToString();
        }

        /// <summary>
        /// This builder always returns null for result sets.
        /// </summary>
        public string BuildXML(IdmResultSetBase resultStructure)
        {
            return null;
        }

        #region Internal methods

        /// <summary>
        /// The steps run in this order because attributes must be written before any child element.
        /// A false from any step stops the build.
        /// </summary>
        internal bool BuildXML(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            if (!CheckCorrectNodeType(queryStructure))
                return false;
            if (!StartThisNode(ref xmlw))
                return false;
            if (!PopulateThisNode(ref xmlw, queryStructure))
                return false;

            if (!PopulateSubNodes(ref xmlw, queryStructure))
                return false;

            if (!CloseThisNode(ref xmlw))
                return false;

            xmlw.Flush();
            return true;
        }

        #endregion
        #region Protected methods

        // checks if this builder has been called to build its kind of node type only
        protected virtual bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {
            throw new ApplicationException("Base Class implementation used");
        }

        // containing the formatting strings for opening if node
        protected virtual bool StartThisNode(ref XmlTextWriter xmlw)
        {
            throw new ApplicationException("Base Class implementation used");
        }


        //containing formatting strings for closing of open node;
        protected virtual bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            throw new ApplicationException("Base Class implementation used");
        }


        //perform necessary string formatting on populating given node
        //cast dmQueryBase to child type to get values from their structure
        protected virtual bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            throw new ApplicationException("Base Class implementation used");
        }


        //calls child nodes' build functions and performs any formatting
        protected virtual bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            throw new ApplicationException("Base Class implementation used");
        }
        #endregion
    }

    ///////////////////* END dmQueryBaseXMLBuilder CLASS *////////////////////
    ///////////////////* BEGIN dmQueryBaseXMLParser CLASS */////////////////

    public class dmQueryBaseXMLParser : IXMLParser
    {
        //cannot create instance from outside this dll, but can use the inteface
        protected dmQueryBaseXMLParser()
        { }


        /// <summary>
        /// Null or empty input throws ArgumentException. Nodes before the first element, such as a
        /// declaration or comments, are skipped, and only that first element is parsed. Input with
        /// no element returns false. The resolver is cleared so that external references are not
        /// fetched.
        /// </summary>
        public bool ParseXML(string xmlString, ref object thisObjectInstance)
        {
            if (xmlString == null || xmlString == "")
                throw new ArgumentException("Invalid Argument passed to ParseXML");

            XmlTextReader xmlr = new XmlTextReader(new StringReader(xmlString));
            xmlr.XmlResolver = null;
            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                    return ParseXML(ref xmlr, ref thisObjectInstance);
            }
            return false;
        }

        #region internal methods

        internal virtual bool ParseXML(ref XmlTextReader xmlr, ref object objInstance)
        {
            if (!CheckCorrectNodeType(xmlr))
                return false;
            // Read before the attributes, because moving to an attribute leaves the element node
            // and the flag would no longer describe the element. For <eMail subject="x"/>, which
            // has no end tag, skipping GetSubNodes keeps EMailsAdvancedXMLParser from reading to
            // the end of input and throwing.
            bool bIsEmpty = xmlr.IsEmptyElement;
            if (!GetAttributeValues(ref xmlr, ref objInstance))
                return false;

            if (!bIsEmpty && !GetSubNodes(ref xmlr, ref objInstance))
                return false;
            return true;
        }
        #endregion

        #region Protected Methods
        protected virtual bool GetAttributeValues(ref XmlTextReader xmlr, ref object thisNode)
        {
            throw new ApplicationException("Base Class implementation used");
        }

        //this function returns when it reaches end of root tag
        protected virtual bool GetSubNodes(ref XmlTextReader xmlr, ref object objInstance)
        {
            throw new ApplicationException("Base Class implementation used");
        }


        // checks if this builder has been called to build its kind of node type only
        protected virtual bool CheckCorrectNodeType(XmlTextReader xmlr)
        {
            throw new ApplicationException("Base Class implementation used");
        }
        #endregion
    }

    /// <summary>
    /// One delegated user and that user's folders, with operators for matching them. The fields are
    /// public and can change after construction.
    /// </summary>
    public class DelegateInfo
    {
        public string user;
        public List<string> folders;
        public IntraFieldRelationOperator folderOperator;
        public IntraFieldRelationOperator userfolderOperator;

        public DelegateInfo(String usr, List<String> fldrs)
        {
            user = usr;
            folders = fldrs;
            // User and folder criteria default to all-must-match between them, and the folders to
            // any-may-match.
            userfolderOperator = IntraFieldRelationOperator.containsAll;
            folderOperator = IntraFieldRelationOperator.containsAny;
        }

        /// <summary>
        /// Leaves user and folders null and sets only the default operators.
        /// </summary>
        public DelegateInfo()
        {
            userfolderOperator = IntraFieldRelationOperator.containsAll;
            folderOperator = IntraFieldRelationOperator.containsAny;
        }

    }

    public class DelegateInfoComparer : IEqualityComparer<DelegateInfo>
    {
        StringComparison stringComparison;

        public DelegateInfoComparer(StringComparison scomparison)
        {
            stringComparison = scomparison;
        }

        /// <summary>
        /// Two entries are equal when their user names compare equal under the stored
        /// StringComparison. Folders and operators are ignored.
        /// </summary>
        public bool Equals(DelegateInfo lhsDelegate, DelegateInfo rhsDelegate)
        {
            bool isEqual = false;
            if (String.Compare(lhsDelegate.user, rhsDelegate.user, stringComparison) == 0)
                isEqual = true;
            return isEqual;
        }

        /// <summary>
        /// A constant hash is consistent with Equals, since equal entries always share it. Every
        /// entry lands in the same bucket, though, so hash-based lookups compare against each
        /// entry.
        /// </summary>
        public int GetHashCode(DelegateInfo obj)
        {
            return 0;
        }

    }

}
