/*
 * Declares an empty internal class in the DM2WebLib namespace.
 */
namespace DM2WebLib
{
    internal class Placeholder
    {
    }
}
