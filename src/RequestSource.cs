/*
 * Lists four request origins; WebConsole is 0 and the default, Unknown is 3.
 */
namespace DM2WebLib
{
    public enum RequestSource
    {
        WebConsole,
        ComplianceSearch,
        EndUserSearch,
        Unknown
    };

}
