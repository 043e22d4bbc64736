/*
 * Ties a QSDK initialisation to an object's lifetime. Each constructor initialises with an
 * instance name, taken from configuration when none is given. Dispose de-initialises and logs any
 * failure instead of throwing.
 */
using System;
using QSDKApiCsWrapper.QSDKApi;
namespace DM2WebLib.Utils
{
    public class QsdkWrapper : QsdkApiWrapper, IDisposable
    {
        public QsdkWrapper()
        {
            //Pass a valid instance name when attempting to use this wrapper in SP/Helper/().
            QsdkApiWrapper.QSDKInitialize_NOSTL("", dmConf.getFocus(), "", "", false, false, false);
        }

        public QsdkWrapper(string instanceName)
        {
            // A null or empty name falls back to the configured focus instance.
            if (string.IsNullOrEmpty(instanceName))
            {
                instanceName = dmConf.getFocus();
            }

            QsdkApiWrapper.QSDKInitialize_NOSTL("", instanceName, "", "", false, false, false);
        }
        
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // There is no finalizer, so de-initialisation happens only through an explicit Dispose
            // or a using block.
            if (disposing)
            {
                try
                {
                    QsdkApiWrapper.QSDKDeInitialize();
                }
                catch (Exception e)
                {
                    LogUtil.getLogger().logException("QsdkWrapper::Dispose()", e);
                }
            }
        }
    }
}
