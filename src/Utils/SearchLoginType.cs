/*
 * Gives each login search source a fixed integer, with None as the zero default.
 */
namespace DM2WebLib.Utils
{
    public enum SearchLoginType
    {
        None                = 0,
        CS                  = 1,
        ActiveDirectory     = 2,
        DominoDirectortyService = 3,
        ActiveDirctoryAndDomino = 4,
        Company             = 5,
    }
}
