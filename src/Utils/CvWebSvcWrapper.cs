using System;
using System.Diagnostics;
using System.Linq;

namespace DM2WebLib.Utils
{
    public class CvWebSvcWrapper
    {
        /// <summary>
        /// Only an IIS worker process (w3wp) can report its pool's queue length. Everywhere else,
        /// and on any failure, the result is 1000.
        /// </summary>
        public static int GetCurrentRequestApplicationPoolQueueLength()
        {
            Process currentProcess = Process.GetCurrentProcess();
            if (currentProcess.ProcessName.Equals("w3wp", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    /*
                     * "https://github.com/mono/aspnetwebstack/blob/master/src/System.Web.Http.WebHost/Properties/AssemblyInfo.cs"
                     * it seems that the owin don't have Request object, but some server variables, such as APP_POOL_ID, also locate in there
                     * */
                    string appPoolName = System.Web.HttpContext.Current.Request.ServerVariables["APP_POOL_ID"];
                    // The server variable may be empty, so the process environment variable is
                    // read next.
                    if (string.IsNullOrEmpty(appPoolName))
                    {
                        appPoolName = Environment.GetEnvironmentVariable("APP_POOL_ID", EnvironmentVariableTarget.Process);
                    }

                    if (!string.IsNullOrEmpty(appPoolName))
                    {
                        Microsoft.Web.Administration.ApplicationPool appPool =
                            new Microsoft.Web.Administration.ServerManager().ApplicationPools.
                            FirstOrDefault((x) => x.Name.Equals(appPoolName, StringComparison.OrdinalIgnoreCase));

                        if (appPool != null)
                        {
                            return (int)appPool.QueueLength;
                        }
                    }
                }
                catch { }
            }
            //Ideally shudnt be executed but if running outside an app pool lets return max by dflt
            return (int)1000;
        }
    }
}
