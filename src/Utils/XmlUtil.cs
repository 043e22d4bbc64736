using System.Xml;

namespace DM2WebLib.Utils
{
    public class XmlUtil
    {
        /// <summary>
        /// This method will create a document of type xmldocuemnt. It also checks if the
        /// LOG_WCF_DIAGNOSTIC is true then logs the document with log level 20.
        /// </summary>
        /// <param name="xml">Xml formatted string.</param>
        /// <returns>XmlDocument.</returns>
        public static XmlDocument PrepareXmlDocument(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops external entities and DTDs from being fetched while parsing.
            doc.XmlResolver = null;
            // The raw XML is logged at level 20 only when the diagnostic flag is on.
            if (LogUtil.getLogger().IsLOG_WCF_DIAGNOSTIC)
            {
                LogUtil.getLogger().DebugLvl("XmlUtil::PrepareXmlDocument()", 20, "Parsing XML:");
                LogUtil.getLogger().DebugLvl("XmlUtil::PrepareXmlDocument()", 20, xml);
            }
            doc.LoadXml(xml);
            LogUtil.getLogger().DebugLvl("XmlUtil::PrepareXmlDocument()", 3, "XML Document prepared for processing.");
            return doc;
        }

        public static string GetDataContractAssemblyName()
        {
            return "CVIMWSDataContractStandard";
        }
    }
}
