/*
 * Builds a multipart/form-data request body from a dictionary of named values and posts it over
 * HTTP, returning the status code and the response text. MultipartFormDataPost makes a random
 * boundary, GetMultipartFormData serialises every entry into one byte array using that boundary,
 * and PostForm sends the array with a matching Content-Type and Content-Length. Entries whose
 * value is a MultiPartFileParameter become file parts with raw bytes; every other value becomes a
 * text part. The static RequestTimeout is read on each post and shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using DM2WebLib.Utils;

namespace DM2WebLib.RestUtil
{
    /// <summary>
    /// Value type that GetMultipartFormData recognises: a dictionary entry holding one of these is
    /// written as a file part instead of a text part, and File must be non-null because its Length
    /// is read when the bytes are copied.
    /// </summary>
    public class MultiPartFileParameter
    {
        /// <summary>
        /// FileName and ContentType stay null here, so the part falls back to the parameter key as
        /// its filename and to application/octet-stream as its type.
        /// </summary>
        public MultiPartFileParameter(byte[] file) : this(file, null)
        {
        }

        public MultiPartFileParameter(byte[] file, string filename) : this(file, filename, null)
        {
        }

        public MultiPartFileParameter(byte[] file, string filename, string contenttype)
        {
            File = file;
            FileName = filename;
            ContentType = contenttype;
        }

        public byte[] File { get; set; }

        public string FileName { get; set; }

        public string ContentType { get; set; }
    }

    public static class MultiPartForm
    {
        private static readonly Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Milliseconds applied to every request from any caller; 0 leaves the HttpWebRequest
        /// default timeout in place.
        /// </summary>
        public static int RequestTimeout;

        /// <summary>
        /// Builds the body first and then posts it, so the boundary inside the body and the one in
        /// the Content-Type header are always the same string.
        /// </summary>
        public static int MultipartFormDataPost(string postUrl, string userAgent, Dictionary<string, object> postParameters, out string responseFromServer)
        {
            // Format N gives 32 hex digits with no hyphens, so the boundary is ten dashes followed
            // by those digits; being random, it is unlikely to appear inside uploaded file bytes.
            string formDataBoundary = string.Format("----------{0:N}", Guid.NewGuid());
            string contentType = "multipart/form-data; boundary=" + formDataBoundary;

            byte[] formData = GetMultipartFormData(postParameters, formDataBoundary);

            return PostForm(postUrl, userAgent, contentType, formData, out responseFromServer);
        }

        private static int PostForm(string postUrl, string userAgent, string contentType, byte[] formData, out string responseFromServer)
        {
            var evLogger = LogUtil.getLogger();
            // At log level 4 or above the whole body is decoded as UTF-8 and logged, file bytes
            // included.
            if (evLogger.GetLogLevel() >= 4)
            {
                evLogger.DebugLvl("MultiPartForm:PostForm", 4, "Firing request to service at URL: {0}", postUrl);
                evLogger.DebugLvl("MultiPartForm:PostForm", 4, encoding.GetString(formData));
            }
            // For a URL whose scheme does not produce an HttpWebRequest, the as-cast yields null
            // and the exception below is thrown before anything is sent.
            HttpWebRequest request = WebRequest.Create(postUrl) as HttpWebRequest;

            if (request == null)
            {
                throw new NullReferenceException("request is not a http request");
            }

            // Set up the request properties
            request.Method = "POST";
            request.ContentType = contentType;
            request.UserAgent = userAgent;
            // A new container per call means cookies set by the server are not carried into later
            // posts.
            request.CookieContainer = new CookieContainer();
            // The declared length must equal the number of bytes written below, or the request is
            // rejected before completion.
            request.ContentLength = formData.Length;
            if (RequestTimeout != 0)
            {
                request.Timeout = RequestTimeout;
            }

            // Send the form data to the request.

            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(formData, 0, formData.Length);
                requestStream.Close();
            }

            int resultCode = -1;

            // HttpWebRequest.GetResponse throws WebException for error statuses, so the -1 initial
            // value is overwritten whenever a response object is obtained.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                resultCode = (int)response.StatusCode;
                StreamReader sr = new StreamReader(response.GetResponseStream());
                responseFromServer = sr.ReadToEnd();
            }

            return resultCode;
        }

        /// <summary>
        /// Writes each entry as "--boundary", a Content-Disposition header, a blank line and the
        /// value, with a CRLF between entries; for a single text entry a=1 the body is
        /// "--B\r\nContent-Disposition: form-data; name=\"a\"\r\n\r\n1" followed by the footer.
        /// </summary>
        private static byte[] GetMultipartFormData(Dictionary<string, object> postParameters, string boundary)
        {
            Stream formDataStream = new System.IO.MemoryStream();
            bool needsCLRF = false;

            foreach (var param in postParameters)
            {
                // Add a CRLF to allow multiple parameters to be added.
                // Skip it on the first parameter, add it to subsequent parameters.
                if (needsCLRF)
                    formDataStream.Write(encoding.GetBytes("\r\n"), 0, encoding.GetByteCount("\r\n"));

                needsCLRF = true;

                // File parts get an extra filename and Content-Type header line, and their bytes
                // are copied without any text encoding.
                if (param.Value is MultiPartFileParameter)
                {
                    MultiPartFileParameter fileToUpload = (MultiPartFileParameter)param.Value;

                    // Add just the first part of this param, since we will write the file data directly to the Stream
                    string header = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\"\r\nContent-Type: {3}\r\n\r\n",
                        boundary,
                        param.Key,
                        fileToUpload.FileName ?? param.Key,
                        fileToUpload.ContentType ?? "application/octet-stream");

                    formDataStream.Write(encoding.GetBytes(header), 0, encoding.GetByteCount(header));

                    // Write the file data directly to the Stream, rather than serializing it to a string.
                    formDataStream.Write(fileToUpload.File, 0, fileToUpload.File.Length);
                }
                else
                {
                    // The value is inserted through string.Format, so it is written as its
                    // ToString() text, and a null value becomes an empty part body.
                    string postData = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}",
                        boundary,
                        param.Key,
                        param.Value);
                    formDataStream.Write(encoding.GetBytes(postData), 0, encoding.GetByteCount(postData));
                }
            }

            // Add the end of the request.  Start with a newline
            string footer = "\r\n--" + boundary + "--\r\n";
            // The trailing "--" after the boundary marks the last part; an empty dictionary
            // produces a body consisting of this footer alone.
            formDataStream.Write(encoding.GetBytes(footer), 0, encoding.GetByteCount(footer));

            // Dump the Stream into a byte[]
             formDataStream.Position = 0;
            // The MemoryStream position is reset to 0 above so this single Read copies the whole
            // stream from the start.
            byte[] formData = new byte[formDataStream.Length];
            formDataStream.Read(formData, 0, formData.Length);
            formDataStream.Close();

            return formData;
        }
    }
}
