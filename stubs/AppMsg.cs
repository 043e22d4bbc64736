// Stand-in for the AppMsg message assembly: central-index items and download-center packages with
// their name/value property lists.
using System.Collections.Generic;

namespace AppMsg
{
    public class NameValueMap
    {
        public string name;
        public string value;
        public List<string> values;
    }

    public class NameValueMaps
    {
        public List<NameValueMap> nameValues;
    }

    public class CVCentralIndexItem
    {
        public NameValueMaps customProperties;
    }

    public class DCArgNameValue
    {
        public string name;
        public string value;
    }

    public class DCProperties
    {
        public List<DCArgNameValue> extraProperties;
    }

    public class DCPackage
    {
        public DCProperties extraPropContainer;
    }
}
