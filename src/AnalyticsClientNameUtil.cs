/*
 * Supplies a process-wide delegate that maps a host name and port to a client name, and wraps
 * calls to it so that callers get a name tagged as an analytics client. On first read, the
 * ClientNameLookUp getter loads a type by name through reflection and invokes its static
 * InitializeClientNameLookUp method. The getter never assigns the field itself, so it returns
 * whatever the setter stored. GetClientName calls the delegate, logs any failure and returns the
 * result paired with NetworkClientType.Analytics.
 */
using AppMsg;
using DM2WebLib.Utils;
using System;

namespace DM2WebLib
{
    public class AnalyticsClientNameUtil
    {
        private static object lockObj = new object();
        public delegate string GetClientNameDelegate(string hostname, int port);
        private static GetClientNameDelegate _clientNameLookUpDel;
        public static GetClientNameDelegate ClientNameLookUp {
            get {
                // The second null check inside the lock stops two threads that both saw null from
                // running the reflection initialization twice.
                if (_clientNameLookUpDel == null)
                {
                    lock (lockObj)
                    {
                        if (_clientNameLookUpDel == null)
                        {
                            //No point initializing Analytics engine from here if it exists
                            //as its initialized already. We are just a utility class and cannot 
                            //call generic methods since, Analytics does invokes Managed code and
                            //it becomes a circular dependency, hence using reflection.
                            Type analyticsEngine = ReflectionUtil.GetType("com.pelvevel.biz.common.AnalyticsEngineImpl");
                            if (analyticsEngine == null)
                            {
                                throw new Exception("Analytics Engine Couldnot be initialized.");
                            }
                            var method = analyticsEngine.GetMethod("InitializeClientNameLookUp");
                            if (method == null)
                            {
                                throw new Exception("ClientName lookup method couldnt be found");
                            }
                            // The method is static, so the target and the argument list are both
                            // null.
                            method.Invoke(null, null);
                        }
                    }
                }
                // Still null if nothing was assigned; invoking it in GetClientName then throws,
                // and that exception is logged there.
                return _clientNameLookUpDel;
            }
            // Storing a non-null delegate here means the getter never reaches the reflection path.
            set//can be used for testing
            {
                _clientNameLookUpDel = value;
            }
        }
        public static Tuple<string,NetworkClientType> GetClientName(string hostName, int portNumber) {
            string methodName = "AnalyticsClientNameUtil:GetClientName";
            string subClientName = null;
            try
            {
                subClientName = ClientNameLookUp(hostName, portNumber);
            }
            catch (Exception ex)
            {
                Utils.LogUtil.getLogger().logException(methodName, ex);
            }
            // Returned even after a failure, with a null name.
            return new Tuple<string, NetworkClientType>(subClientName, NetworkClientType.Analytics);
        }
    }
}
