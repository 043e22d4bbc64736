/*
 * Root node of a search response that holds one ProccessingInformation and one ResultItems child,
 * both required. It creates ResultSetXMLBuilder and ResultSetXMLParser for XML output and input,
 * and accepts no other child types.
 */
using System;

namespace DM2WebLib.Result_XML_Classes
{
    [Serializable]
    public class ResultSet : dmResultBase 
    {

        /// <summary>
        /// The builder is created with new and cannot be null, so this always returns true.
        /// </summary>
        protected override bool CreateXMLBuilder(out IXMLBuilder xmlbuilder)
        {
            ResultSetXMLBuilder resultSetBuilder;

            resultSetBuilder = new ResultSetXMLBuilder();

            xmlbuilder = resultSetBuilder;

            if (xmlbuilder != null)
            {
                return true;
            }


            // Can never come to this place
            return false;
        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            ResultSetXMLParser resultSetParser;

            resultSetParser = new ResultSetXMLParser();
            xmlParser = resultSetParser;

            return true;
        }

   

        protected override bool ValidatePrivateData()
        {
            return true;
        }

        /// <summary>
        /// Only ProccessingInformation and ResultItems children are acceptable; any other type
        /// returns error.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmResultSetBase resultStructure , bool modifyRequest)
        {
            
            string typeName;

            typeName = resultStructure.GetType().ToString();


            if (typeName == typeof(ProccessingInformation).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }

            if (typeName == typeof(ResultItems).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }
            
            return ValidationReturnTypes.error;
        }

        /// <summary>
        /// Both known children are required, so the builder throws when either is absent; every
        /// other type counts as optional.
        /// </summary>
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            if (nodeType == typeof(ProccessingInformation))
            {
                return false;
            }


            if (nodeType == typeof(ResultItems))
            {
                return false;
            }


            return true;
        }
    }
}
