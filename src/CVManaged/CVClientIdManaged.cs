/*
 * Static wrappers that forward client-id lookup and playback trigger requests to CVClientCppSharp.
 */
using AppMgrCppSharp;

namespace CVManaged
{
    public class CVClientIdManaged
    {
        public static void getClientId(ref uint clientId)
        {
            new CVClientCppSharp(clientId).getClientId(ref clientId);
        }

        public static void SendReqToTriggerPlayback(int subclientId, int appType, string backpsetGuid, string scGuid, string idxsrvrMangledCN)
        {
            // The signed ids are cast unchecked, so -1 becomes 4294967295.
            CVClientCppSharp.SendReqToTriggerPlayback((uint)subclientId, (uint)appType, backpsetGuid, scGuid, idxsrvrMangledCN);
        }
    }
}
