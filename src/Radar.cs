/*
 * Models a band from eyePoint to targetPoint, eyeWidth wide at the eye and targetWidth wide at the
 * target. center, direction and length are computed from the two points on every read, and setting
 * length moves only targetPoint along the current direction. InArea tests a point against the four
 * corners with an even-odd polygon test.
 */
using UnityEngine;
//
public struct Radar{
	//
	//		center
	//		  |
	//	eye---o---target
	//
	//	eye width = split the sides at eyePoint
	//
	//
	public float eyeWidth;
	public float targetWidth;
	public Vector2 eyePoint;
	public Vector2 targetPoint;
	//
	public Radar(Vector2 EyePoint, Vector2 TargetPoint, float EyeWidth, float TargetWidth){
		eyePoint = EyePoint;
		targetPoint = TargetPoint;
		eyeWidth = EyeWidth;
		targetWidth = TargetWidth;
	}
	//
	//cal
	public Vector2 center {
		get{
			return (eyePoint + targetPoint)/2.0f;
		}
	}
	public Vector2 direction {
		get{
			return (targetPoint - eyePoint).normalized;
		}
	}
	public float length{
		get{
			return Vector2.Distance(eyePoint,targetPoint);
		}
		set{
			targetPoint = eyePoint + direction * value;
		}
	}
	//
	public Vector2[] corners {
		get{
			Vector2[] result = new Vector2[4];
			Vector2 dir = direction;
			// Each half-width offset along dir is turned ±90 about its own endpoint. The order eye
			// +90, eye -90, target -90, target +90 walks around the quad without crossing edges.
			result[0] = eyePoint + (dir*eyeWidth*0.5f);
			Geom.RotatePoint(ref result[0], eyePoint, 90.0f);
			//
			result[1] = eyePoint + (dir*eyeWidth*0.5f);
			Geom.RotatePoint(ref result[1], eyePoint, -90.0f);
			//
			result[2] = targetPoint + (dir*targetWidth*0.5f);
			Geom.RotatePoint(ref result[2], targetPoint, -90.0f);
			//
			result[3] = targetPoint + (dir*targetWidth*0.5f);
			Geom.RotatePoint(ref result[3], targetPoint, 90.0f);
			//
			return result;
		}
	}
	//
	public bool InArea(Vector2 point){
		return Geom.PointInPolygon(point,corners);
	}
}
