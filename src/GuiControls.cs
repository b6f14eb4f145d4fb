/*
 * Adds thin helpers to the partial Gui class: a lookup of a named child control, plus Fade, Hide
 * and Show extension methods on BitControl that forward unchanged to JQ.
 */
using Bitverse.Unity.Gui;

public static partial class Gui {
    public static BitControl GetControl(BitControl parent, string controlName) {
        return parent.FindControl(controlName);
    }

    public static void Fade(this BitControl control, float startOpacity, float endOpacity, float speed, NotifyEvent callBack) {
        JQ.Fade(control, startOpacity, endOpacity, speed, callBack);
    }

    public static void Hide(this BitControl control) { JQ.Hide(control); }

    public static void Show(this BitControl control) { JQ.Show(control); }
}
