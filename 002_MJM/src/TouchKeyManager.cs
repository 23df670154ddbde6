/*
 * Holds an empty manager and a debug hook whose calls are kept only when TOUCH_KEY_DEBUG_DISP is
 * defined.
 */
using TouchWrapper;

public class TouchKeyManager {

    public TouchKeyManager() {
    }

    [System.Diagnostics.Conditional("TOUCH_KEY_DEBUG_DISP")]
    public static void DispDebugInfo() {
    }

}
