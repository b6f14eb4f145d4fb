/*
 * Shared static game state: tactical zone, point and level lists, a test transform, and a pool of
 * line renderers that draw closed ground outlines and are cleared or shown together.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public static class Global
{
	public static char decSeparator;
	public static char oldDecSeparator;
	public static List<TacticalZone> zones = null;
	public static List<TacticalPoint> points;
	public static List<LevelZone> levels;
	public static LineRenderer[] lines;
	public static Transform testPoint;
	static bool _LinesVisible = false;


	public static void Initialize()
	{
		// Stores the invariant culture's decimal separator and keeps the other of '.' and ',' as
		// the alternative.
		decSeparator = CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator[0];
		if (decSeparator == '.')
			oldDecSeparator = ',';
		else
			oldDecSeparator = '.';
	}


	public static void DrawLines(Vector2[] points, int lineId)
	{
		LineRenderer lineRenderer = lines[lineId];
		// The extra vertex repeats the first point so the outline closes, so points needs at least
		// one entry; each 2D point maps to x and z at height zero.
		lineRenderer.SetVertexCount(points.Length + 1);

		for (int i = 0; i < points.Length; i++)
		{
			lineRenderer.SetPosition(i, new Vector3(points[i].x, 0f, points[i].y));
		}
		lineRenderer.SetPosition(points.Length, new Vector3(points[0].x, 0f, points[0].y));
	}


	public static void ClearLines()
	{
		foreach (LineRenderer line in lines)
			line.SetVertexCount(0);
	}


	public static bool LinesVisible
	{
		get
		{
			return _LinesVisible;
		}
		set
		{
			_LinesVisible = value;
			foreach (LineRenderer line in lines)
				line.enabled = value;
		}
	}
}
