namespace DM2WebLib.Security
{
    /// <summary>
    /// Directory class and attribute names shared by the Windows and Linux authenticators; the
    /// values are the ones both classes hold in their own fields of the same names.
    /// </summary>
    internal static class AdAuthenticatorConsts
    {
        internal const string GROUPCLASS = "group";
        internal const string USERCLASS = "user";
        internal const string PERSONCLASS = "person";
        internal const string msExchMasterAccountSid = "msExchMasterAccountSid";
        internal const string GID_NUMBER = "gidNumber";
        internal const string GECOS = "gecos";
        internal const string UniqueUserIdentifier = "UniqueUserIdentifier";
        internal const string DESCRIPTION = "description";
    }
}
