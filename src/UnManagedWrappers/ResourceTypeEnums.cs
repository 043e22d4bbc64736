/*
 * Enumerates the type, scope and display-type values of network resources as fixed integers that
 * native networking calls read directly.
 */
namespace DM2WebLib.UnManagedWrappers
{
    // Fields in a NETRESOURCE structure. 
    #region Resource Type enum
    public enum ResourceType
    {
        Any = 0,
        Disk = 1,
        Print = 2,
        /// <summary>
        /// The jump from 2 to 8 is deliberate, so the values must not be renumbered.
        /// </summary>
        Reserved = 8,
    }
    #endregion

    #region Resource Scope Enum
    public enum ResourceScope
    {
        Connected = 1,
        GlobalNetwork = 2,
        Remembered = 3,
        Recent = 4,
        Context = 5
    };
    #endregion

    #region Resource DisplayType Enum

    public enum ResourceDisplaytype
    {
        Generic = 0,
        Domain = 1,
        Server = 2,
        Share = 3,
        File = 4,
        Group = 5,
        Network = 6,
        Root = 7,
        Shareadmin = 8,
        Directory = 9,
        Tree = 10,
        Ndscontainer = 11
    }

    #endregion
}
