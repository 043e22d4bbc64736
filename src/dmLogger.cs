/*
 * Public class with an empty constructor and no members or state.
 */
namespace DM2WebLib;

public class dmLogger {
    public dmLogger() {
    }
}
