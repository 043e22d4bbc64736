/*
 * Holds the ids used for a secure preview check. HasSufficientValues requires non-zero user,
 * CommCell and client ids plus a positive backup set or subclient id, and logs the values at level
 * 4 when they fall short.
 */
namespace DM2WebLib.Utils
{
    public class SecurePreviewFields
    {
        public int userId;
        public int commCellId;
        public int clientId;
        public int appTypeId;
        public int instanceId;
        public int backupSetId;
        public int subClientId;
        public bool HasSufficientValues()
        {
            // Only zero is rejected for the first three ids, so -1 passes. A backupSetId of 0 with
            // a subClientId of 7 passes, but both at 0 fails; appTypeId and instanceId are never
            // checked.
            if (userId == 0 || commCellId == 0 || clientId == 0 || 
                (backupSetId <= 0 && subClientId <= 0))
            {
                //subClientId==appTypeId==instanceId:where on DGs. 
                //need not to check for instanceID validity for backpset/data source level check
                LogUtil.getLogger().DebugLvl("SecurePreviewFields::HasSufficientValues", 4, "Insufficient fields for ensuring secure preview. Userid=[{0}], commcellID=[{1}], clientid=[{2}], backupsetid=[{3}], subclientid=[{4}]", userId, commCellId, clientId, backupSetId, subClientId);
                return false;
            }
            return true;
        }
    }

}
