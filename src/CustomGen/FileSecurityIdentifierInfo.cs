/*
 * Carries a user's SID and the SIDs of that user and their groups, and exposes copies with every
 * '-' turned into 'X' so they can serve as SQL Server pivot column names.
 */
using System.Collections.Generic;
using System.Linq;

namespace DM2WebLib.CustomGen
{
    public class FileSecurityIdentifierInfo
    {
        private List<string> userAndGroupSIDs;
        private List<string> userAndGroupSIDsFormatted;
        private string userSIDFormatted;

        public bool IsActiveDirectoryUser { get; set; }

        public string UserSID { get; set; }

        /// <summary>
        /// Computed on the first read with a non-empty UserSID and cached; later changes to UserSID
        /// do not alter it. Example: "S-1-5" gives "SX1X5".
        /// </summary>
        public string UserSIDFormatted
        {
            get
            {
                if (userSIDFormatted == null && !string.IsNullOrEmpty(UserSID))
                {
                    // Replace "-" with "X" as SQL server does not allow "-" in pivot column names
                    userSIDFormatted = UserSID.Replace('-', 'X');
                }

                return userSIDFormatted;
            }
        }

        /// <summary>
        /// Rebuilt on each read while the source list is non-empty; when it is null or empty, the
        /// last built list, or null, is returned.
        /// </summary>
        public List<string> UserAndGroupSIDsFormatted
        {
            get
            {
                if (userAndGroupSIDs != null && userAndGroupSIDs.Count > 0)
                {
                    // Replace "-" with "X" as SQL server does not allow "-" in pivot column names
                    userAndGroupSIDsFormatted = UserAndGroupSIDs.Select(sid => sid.Replace('-', 'X')).ToList();
                }

                return userAndGroupSIDsFormatted;
            }
        }

        public List<string> UserAndGroupSIDs
        {
            get
            {
                return userAndGroupSIDs;
            }
            set
            {
                userAndGroupSIDs = value;
            }
        }
    }
}
