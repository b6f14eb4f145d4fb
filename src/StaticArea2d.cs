/*
 * Holds a labelled polygon and tests whether a point lies inside it; Rotate turns the points in
 * place about a pivot.
 */
using UnityEngine;

public class StaticArea2d
{
    public int id;
    public int level;
    public string name;
    public Wings wing;
    public WingSide wingSide;
    float _angle;
    Vector2[] _points;

    public StaticArea2d(Vector2[] Points) { 
        _angle = 0;
        _points = Points;
    }

    public float Angle { get { return _angle; } }

    public Vector2[] Points { get { return _points; } }

    public Vector2 GetPoint(int index) { 
        return _points[index];
    }

    public bool InArea(Vector2 v) { 
        return Geom.PointInPolygon(v, _points);
    }

    public void Rotate(float angle, Vector2 pivot) {
        // Points rotate from where they are now, so calls add up while Angle keeps only the last
        // argument: Rotate(a) twice turns by 2a, yet Angle reads a.
        _angle = angle;
        for (int a = 0; a < _points.Length; a++)
        {
            _points[a] = Geom.RotatePoint(_points[a], pivot, angle);
        }
    }
}
