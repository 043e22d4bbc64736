using System;

namespace DM2WebLib
{
    /// <summary>
    /// Class allows us to override the streams behaviour.
    /// it takes on backing stream which essentially it passes all the stream method calls.
    /// Also some logging is done.  One caveat to keep in mind is that this stream can NOT be seeked.
    /// </summary>
    public class CVHttpStream : CVStream
    {
        /// <summary>
        /// Owned by this stream and closed together with it.
        /// </summary>
        protected System.Net.HttpWebResponse webResponse;

        /// <summary>
        /// A null or empty name becomes "HttpStream". The base constructor starts the idle timer
        /// before inStream is assigned below.
        /// </summary>
        public CVHttpStream(System.Net.HttpWebResponse resp, string streamName) : base(string.IsNullOrEmpty(streamName) ? "HttpStream" : streamName)
        {
            if (resp == null)
            {
                throw new Exception("HttpWebResponse is invalid/null");
            }

            this.webResponse = resp;
            this.inStream = this.webResponse.GetResponseStream();
        }

        /// <summary>
        /// Clean up method to close the stream when not being used
        /// </summary>
        public override void Close()
        {
            // The base closes the response stream and stops the timer; only then is the response
            // closed.
            base.Close();
            if (webResponse != null)
            {
                webResponse.Close();
            }
        }

    }//End of CVHttpStream class
}//End of Namespace
