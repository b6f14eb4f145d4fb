/*
 * Immediate-mode GL line drawing through one shared material built from inline shader source that
 * uses alpha blending with depth writes, culling and fog off. DrawLine draws in the current
 * matrix, while DrawLines switches to an orthographic projection.
 */
using UnityEngine;

public class Drawing
{
  public static Material lineMaterial = new Material("Shader \"Lines/Colored Blended\" {" +
				"SubShader { Pass {" +
				"   BindChannels { Bind \"Color\",color }" +
				"   Blend SrcAlpha OneMinusSrcAlpha" +
				"   ZWrite Off Cull Off Fog { Mode Off }" +
				"} } }");

  public static Texture2D lineTex;

  public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color)
  {
    // The hide flags keep the material and shader out of the hierarchy and out of saved data.
    lineMaterial.hideFlags = HideFlags.HideAndDontSave;
    lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;

    lineMaterial.SetPass(0);

    GL.Begin(GL.LINES);

    GL.Color(color);
    GL.Vertex3(pointA.x, pointA.y, 0f);
    GL.Vertex3(pointB.x, pointB.y, 0f);
    GL.End();
  }

  public static void DrawLines(Vector2[] points, float YPos, Color color, bool isPolygon)
  {
    lineMaterial.hideFlags = HideFlags.HideAndDontSave;
    lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;

    GL.PushMatrix();
    lineMaterial.SetPass(0);
    // LoadOrtho sets a 0 to 1 projection; each point's x goes to x and its y to z, with YPos as
    // height.
    GL.LoadOrtho();
    GL.Begin(GL.LINES);

    GL.Color(color);
    // n points give n minus 1 segments, and isPolygon adds one more from the last point back to
    // the first.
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
