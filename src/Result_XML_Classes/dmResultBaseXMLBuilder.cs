using System.Xml;
using System.IO;
using System.Text;

// ReSharper disable CheckNamespace
namespace DM2WebLib.Result_XML_Classes
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// this class ensures that common implementation for all common parts 
    /// of the xml builder are put up only on the individual overrides
    /// </summary>
    public class dmResultBaseXMLBuilder : IXMLBuilder
    {
        //  methods
        public string BuildXML(IdmQueryBase queryStructure)
        {
            return null;
        }

        /// <summary>
        /// Returns null if any node fails to build. Output is UTF-8 and read back from the stream
        /// start, so the result is the full document with its XML declaration.
        /// </summary>
        public string BuildXML(IdmResultSetBase resultStructure)
        {
            var writeStream = new MemoryStream();

            var xmlw = new XmlTextWriter(writeStream, Encoding.UTF8);

            xmlw.WriteStartDocument(false);

            if (!BuildXML(ref xmlw, resultStructure))
            {
                return null;
            }

            xmlw.Flush();

            writeStream.Seek(0, SeekOrigin.Begin);

            var sr = new StreamReader(writeStream, Encoding.UTF8);

            return sr.ReadToEnd().ToString();
        }

        /// <summary>
        /// Steps run in fixed order: type check, open element, attributes, children, close.
        /// Attributes must be written before any child, or the writer rejects them.
        /// </summary>
        internal bool BuildXML(ref XmlTextWriter xmlw, IdmResultSetBase resultStructure)
        {
            if (!CheckCorrectNodeType(resultStructure))
            {
                return false;
            }

            if (!StartThisNode(ref xmlw))
            {
                return false;
            }

            if (!PopulateThisNode(ref xmlw, resultStructure))
            {
                return false;
            }

            if (!PopulateSubNodes(ref xmlw, resultStructure))
            {
                return false;
            }

            if (!CloseThisNode(ref xmlw))
            {
                return false;
            }

            xmlw.Flush();

            return true;
        }

        //what is the type of the node, to be overridded
        protected virtual bool CheckCorrectNodeType(IdmResultSetBase resultStructure)
        {
            return false;
        }

        /// <summary>
        /// Start the current node
        /// </summary>
        /// <param name="xmlw"></param>
        /// <returns>true, if suceeded and false otherwise</returns>
        protected virtual bool StartThisNode(ref XmlTextWriter xmlw)
        {
            return false;
        }

        /// <summary>
        /// closing the current node
        /// </summary>
        /// <param name="xmlw"></param>
        /// <returns>true, if sucess and false otherwise</returns>
        protected virtual bool CloseThisNode(ref XmlTextWriter xmlw)
        {
            return false;
        }

        //called to just write the attributes for the current node
        protected virtual bool PopulateThisNode(ref XmlTextWriter xmlw,
                                                IdmResultSetBase resultStructure)
        {
            return false;
        }

        //called to start all the subnodes
        protected virtual bool PopulateSubNodes(ref XmlTextWriter xmlw,
                                                IdmResultSetBase resultStructure)
        {
            return false;
        }
    }
} // DM2WebLib
