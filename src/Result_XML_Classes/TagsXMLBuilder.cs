/*
 * Writes a Tags node as a tags element with no attributes, followed by one tag element for each
 * Tag child in the order GetNodeList returns them. When no tags exist the element is written
 * empty.
 */
using System;

namespace DM2WebLib.Result_XML_Classes
{
    class TagsXMLBuilder : dmResultBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmResultSetBase resultStructure)
        {
            if (resultStructure.GetType().ToString() == typeof(Tags).ToString())
            {
                return true;
            }

            return false;
        }

        protected override bool StartThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement( "tags");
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

        protected override bool PopulateSubNodes(ref System.Xml.XmlTextWriter xmlw, IdmResultSetBase resultStructure)
        {
            Tags parentInformation;
            IdmResultSetBase[] tagList;
            

            parentInformation = resultStructure as Tags;

            if (parentInformation == null)
            {
                return false;
            }


            // GetNodeList returns every child stored under the Tag type name, or null when there
            // are none.
            tagList = parentInformation.GetNodeList(typeof(Tag).ToString());

            if (tagList == null)
            {
                // No Tags written, because No Tags present 
                // Still IsOptionalSubNode can be false
                if (parentInformation.IsOptionalSubNode(typeof(Tag)) == false)
                {
                     throw new InvalidOperationException("Node information not right");
                }
            }
            else
            {
                // Entries that are not Tag instances are skipped; the first Tag whose
                // BuildChainedXML fails stops the loop and returns false.
                foreach (IdmResultSetBase  chldNode in tagList)
                {
                    Tag tagInformation;
                    
                    tagInformation = chldNode as Tag;

                    if (tagInformation != null)
                    {
                        if (tagInformation.BuildChainedXML(ref xmlw) == false)
                        {
                            return false;
                        }
                    }
                }
            }
            return true;
        }
    }
}
