/*
 * Empty internal class with only a parameterless constructor; it holds no state.
 */
namespace DM2WebLib;

internal class dmEvent {
    public dmEvent() {
    }
}
