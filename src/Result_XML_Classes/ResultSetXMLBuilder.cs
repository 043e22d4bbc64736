/*
 * Writes a ResultSet as the DM2ContentIndexing_SearchResponse root element with no attributes of
 * its own apart from the xsi namespace declaration. PopulateSubNodes writes the processing
 * information first and the result items second, delegating each to its own BuildChainedXML.
 */
using System;

namespace DM2WebLib.Result_XML_Classes
{
    class ResultSetXMLBuilder : dmResultBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmResultSetBase resultStructure)
        {

            if (resultStructure.GetType().ToString() == typeof(ResultSet).ToString())
            {
                return true;
            }

            return false;
        }

        protected override bool StartThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            // The xsi prefix is declared on the root so descendants can use it.
            xmlw.WriteStartElement( "DM2ContentIndexing_SearchResponse");
            xmlw.WriteAttributeString("xmlns:xsi" , "http://www.w3.org/2001/XMLSchema-instance");
            return true;
        }

        protected override bool CloseThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref System.Xml.XmlTextWriter xmlw, IdmResultSetBase resultStructure)
        {
            return true;
        }

        /// <summary>
        /// Returns false when the structure is not a ResultSet or a child fails to build; since
        /// ResultSet marks both children required, a missing one throws InvalidOperationException.
        /// </summary>
        protected override bool PopulateSubNodes(ref System.Xml.XmlTextWriter xmlw, IdmResultSetBase resultStructure)
        {
            ResultSet parentInformation;
            ProccessingInformation proccessingInformation;
            ResultItems resultItems;


            parentInformation = resultStructure as ResultSet;
            
            if (parentInformation == null)
            {
                return false;
            }
                        
            // Lookups use the full type name string as the node key.
            proccessingInformation = parentInformation.GetNode(typeof(ProccessingInformation).ToString()) as ProccessingInformation;

            if (proccessingInformation == null)
            {
                if (parentInformation.IsOptionalSubNode(typeof(ProccessingInformation)) == false)
                {
                    throw new InvalidOperationException("Node information not right");
                }
            }
            else
            {
                if (proccessingInformation.BuildChainedXML(ref xmlw) == false)
                {
                    return false;
                }
            }

            resultItems = parentInformation.GetNode(typeof(ResultItems).ToString()) as ResultItems;

            if (resultItems == null)
            {
                if (parentInformation.IsOptionalSubNode(typeof(ResultItems)) == false)
                {
                    throw new InvalidOperationException("Node information not right");
                }
            }
            else
            {
                if (resultItems.BuildChainedXML(ref xmlw) == false)
                {
                    return false;
                }
            }
                        
          return true;
        }
    }
}
