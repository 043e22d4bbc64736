/*
 * Thin wrappers give fixed names to a string comparison mode, UTC-to-zone conversion and stream
 * closing, and add extension methods that set the length and timeout of a web request.
 */
using System;
using System.IO;
using System.Net;

namespace CvDotNetCoreStub
{
    public class CvStringComparison
    {
        public static StringComparison InvariantCultureIgnoreCase 
        {         get { return StringComparison.InvariantCultureIgnoreCase; } }
    }

    public class CvTimeZoneInfo
    {
        public static DateTime ConvertTimeFromUtc(DateTime dateTime, TimeZoneInfo destinationTimeZone)
        {
            // Follows TimeZoneInfo rules, so a dateTime whose Kind is Local throws
            // ArgumentException.
            return TimeZoneInfo.ConvertTimeFromUtc(dateTime, destinationTimeZone);
        }
    }

    public abstract class CvStubStream : Stream
    {
        /// <summary>
        /// Only calls the base close; derived streams get an override point here.
        /// </summary>
        public override void Close()
        {
            base.Close();
        }
    }
}

namespace System.Net
{

    public static class HttpWebRequestExtension
    {
        public static void SetContentLength(this HttpWebRequest req, int length)
        {
            req.ContentLength = length;
        }

        public static void SetTimeOut(this HttpWebRequest req, int timeout)
        {
           // Timeout is in milliseconds, so 5000 means five seconds.
           req.Timeout = timeout;
        }
    }

    public static class WebRequestExtension
    {
        public static void SetTimeOut(this WebRequest req, int timeout)
        {
            req.Timeout = timeout;
        }
    }

}
