using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DM2WebLib
{
    public static class XMLHelper
    {
        /// <summary>
        /// The object as XML (no declaration), for logging; a type the serializer refuses is
        /// written with ToString().
        /// </summary>
        public static string encode(object obj)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                using (StringWriter text = new StringWriter())
                using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    serializer.Serialize(writer, obj);
                    writer.Flush();
                    return text.ToString();
                }
            }
            catch (System.InvalidOperationException)
            {
                return obj.ToString();
            }
        }
    }
}
