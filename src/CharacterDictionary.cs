using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace DM2WebLib
{
    /// <summary>
    /// Encodes a string once, at construction, for XML before it goes to search. It also offers
    /// static helpers that work against a fixed table of character codes.
    /// </summary>
    public class CharacterDictionary
    {
        private string _originalString;

        private string _encodedString;

        /// <summary>
        /// Holds data that maps a Unicode character (in a special range of characters) to it's equivalent 
        /// XML encoding. For various reasons, an exact XML encoding does not exist for these characters
        /// so we use a 'close' equivalent encoding.
        /// </summary>
        private static IDictionary<int, string> ENCODEMAP;

        // IMPORTANT: Constants used for processing a string through the XMLWriter. Do not Change.
        private const string SINGLEELEMENTNAME = "SingleElement";
        private const string SINGLEATTRIBUTENAME = "SingleAttribute";
        private const string ENTITYREFERENCEFORMAT = "&#{0};";

        /// <summary>
        /// The list of character codes that are to be filtered out by the GetXMLEncoding method.
        /// </summary>
        private static int[] UNICODECHARACTERCODES = new int[] {33, 34, 35,36,37,38,39,40,41,42,43,44,45,46,47,58,59,60,61,62,63,64,91,92,93,94,95,96,123,124,125,126};
        /// <summary>
        /// This member maps the special Unicode characters detailed above to the equivalent XML encoding.
        /// </summary>
        private static string[] XMLCHARACTERS = new string[] {"&#8217;"};

        public string EncodedString
        {
            get 
            { 
                return _encodedString; 
            }
        }

        /// <summary>
        /// The encoding runs here only, so EncodedString is fixed for the life of the instance.
        /// </summary>
        public CharacterDictionary(string origStr)
        {
            _originalString = origStr;

            _encodedString = this.GetXMLWriterEncodedString(_originalString);
        }

        /// <summary>
        /// This method is used to replace an encoding that is occurring because tamil booster sends
        /// the ' character in an incorrect data format.
        /// 
        /// The current XMLWriter implementation is changing the ' character to one of two different
        /// encodings that are not valid in the Solr XML Parser. Therefore we are using the lookup
        /// table above to make sure that they do. (Hack)
        /// </summary>
        public static string GetXMLEncoding(int key)
        {
            // The map is built on first use from UNICODECHARACTERCODES. Keys not in that list
            // return null, which callers treat as "no special encoding".
            if (CharacterDictionary.ENCODEMAP == null)
            {
                CharacterDictionary.ENCODEMAP = new Dictionary<int, string>();
                foreach (int i in CharacterDictionary.UNICODECHARACTERCODES)
                {
                    CharacterDictionary.ENCODEMAP.Add(i, string.Format(ENTITYREFERENCEFORMAT, i));
                }
            }

            if (CharacterDictionary.ENCODEMAP.TryGetValue(key, out string value))
            {
                return value;
            }
            // Default if the character is not contained in our dictionary.
            return null;
        }

        /// <summary>
        /// This method uses the XmlWriter, to perform the encoding done by the Given Info V7.6 F7 code.
        /// We need to do the encoding of the characters, before we ship them off to search. We use the following logic:
        /// 
        /// a) Write a Temp string to a stream using the XmlWritter.
        /// b) Oddly enough, the Writer adds some cruft into the stream. Grab the char[] of the encoded string from the
        /// stream, striping off the cruft. The struty of each generated string is uniform. Therefore parsing it back out
        /// is easily done. 
        /// 
        /// </summary>
        private string GetXMLWriterEncodedString(string inString)
        {
            // No WriteStartDocument call is made, so no XML declaration is emitted. Its quoted
            // attributes would otherwise be picked up by the quote search below.
            MemoryStream mSteam = new MemoryStream();

            XmlTextWriter writer = new XmlTextWriter(mSteam, Encoding.UTF8);

            writer.WriteStartElement(SINGLEELEMENTNAME);
            // The writer escapes quotes inside an attribute value, so the only raw double quotes
            // in the output are the pair around the value. For example, a&b is written as
            // SingleAttribute="a&amp;b" and comes back as a&amp;b.
            writer.WriteAttributeString(SINGLEATTRIBUTENAME, inString);
            writer.WriteEndElement();
            writer.Flush();
            mSteam.Seek(0, SeekOrigin.Begin);
            // The reader is given UTF8 to match the writer, so the text read back is decoded the
            // same way it was written.
            StreamReader reader = new StreamReader(mSteam, Encoding.UTF8);
            string preEncoded = reader.ReadToEnd();

            // The encoded bit resides between the first and last instance of double quotes. Strip it out!
            int firstSingleQuoteIndex = preEncoded.IndexOf('"');
            int lastSingleQuoteIndex = preEncoded.LastIndexOf('"');

            // The arguments are value, start index, length and capacity. An empty input has the
            // two quotes side by side, giving length 0 and an empty result.
            return new StringBuilder(preEncoded, firstSingleQuoteIndex + 1, lastSingleQuoteIndex - firstSingleQuoteIndex - 1, 
                lastSingleQuoteIndex - firstSingleQuoteIndex).ToString();
        }

        /// <summary>
        /// 
        /// Use GetXMLEncoding to convert the 'special' set of Tamil Unicode Characters
        /// <para>
        /// (Needed because tamil booster is sending these characters in odd formats sometimes. XML Writer
        /// can't figure what to do with them.)
        /// </para>
        /// <para>
        /// Okay, I agree that the following approach is kind of hackish. Sue me.
        /// </para>
        /// <para>
        /// We take a character, look it up in the Special table. If it's in the table we output the Equivalent
        /// encoding. IF it's not in the table, we let .NET handle the encoding. This has been tested with
        /// valid XML encodings, and with the equivalent encoded strings using XMLWriter.WriteAttribute, and
        /// produces equivalent results.
        /// </para>
        /// </summary>
        public static string EncodeSpecialUnicodeCharacters(string inString)
        {
            StringBuilder newString = new StringBuilder();
            string encodedChar = null;

            // A null input throws here and an empty input returns an empty string. Each char is
            // looked up by its numeric code.
            for (int i = 0; i < inString.Length; i++)
            {
                if ((encodedChar = GetXMLEncoding(inString[i])) == null)
                {
                    newString.Append(inString[i]);
                }
                else
                {
                    newString.Append(encodedChar);
                }
            }

            return newString.ToString();
        }

        /// <param name="inString">String to encode.</param>
        /// <returns>Encoded string value.</returns>
        private string ConvertNonAsciiToEntityReferences(string inString) 
        {
            StringBuilder entityString = new StringBuilder();
            string input = inString;
            foreach(char c in input)
            {
                int decimalCode = (int)c;
                // Each UTF-16 char above 127 becomes a decimal reference. For example, é (233)
                // becomes &#233;.
                if (decimalCode > 127) 
                {
                    //The number is formatted as a decimal string in the XML
                    //character reference.
                    entityString.Append(string.Format(ENTITYREFERENCEFORMAT, decimalCode.ToString()));
                 }
                else 
                {
                    entityString.Append(c);
                }                
            }
            return entityString.ToString();
        }

        /// <summary>
        /// Return a string from the passed string in which the Special Unicode Characters are replaced by
        /// the given character
        /// 
        /// This function is being used to eliminate and exception while querying.
        /// </summary>
        public static string ReplaceSpecialUnicodeCharacters(string inString, char replaceChar)
        {
            StringBuilder newString = new StringBuilder();

            // Every char found in the table becomes replaceChar, so the output always has the same
            // length as the input.
            for (int i = 0; i < inString.Length; i++)
            {
                if (GetXMLEncoding(inString[i]) != null)
                {
                    newString.Append(replaceChar);
                }
                else
                {
                    newString.Append(inString[i]);
                }
            }

            return newString.ToString();
        }
    }
}
