/*
 * Writes a Security node as a security element whose only content is the fileOwner attribute; it
 * has no child elements.
 */
namespace DM2WebLib.Result_XML_Classes
{
   class SecurityXMLBuilder : dmResultBaseXMLBuilder 
    {
        protected override bool CheckCorrectNodeType(IdmResultSetBase resultStructure)
        {
            if (resultStructure.GetType().ToString() == typeof(Security).ToString())
            {
                return true;
            }

            return false;
        }

        protected override bool StartThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement( "security");
            return true;
        }

        protected override bool CloseThisNode(ref System.Xml.XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref System.Xml.XmlTextWriter xmlw , IdmResultSetBase resultStructure)
        {
            Security parentInformation;

            parentInformation = resultStructure as Security;

            if (parentInformation == null)
            {
                return false;
            }

            // A null FileOwner is passed straight to WriteAttributeString.
            xmlw.WriteAttributeString("fileOwner", parentInformation.FileOwner);
            
            return true;
        }

        protected override bool PopulateSubNodes(ref System.Xml.XmlTextWriter xmlw, IdmResultSetBase resultStructure)
        {            
            return true;
        }
    }
}
