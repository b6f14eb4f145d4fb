/*
 * Queues line requests and draws them with GL in OnPostRender, after the camera on the same object
 * renders, but only once the accumulated frame time reaches frameRate. Everything queued since the
 * last draw is drawn together and then dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineData
{
    public bool isPolygon;
    public float height;
    public Color color;
    public Vector2[] points;
}

public class DrawingControl : MonoBehaviour
{
    public Material lineMaterial;
    /// <summary>
    /// Interval in seconds between draws, not a frame count.
    /// </summary>
    public float frameRate = 0.1f;
    private List<LineData> lines;
    private float time;

    void Awake()
    {
        lines = new List<LineData>();
    }

    void OnPostRender()
    {
        time += Time.deltaTime;
        // Lines queued between draws pile up; after drawing, the list is cleared and the timer
        // restarts at 0, discarding any time beyond frameRate.
        if (time >= frameRate)
        {
            foreach (LineData ld in lines)
            {
                _DrawLines(ld.points, ld.height, ld.color, ld.isPolygon);
            }
            lines.Clear();
            time = 0;
        }
    }

    public void DrawLines(Vector2[] points, float height, Color color, bool isPolygon)
    {
        LineData data = new LineData();
        // Stores the caller's array itself, so changes made before the next draw are what gets
        // drawn.
        data.points = points;
        data.height = height;
        data.isPolygon = isPolygon;
        data.color = color;
        lines.Add(data);
    }

    /// <summary>
    /// Works like Drawing.DrawLines, but uses the material assigned to this component.
    /// </summary>
    void _DrawLines(Vector2[] points, float YPos, Color color, bool isPolygon)
    {
        GL.PushMatrix();
        lineMaterial.SetPass(0);
        GL.LoadOrtho();
        GL.Begin(GL.LINES);

        GL.Color(color);
        for (int i = 0; i < points.Length - 1; i++)
        {
            GL.Vertex3(points[i].x, YPos, points[i].y);
            GL.Vertex3(points[i + 1].x, YPos, points[i + 1].y);
        }
        if (isPolygon)
        {
            GL.Vertex3(points[points.Length - 1].x, YPos, points[points.Length - 1].y);
            GL.Vertex3(points[0].x, YPos, points[0].y);
        }

        GL.End();
        GL.PopMatrix();
    }
}
