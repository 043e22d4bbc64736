/*
 * Writes an AppTypeSpecific result as an appSpecific element that wraps its single EMail node.
 * dmResultBaseXMLBuilder.BuildXML calls these overrides in a fixed order: type check, start tag,
 * attributes, sub nodes, end tag. Because nothing is written between the start tag and the sub
 * nodes, the appSpecific element carries no attributes and the eMail element is written inside it
 * by the same writer.
 */
using System;
using System.Xml;

// ReSharper disable CheckNamespace
namespace DM2WebLib.Result_XML_Classes
// ReSharper restore CheckNamespace
{
    //ensures that common implementation for all common parts of the xml builder are put
    //up only on the individual overrides
    public class AppTypeSpecificXMLBuilder : dmResultBaseXMLBuilder
    {
        protected override bool CheckCorrectNodeType(IdmResultSetBase resultStructure)
        {
            // The full type-name strings are compared, so an object of a class derived from
            // AppTypeSpecific fails this check and BuildXML returns false.
            return resultStructure.GetType().ToString() == typeof(AppTypeSpecific).ToString();
        }

        protected override bool StartThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteStartElement("appSpecific");
            return true;
        }

        protected override bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            xmlw.WriteEndElement();
            return true;
        }

        protected override bool PopulateThisNode(ref XmlTextWriter xmlw,
                                                 IdmResultSetBase resultStructure)
        {
            return true;
        }

        protected override bool PopulateSubNodes(ref XmlTextWriter xmlw,
                                                 IdmResultSetBase resultStructure)
        {
            
            var ats = resultStructure as AppTypeSpecific;
            if (ats == null)
                return false;

            // GetNode returns the first child whose type name matches, and AddResultStructure
            // allows only one EMail per parent.
            var email = ats.GetNode(typeof(EMail).ToString()) as EMail;
            if (email == null)
            {
                // AppTypeSpecific.IsOptionalSubNode returns false for EMail, so a missing EMail
                // throws here. It does not produce an empty appSpecific element.
                if (!ats.IsOptionalSubNode(typeof(EMail)))
                    throw new InvalidOperationException("Node information not right");
                else
                    return true;
            }
            // The EMail builder writes its element into this writer while the appSpecific start
            // tag is still open, so CloseThisNode closes appSpecific only after eMail is complete.
            if (!email.BuildChainedXML(ref xmlw))
            {
                return false;
            }

            return true;
        }
    }
} // DM2WebLib
