/*
 * Small 2D value types over Vector2. Segment can be moved, scaled and rotated in place. Region
 * adds a width around its start–stop segment and answers containment and closest-point queries
 * through Geom. Both are structs, so the mutating methods change only the variable they are called
 * on, and calling them on a copied value has no effect.
 */
using UnityEngine;



// A 2D line segment
public struct Segment
{
	public Vector2 start;
	public Vector2 stop;

	public Segment (Vector2 Start,Vector2 Stop)
	{
		start = Start;
		stop = Stop;
	}

	public Vector2 center
	{get{
		return (start + stop)/2;
	}}

	public Vector2 direction
	{get{
		return (stop-start).normalized;
	}}
	

	public float length
	{get{
		return Vector2.Distance(start,stop);
	}}

	public void Move(Vector2 direction,float distance)
	{
		start = start + (direction*distance);
		stop = stop + (direction*distance);		
	}

	/// <summary>
	/// Each endpoint is placed by Geom.MovePoint at length*rate/2 from the centre; for example,
	/// length 10 with rate 0.5 gives 2.5.
	/// </summary>
	public void Scale (float rate)
	{
		Vector2 cent = center;
		float dist = length * rate / 2;

		start = Geom.MovePoint(cent,start,dist);
		stop = Geom.MovePoint(cent,stop,dist);
	}

	public void Rotate (float angle)
	{
		Vector2 cent = center;
		Geom.RotatePoint(ref start,cent,angle);
		Geom.RotatePoint(ref stop,cent,angle);
	}

}


// A 2D region with a width around a segment
public struct Region
{
	public float width;
	public Vector2 start;
	public Vector2 stop;
	

	public Region (Vector2 Start,Vector2 Stop,float Width)
	{
		start = Start;
		stop = Stop;
		width = Width;
	}
	
	public Vector2 direction 
	{get{
		return (stop-start).normalized;
		
		}
	}
	
	public float length
	{get{
		return Vector2.Distance(start,stop);
		
	}}		
	
	public Vector2 center 
	{get{
		return (start + stop)/2f;
		
	}}		

	/// <summary>
	/// Each corner starts half the width along the direction from its endpoint and is rotated ±90
	/// about that endpoint. A zero-length region has a zero direction, so its corners collapse onto
	/// the endpoints.
	/// </summary>
	public Vector2[] corners
	{get{

		Vector2[] p = new Vector2[4];
		Vector2 dir = direction;

		p[0] = start + dir * width * 0.5f;
		Geom.RotatePoint(ref p[0],start,90); // inner up corner
		
		p[1] = start + dir * width * 0.5f;
		Geom.RotatePoint(ref p[1],start,-90); // inner down corner
		
		p[2] = stop + dir * width * 0.5f;
		Geom.RotatePoint(ref p[2],stop,-90); // outer down corner
		
		p[3] = stop + dir * width * 0.5f;
		Geom.RotatePoint(ref p[3],stop,90); // outer up corner

		return p;

	}}	
	
	public bool Contains (Vector2 point)
	{
		return Geom.PointInRegion(point,start,stop,width);
	}
	
	public Vector2 GetClosest (Vector2 point)
	{	
		return Geom.PointSegmentClosest(point,start,stop,false);
	}
}
