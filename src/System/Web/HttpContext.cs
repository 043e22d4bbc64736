/*
 * Declares HttpContext so that dependent code compiles, but reading or setting any member throws
 * NotImplementedException at run time.
 */
using System;
namespace System.Web
{
    //Stub class
    public class HttpContext
    {
        public static HttpContext Current { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public HttpRequest Request { get { 
            throw new NotImplementedException();
        }
        }
    }
}
