/*
 * Holds user, credential and server strings, all null until set.
 */
namespace DM2WebLib
{
    public class DBInfo
    {
        public string sUser = null;
        public string sCred = null;
        public string sServer = null;
    };
}
