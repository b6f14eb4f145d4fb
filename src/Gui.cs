/*
 * Holds shared GUI state (cameras, info text, last button, picked player) in static fields, plus
 * helpers that project the mouse onto the ground plane and find named child controls. GetButton
 * and DefMouseClick also attach a click handler to the control found. The MonoBehaviour overloads
 * take the component's own BitControl and pass it on as the parent for the lookup by name.
 */
using UnityEngine;

/// <summary>
/// Bu sýnýfý bozmayýn.
/// </summary>
public static partial class Gui {
    public static GUIText infoText;
    public static BitButton lastButton;
    public static Camera GUICam;
    public static Camera gameCam;
    public static Camera stadiumCam;
    public static BasePlayer pickedPlayer;

    /// <summary>
    /// The ray is always cast onto the horizontal plane through the origin. YPos only overwrites
    /// the height of the result, and if the ray does not hit the plane the result is (0, YPos, 0).
    /// </summary>
    public static Vector3 ScreenToWorld(Camera cam, float YPos = 0) {
        Vector3 mousePosition = Input.mousePosition;
        mousePosition.z = cam.transform.position.y;
        Ray ray = cam.ScreenPointToRay(mousePosition);
        var d = 0f;
        Plane p = new Plane(Vector3.up, Vector3.zero);
        mousePosition = Vector3.zero;
        if (p.Raycast(ray, out d)) {
            mousePosition = ray.GetPoint(d);
        }
        mousePosition.y = YPos;
        return mousePosition;
    }

    /// <summary>
    /// Drops the height and returns the ground point as (x, z).
    /// </summary>
    public static Vector2 ScreenToWorld2(Camera cam) {
        Vector3 p = ScreenToWorld(cam);
        return new Vector2(p.x, p.z);
    }

    /// <summary>
    /// Belirtilen BitControl'un altýndaki controllerden ilgili isme sahip buttonu döndürür.
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="buttonName"></param>
    /// <returns></returns>
    public static BitButton GetButton(BitControl parent, string buttonName, Bitverse.Unity.Gui.MouseClickEventHandler mouseClickEvent = null) {
        // A null handler adds nothing to the event, so the button can be fetched without wiring a
        // click.
        BitButton bt = GetControl(parent, buttonName) as BitButton;        
        bt.MouseClick += mouseClickEvent;                
        return bt;
    }

    public static void DefMouseClick(MonoBehaviour mono, string controlName, Bitverse.Unity.Gui.MouseClickEventHandler mouseClickEvent) {
        BitControl parent = mono.GetComponent<BitControl>();
        BitControl control = GetControl(parent, controlName);
        control.MouseClick += mouseClickEvent;
    }

    public static BitControl GetControl(MonoBehaviour mono, string controlName) {
        BitControl parent = mono.GetComponent<BitControl>();
        return GetControl(parent, controlName);
    }

}
