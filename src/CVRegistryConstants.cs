/*
 * Holds one shared string constant that names the DM2WebSearchServer settings section.
 */
namespace DM2WebLib;

public static class CVRegistryConstants {
    public static readonly string DM2WebSearchServerSection = "DM2WebSearchServer";
}
