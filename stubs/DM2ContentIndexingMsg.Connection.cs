// Stand-in for the directory connection part of the DM2ContentIndexingMsg message assembly: the
// directory service types, with the values the authenticators use for them.
namespace DM2ContentIndexingMsg
{
    public enum ProviderServiceType
    {
        ACTIVEDIRECTORY = 2,
        JUMPCLOUD = 6,
        OPENDIRECTORY = 8,
        ORACLE = 9,
        OPEN_LDAP = 10,
        DYNAMIC_LDAP = 14
    }
}
