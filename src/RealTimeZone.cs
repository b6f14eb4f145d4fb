using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Polygon zone laid out in the scene: its direct children, in order, are the corners on the ground
/// (x, z). The points are read each time GetPoints is called; visible shows or hides its renderers.
/// </summary>
public class RealTimeZone : MonoBehaviour
{
    bool _visible = true;

    public bool visible
    {
        get { return _visible; }
        set
        {
            _visible = value;
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.enabled = value;
        }
    }

    public List<Vector2> GetPoints()
    {
        List<Vector2> points = new List<Vector2>();
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            if (t.parent == transform) points.Add(new Vector2(t.position.x, t.position.z));
        }
        return points;
    }
}
