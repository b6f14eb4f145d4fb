/*
 * On awake, stores itself as current and anchors bottom, left and right; on start it closes
 * EventMenu.current, which must exist by then.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class OyunAltMenu : BaseGUIMenu
{
    public static OyunAltMenu current;

    public OyunAltMenu() : base() { }

    protected override void OnAwake()
    {
        current = this;
        control.Anchor = AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Left;
    }

    protected override void OnStart() {
        EventMenu.current.Close();
    }
}
