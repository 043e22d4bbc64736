using System;
using System.Xml;
using DM2WebLib.Utils;

namespace DM2WebLib.Query_XML_Classes
{
    /// <summary>
    /// This is the actual Key XML searchQuery class
    /// 
    /// </summary>
    public class DM2Search : dmQueryBase
    {
        /// <summary>
        /// Checks whether this structure can have an IqueryBase derived child of the type passed in.
        /// If the type is allowed, then return ValidationReturnTypes.acceptable
        /// </summary>
        /// <param name="queryStructure"></param>
        /// <param name="modifyRequest"></param>
        /// <returns></returns>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmQueryBase queryStructure, bool modifyRequest)
        {
            //we want to support multiple children of CommonField instance
            if (queryStructure.GetType().ToString() == typeof(DM2Search).ToString())
            {
                // A nested DM2Search child is also accepted.
                return ValidationReturnTypes.acceptable;
            }
            // Types are compared by their full-name strings, so derived types of the allowed
            // classes fail this check.
            if (queryStructure.GetType().ToString() == typeof(CommonFields).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }
            if (queryStructure.GetType().ToString() == typeof(AppTypeAdvanced).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }
            if (queryStructure.GetType().ToString() == typeof(CommonFieldsAdminComp).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }
            return ValidationReturnTypes.error;
        }
        /// <summary>
        /// This method instantiates the writer object that will be used to build the XML for this class.
        /// </summary>
        /// <param name="xmlbuilder"></param>
        /// <returns></returns>
        protected override bool CreateQueryBuilder(out IXMLBuilder xmlbuilder)
        {
            xmlbuilder = new DM2SearchXMLBuilder();
            // This is always true after a new expression.
            if (xmlbuilder != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// If XML like the one being output by the XML builder class, this method shall help in 
        /// parsing that XML
        /// </summary>
        /// <param name="xmlParser"></param>
        /// <returns></returns>
        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new DM2SearchXMLParser();
            if (xmlParser != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Override this method to confirm all required conditions are there for XML to be constructed successfully
        /// </summary>
        /// <returns></returns>
        protected override bool ValidatePrivateData()
        {
            //Return true if all data iin place otherwise return false
            return true;
        }
        /// <summary>
        /// This method indicates to the framework if we can have multiple children of a particular type this node.
        /// If multiple nodes of this type are permitted then implement this method to return "true" for that node type otherwise "false"
        /// </summary>
        /// <param name="nodeTypeString">type of sub child that needs processing</param>
        /// <returns></returns>
        protected override bool IsMultipleSubNodeType(string nodeTypeString)
        {
            return false;
        }

        internal override bool IsOptionalSubNode(Type nodeType)
        {
            // IsOptionalSubNode compares Type objects directly, while the other checks compare
            // type-name strings.
            if (nodeType == typeof(CommonFields)) //The node is not optional it MUST occur exactly once
            {
                return false;
            }
            if (nodeType == typeof(AppTypeAdvanced)) //The node is optional, it can be 0 or 1 times
            {
                return true;
            }
            if (nodeType == typeof(CommonFieldsAdminComp)) //The node is optional, it can be 0 or 1 times
            {
                return true;
            }

            // Any type not listed is treated as optional.
            return true;
        }

        /// <summary>
        /// Query source used for the current query request - web/galaxy
        /// </summary>
        public FastRequestSource QuerySource
        {
            get
            {
                // This returns none when no CommonFields child has been added yet.
                CommonFields commFields = GetNode(typeof(CommonFields).ToString()) as CommonFields;
                if (commFields != null)
                    return commFields.QuerySource;
                else
                    return FastRequestSource.none;
            }
        }
    }

    /// <summary>
    /// This class is called by the dmQueryBaseXMLBuilder class to build individual sections of the XML
    /// It becomes, in a way, the content filler for a specific XML section/node 
    /// </summary>
    public class DM2SearchXMLBuilder : dmQueryBaseXMLBuilder
    {
        /// <summary>
        /// This method is given an object of a type that the caller wants 
        /// XML to be constructed in. If the object passed in matches 
        /// this class type name proceed with XML construction otherwise 
        /// return false
        /// </summary>
        /// <param name="queryStructure"></param>
        /// <returns></returns>
        protected override bool CheckCorrectNodeType(IdmQueryBase queryStructure)
        {
            //ALL THE BELOW CODE IS THE SAME FOR ALL QUERY STRUCTURES.
            //ADD NEW CODE IN PopulateThisNode() METHOD TO CHECK THE CORRECT QUERY STRUCTURE IS ACTUALLY PASSED IN 
            if (queryStructure.GetType().ToString() == typeof(DM2Search).ToString())
                return true;
            else
                return false;
        }
        /// <summary>
        /// Sets the root element for this type of query in the XML
        /// </summary>
        /// <param name="xmlw"></param>
        /// <returns></returns>
        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {

            xmlw.WriteStartElement("DM2ContentIndexing_SearchRequest");
            return true;
        }
        /// <summary>
        /// Close the root node
        /// </summary>
        /// <param name="xmlw"></param>
        /// <returns></returns>
        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }
        /// <summary>
        /// If the object passed in can be converted to this type of class
        /// simply call this type of class function to build its XML
        /// </summary>
        /// <param name="xmlw"></param>
        /// <param name="queryStructure"></param>
        /// <returns></returns>
        protected override bool PopulateThisNode(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            //This class has no attributes
            return true;
        }
        /// <summary>
        /// If the object passed in can be converted to this type of class
        /// create XML output nodes for all sub-nodes that need to be created
        /// </summary>
        /// <param name="xmlw"></param>
        /// <param name="queryStructure"></param>
        /// <returns></returns>
        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw, IdmQueryBase queryStructure)
        {
            DM2Search dm2search = queryStructure as DM2Search;
            if (dm2search == null)
            {
                return false;
            }

            //There should only be a single CommonFields node.
            //Test that and build the node
            CommonFields commFields = dm2search.GetNode(typeof(CommonFields).ToString()) as CommonFields;
            if (commFields == null)
            {
                if (dm2search.IsOptionalSubNode(typeof(CommonFields)) == false)
                {
                    // CommonFields is mandatory, so a request without one throws instead of
                    // producing XML.
                    throw new InvalidOperationException("Node information not right");
                }
                else
                {
                    //Don't do anything this is an optional node
                }
            }
            else if (commFields.BuildChainedXML(ref xmlw) == false)
            {
                // A CommonFields build failure returns false, while failures in the optional nodes
                // below throw.
                return false;
            }

            //There should only be a single AppTypeSpecific node.
            //Test that and build the node
            AppTypeAdvanced appTypeSpec = dm2search.GetNode(typeof(AppTypeAdvanced).ToString()) as AppTypeAdvanced;
            if (appTypeSpec == null)
            {
                if (dm2search.IsOptionalSubNode(typeof(AppTypeAdvanced)) == false)
                {
                    throw new InvalidOperationException("Node information not right");
                }
                else
                {
                    //Don't do anything this is an optional node
                }
            }
            else if (appTypeSpec.BuildChainedXML(ref xmlw) == false)
            {
                throw new ApplicationException("Error Building XML for AppTypeSpecific node");
            }

            //There should only be a single CommonFieldsAllUsers node.
            //Test that and build the node
            CommonFieldsAdminComp commFAllUsers = dm2search.GetNode(typeof(CommonFieldsAdminComp).ToString()) as CommonFieldsAdminComp;
            if (commFAllUsers == null)
            {
                if (dm2search.IsOptionalSubNode(typeof(CommonFieldsAdminComp)) == false)
                {
                    throw new InvalidOperationException("Node information not right");
                }
                else
                {
                    //Don't do anything this is an optional node
                }
            }
            else if (commFAllUsers.BuildChainedXML(ref xmlw) == false)
            {
                // This is the same message as for AppTypeAdvanced, so the message alone does not
                // tell which node failed.
                throw new ApplicationException("Error Building XML for AppTypeSpecific node");
            }

            //If we manage to reach here then everything was created ok.
            return true;
        }
    }
}
