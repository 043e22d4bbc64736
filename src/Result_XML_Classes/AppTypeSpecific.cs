using System;

// ReSharper disable CheckNamespace
namespace DM2WebLib.Result_XML_Classes
// ReSharper restore CheckNamespace
{
    //		<xsd:element name="appSpecific">
    //			<xsd:complexType>
    //				<xsd:sequence>
    //					<xsd:element name="eMail" minOccurs="0" maxOccurs="1">
    //						<xsd:complexType>
    //							<xsd:attribute name="mailbox" use="required" />
    //							<xsd:attribute name="subject" use="required" />
    //							<xsd:attribute name="recievetime" use="required" />
    //							<xsd:attribute name="links" use="required" />
    //							<xsd:attribute name="linkowners" use="required" />
    //							<xsd:attribute name="attachedto" use="required" />
    //							<xsd:attribute name="attachments" use="required" />
    //							<xsd:attribute name="to" />
    //							<xsd:attribute name="from" />
    //							<xsd:attribute name="cc" />
    //							<xsd:attribute name="bcc" />
    //							<xsd:attribute name="smtpto" />
    //							<xsd:attribute name="smtpfrom" />
    //							<xsd:attribute name="smtpcc" />
    //							<xsd:attribute name="smtpbcc" />
    //							<xsd:attribute use="required" name="attachmentname" />
    //							<xsd:attribute name="messageflags" use="required" />
    //						</xsd:complexType>
    //					</xsd:element>
    //				</xsd:sequence>
    //			</xsd:complexType>
    //		</xsd:element>

    [Serializable]
    public class AppTypeSpecific : dmResultBase
    {
        //	methods
        //
        protected override bool CreateXMLBuilder(out IXMLBuilder xmlbuilder)
        {
            // A constructor never returns null, so this result is always true.
            xmlbuilder = new AppTypeSpecificXMLBuilder();
            return xmlbuilder != null;
        }

        protected override bool CreateXMLParser(out IXMLParser xmlParser)
        {
            xmlParser = new AppTypeSpecificXMLParser();
            return true;
        }

        protected override bool ValidatePrivateData()
        {
            return true;
        }

        /// <summary>
        /// Only EMail may be added as a child of this node; any other type is rejected.
        /// </summary>
        protected override ValidationReturnTypes ValidateAgainstChildData(IdmResultSetBase resultStructure, 
                                                                          bool modifyRequest)
        {
            // Types are compared by their full names, so a subclass of EMail does not match.
            if (resultStructure.GetType().ToString() == typeof(EMail).ToString())
            {
                return ValidationReturnTypes.acceptable;
            }
            else
            {
                return ValidationReturnTypes.error;
            }
        }

        /// <summary>
        /// Every child type except EMail counts as optional, so a missing EMail is treated as an
        /// error when building.
        /// </summary>
        internal override bool IsOptionalSubNode(Type nodeType)
        {
            return nodeType != typeof (EMail);
        }

    }
} // DM2WebLib
