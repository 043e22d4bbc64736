/*
 * Returns the instance focus string from CVFocusCppSharp through one static call.
 */
using AppMgrCppSharp;

namespace CVManaged
{
    public class CVFocusManaged
    {
        public static string getFocus()
        {
            return CVFocusCppSharp.getInstanceFocus();
        }
    }
}
