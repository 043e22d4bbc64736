using System;
using System.Xml;
using System.Collections;

// ReSharper disable CheckNamespace
namespace DM2WebLib.Result_XML_Classes
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// the base result set for the query, an implementation for some of the 
    /// specific virtual functions 
    /// </summary>
    [Serializable]
    public class dmResultBase : IdmResultSetBase
    {
        //	methods
        //
        protected dmResultBase()
        {
            _nodeCollection = new ArrayList();
        }

        /// <summary>
        /// The child must pass ValidateData as a new node (modifyRequest false), so a second child
        /// of a type already present is refused.
        /// </summary>
        public bool AddResultStructure(IdmResultSetBase resultSetStructure)
        {
            if (ValidateData(resultSetStructure, false) == ValidationReturnTypes.error)
                return false;

            var dmresult = resultSetStructure as dmResultBase;
            // A child that passes validation but does not derive from dmResultBase throws rather
            // than returning false.
            if (!(resultSetStructure is dmResultBase))
                throw new InvalidCastException();

            if (! dmresult.ValidatePrivateData())
                return false;
            else
            {
                _nodeCollection.Add(resultSetStructure);
                return true;
            }
        }

        /// <summary>
        /// Returns the first child whose full type name matches, or null. Types declared as
        /// multiple return null here and must be read with GetNodeList.
        /// </summary>
        public virtual IdmResultSetBase GetNode(string nodeTypeString)
        {
            //means this should not be multiple information. to get multiple information call GetNodes 
            if (IsMultipleSubNodeType(nodeTypeString))
                return null;

            foreach (var resultdome in _nodeCollection)
            {
                if (resultdome.GetType().ToString() == nodeTypeString)
                    return resultdome as IdmResultSetBase;
            }

            return null;
        }

        /// <summary>
        /// Returns null rather than an empty array for types that are not declared as multiple.
        /// </summary>
        public virtual IdmResultSetBase [] GetNodeList(string nodeTypeString)
        {
            var resultList = new ArrayList();

            if (!IsMultipleSubNodeType(nodeTypeString))
                return null;

            foreach (var resultdome in _nodeCollection)
            {
                if (resultdome.GetType().ToString() == nodeTypeString)
                    resultList.Add(resultdome);
            }

            return resultList.ToArray(typeof(IdmResultSetBase)) as IdmResultSetBase[];
        }

        //internal overrider method to validate the structure being added to the Query
        //on basis of the type of the structure, whether to allow it and if it is existing whether
        //the requesting function is a modify request. 
        protected virtual ValidationReturnTypes ValidateData(IdmResultSetBase resultStructure,
                                                         bool modifyRequest)
        {
            ValidationReturnTypes retVal;
            if ((retVal = ValidateAgainstChildData(resultStructure, modifyRequest)) == ValidationReturnTypes.error)
            {
                return retVal;
            }

            bool nodeAlreadyPresent = CheckUniqueNodeAlreadyPresent(resultStructure.GetType().ToString());
            if (nodeAlreadyPresent && !modifyRequest)
            {
                return ValidationReturnTypes.error;
            }

            // The non-short-circuit & gives the same result here, since both operands are plain
            // bools.
            if (!nodeAlreadyPresent & modifyRequest)
            {
                return ValidationReturnTypes.error;
            }

            return retVal;
        }

        // Some of the derived classes may hold only a specific propoagation of Result Object
        // They can simply override this and return false to stop anything further being added to the node
        protected virtual bool CheckUniqueNodeAlreadyPresent(string typeName)
        {
            foreach (IdmResultSetBase resultdome in _nodeCollection)
            {
                if (resultdome.GetType().ToString() == typeName)
                {
                    return true;
                }
            }

            return false;
        }

        //simply converts the current information properly into a XML string respresenting
        //all the child information also
        public virtual string BuildXML()
        {
            IXMLBuilder xmlHelper;
            if (CreateXMLBuilder(out xmlHelper))
                return xmlHelper.BuildXML(this);
            else
                return null;
        }

        //this function modifies the xmltextwriter to build the XML information
        //the minimum requirement is to Write the start and end element required for its own information
        //it need not write a document start type (its proper to do so though for a valid xml formal)
        //It should however call its child objects to propogate their data 
        //return false in case of error
        internal virtual bool BuildChainedXML(ref XmlTextWriter xmlw)
        {
            // Only builders derived from dmResultBaseXMLBuilder support writing into a shared
            // writer; any other builder makes the cast give null and the call throw.
            IXMLBuilder xmlHelper;
            if (CreateXMLBuilder(out xmlHelper))
                return (xmlHelper as dmResultBaseXMLBuilder).BuildXML(ref xmlw, this);
            else
                return false;
        }

        /// <summary>
        /// instantiates the correct builder object and calls it to parse the XML string
        /// </summary>
        /// <param name="xmlText"></param>
        /// <returns>returns boolean whether the parsing went thru fine or not</returns>
        public virtual bool ParseXML(string xmlText)
        {
            IXMLParser xmlHelper;
            object o = this;
            // The base CreateXMLParser returns false, so a node type without its own parser always
            // fails to parse.
            return CreateXMLParser(out xmlHelper) && xmlHelper.ParseXML(xmlText, ref o);
        }

        internal virtual bool ParseXML(ref XmlTextReader xmlr)
        {
            IXMLParser xmlHelper;
            object o = this;
            return CreateXMLParser(out xmlHelper) && (xmlHelper as dmResultBaseXMLParser).ParseXML(ref xmlr, ref o);
        }

        //create the XML Helper class, this has nothing to do with validation of the structure
        protected virtual bool CreateXMLBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new dmResultBaseXMLBuilder();
             return xmlbuilder != null;
        }

        protected virtual bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = null;
            return false;
        }

        //this will be checked before adding the current structure to the parent
        protected virtual bool ValidatePrivateData()
        {
            return true;
        }

        //called when adding a new structure, will be used for validation of the
        //structure being added against the its child data
        protected virtual ValidationReturnTypes ValidateAgainstChildData(IdmResultSetBase resultStructure, bool modifyRequest)
        {
            // By default no child is accepted; a subclass must override this to allow children.
            return ValidationReturnTypes.error;
        }

        //called for some kind of getresultstructure API to figure out which kind of Objects we will handle...
        //that is which kind of objects or can they be multiple or should they be single instances
        protected virtual bool IsMultipleSubNodeType(string nodeTypeString)
        {
            return false;
        }

        internal virtual bool IsOptionalSubNode(Type nodeType)
        {
            return false;
        }

        //	members
        //
        protected ArrayList _nodeCollection;
    } // dmResultBase
}
