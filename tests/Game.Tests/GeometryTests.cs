/*
 * Checks the geometry helpers against cases worked by hand. It covers containment in a
 * StaticArea2d polygon, Geom.RotatePoint about a centre, Geom.PointDirection sorting a point into
 * one of the GD sides relative to a facing, and Geom.ClosestPointOnSegment telling whether a 3D
 * point lies between a segment's ends.
 */
using UnityEngine;
using Xunit;

public class GeometryTests
{
    [Fact]
    public void AreaHoldsPointsInsideItsPolygonOnly()
    {
        // the penalty area of the left goal: goal line x = -55, 16.5 m deep, 40.3 m wide
        var area = new StaticArea2d(new[] { new Vector2(-55, -20.15f), new Vector2(-38.5f, -20.15f), new Vector2(-38.5f, 20.15f), new Vector2(-55, 20.15f) });
        // The point (-44, 0) lies between x -55 and -38.5 and within y ±20.15, so it is inside;
        // (-54.9, 20) is inside by only 0.1 and 0.15.
        Assert.True(area.InArea(new Vector2(-44, 0)));
        Assert.True(area.InArea(new Vector2(-54.9f, 20)));
        // These points miss one edge each: 0.5 past the far edge, 1 behind the goal line, and 0.85
        // past the side.
        Assert.False(area.InArea(new Vector2(-38, 0)));
        Assert.False(area.InArea(new Vector2(-56, 0)));
        Assert.False(area.InArea(new Vector2(-44, 21)));
    }

    [Fact]
    public void RotatePointTurnsCounterClockwiseInDegrees()
    {
        // Turning (1, 0) by 90 about the origin gives (0, 1), so a positive angle turns
        // counterclockwise.
        Vector2 p = Geom.RotatePoint(new Vector2(1, 0), Vector2.zero, 90);
        Assert.Equal(0, p.x, 4);
        Assert.Equal(1, p.y, 4);
        // The point (12, 5) is 2 right of the centre (10, 5); a 180-degree turn puts it 2 left, at
        // (8, 5).
        Vector2 q = Geom.RotatePoint(new Vector2(12, 5), new Vector2(10, 5), 180);
        Assert.Equal(8, q.x, 4);
        Assert.Equal(5, q.y, 4);
    }

    [Fact]
    public void PointDirectionSplitsTheEightSides()
    {
        Vector2 o = Vector2.zero, ahead = new Vector2(1, 0);
        Assert.Equal(GD.front, Geom.PointDirection(new Vector2(5, 0.5f), o, ahead, 2));
        Assert.Equal(GD.back, Geom.PointDirection(new Vector2(-5, 0), o, ahead, 2));
        // With ahead along +x, a point at (5, -5) is frontR and one at (5, 5) is frontL, so
        // negative y is the right-hand side.
        Assert.Equal(GD.frontR, Geom.PointDirection(new Vector2(5, -5), o, ahead, 2));
        Assert.Equal(GD.frontL, Geom.PointDirection(new Vector2(5, 5), o, ahead, 2));
        Assert.Equal(GD.backL, Geom.PointDirection(new Vector2(-5, 5), o, ahead, 2));
        Assert.Equal(GD.right, Geom.PointDirection(new Vector2(0.5f, -5), o, ahead, 2));
    }

    [Fact]
    public void APointOnTheLineOfA3dSegmentLiesOnItOnlyBetweenItsEnds()
    {
        // a segment along z, 10 long: a point 8 from its middle is past its end
        Vector3 start = new Vector3(2, 1, -5), stop = new Vector3(2, 1, 5);
        // The point z 4 lies inside the ends at ±5; z 8 lies 3 past stop.
        Assert.True(Geom.ClosestPointOnSegment(new Vector3(2, 1, 4), start, stop));
        Assert.False(Geom.ClosestPointOnSegment(new Vector3(2, 1, 8), start, stop));
    }
}
