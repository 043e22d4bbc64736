/*
 * Writes a Tag as a tag element with id and userId attributes and no child elements.
 */
namespace DM2WebLib.Result_XML_Classes
{
    class TagXMLBuilder : dmResultBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmResultSetBase resultStructure)
        {
            if (resultStructure.GetType().ToString() == typeof(Tag).ToString())
            {
                return true;
            }

            return false;
        }

        protected override bool StartThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement( "tag");
            return true;
        }


        protected override bool CloseThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref System.Xml.XmlTextWriter xmlw , IdmResultSetBase resultStructure)
        {
            Tag parentInformation;

            parentInformation = resultStructure as Tag;

            if (parentInformation == null)
            {
                return false;
            }

            // TagID is written under the name id, which TagXMLParser maps back to TagID.
            xmlw.WriteAttributeString("id", parentInformation.TagID);
            xmlw.WriteAttributeString("userId", parentInformation.UserID);
            
            return true;
        }

        protected override bool PopulateSubNodes(ref System.Xml.XmlTextWriter xmlw, IdmResultSetBase resultStructure)
        {            
            return true;
        }
    }
}
