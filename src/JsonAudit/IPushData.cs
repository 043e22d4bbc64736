using DM2WebLib.JsonAudit;
using Newtonsoft.Json.Linq;

namespace DM2WebLib.JsonAudit
{
    /// <summary>
    /// Allows an object to control how json serialization happens
    /// </summary>
    public interface IPushData
    {
        /// <summary>
        /// Returns serialized object
        /// </summary>
        /// <returns></returns>
        JObject GetJsonData();
    }
}
