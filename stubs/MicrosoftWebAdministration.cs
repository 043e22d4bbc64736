// Plain stand-in for Microsoft.Web.Administration (IIS, a host program): no application pools
// exist outside IIS.
using System.Collections.Generic;

namespace Microsoft.Web.Administration
{
    public class ServerManager
    {
        public ApplicationPoolCollection ApplicationPools { get; } = new ApplicationPoolCollection();
    }

    public class ApplicationPoolCollection : List<ApplicationPool>
    {
    }

    public class ApplicationPool
    {
        public string Name { get; set; }
        public long QueueLength { get; set; }
    }
}
