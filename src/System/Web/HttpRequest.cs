/*
 * Declares HttpRequest, whose ServerVariables property throws NotImplementedException when read.
 */
using System;
using System.Collections.Specialized;

namespace System.Web
{
    public class HttpRequest
    {
        public NameValueCollection ServerVariables{ get { throw new NotImplementedException();} }
    }
}
