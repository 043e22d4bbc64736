/*
 * Builds an HTTP request body in application/x-www-form-urlencoded form from key/value pairs. The
 * constructor passes the pairs to GetContentByteArray, which URL-encodes each key and value, joins
 * them as key=value pairs separated by '&', and turns the text into bytes. The base
 * ByteArrayContent stores those bytes, and the content-type header is set afterwards.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace DM2WebLib
{
    public class CustomFormUrlEncodedContent : ByteArrayContent
    {
        #region internal fields

        internal static readonly System.Text.Encoding DefaultHttpEncoding;

        #endregion internal fields

        #region Constructors

        static CustomFormUrlEncodedContent()
        {
            // Code page 28591 is ISO-8859-1, a single-byte encoding. The URL-encoded text it
            // receives is ASCII, so each character becomes exactly one byte.
            DefaultHttpEncoding = Encoding.GetEncoding(28591);
        }

        public CustomFormUrlEncodedContent(
            IEnumerable<KeyValuePair<string, string>> nameValueCollection)
            : base(GetContentByteArray(nameValueCollection))
        {
            this.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
        }

        #endregion Constructors

        #region Private helpers

        private static byte[] GetContentByteArray(
            IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            if (nameValueCollection == null)
            {
                throw new ArgumentNullException("nameValueCollection");
            }
            StringBuilder stringBuilder = new StringBuilder();
            foreach (KeyValuePair<string, string> current in nameValueCollection)
            {
                // The '&' goes only before the second and later pairs. An empty collection gives a
                // zero-length body.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append('&');
                }
                stringBuilder.Append(CustomFormUrlEncodedContent.Encode(current.Key));
                stringBuilder.Append('=');
                stringBuilder.Append(CustomFormUrlEncodedContent.Encode(current.Value));
            }
            return CustomFormUrlEncodedContent.DefaultHttpEncoding.GetBytes(stringBuilder.ToString());
        }

        /// <summary>
        /// A null or empty key or value becomes an empty string. For example, [("q","a
        /// b"),("n",null)] produces "q=a+b&amp;n=".
        /// </summary>
        private static string Encode(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }
            return WebUtility.UrlEncode(data).Replace("%20", "+");
        }

        #endregion Private helpers
    }
}
