/*
 * On awake, stores itself in the static current and anchors its control top and bottom.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public class EventMenu : BaseGUIMenu
{
    public static EventMenu current;

    public EventMenu() : base() { }

    protected override void OnAwake()
    {
        current = this;
        control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
    }
}
