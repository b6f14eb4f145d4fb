/*
 * Static helpers for 2D and 3D geometry on Unity vectors: lengths, projections, closest points,
 * distances, intersection tests, point-in-polygon tests, clamping, random points and weighted
 * random choice. The class holds no state, so the methods can be called in any order. RotatePoint
 * drives every rotation- and side-based method. PointLineClosest and PointSegmentClosest feed the
 * distance, circle and region tests. PointDirection and PointDir sort a point around a line into
 * GD values, which the is...Direction predicates then group. Random helpers use either
 * UnityEngine.Random or a System.Random that falls back to Game.random when none is passed.
 */
using UnityEngine;
//	analytic geometry
//
//	 - only use Vector2's(x,y) to calculate data,
//	   save Vector3's(z) for application ground height.
//
public static class Geom{
	//	length
	//
	public static float VectorLength(Vector2 v){
		// Euclidean length from the components; for example (3,4) gives 5.
		return Mathf.Sqrt( v[0]*v[0] + v[1]*v[1] );
	}
	public static float VectorLength(Vector3 v){
		return Mathf.Sqrt( v[0]*v[0] + v[1]*v[1] + v[2]*v[2] );
	}
	//
	//	numeric
	//
	public static float ClampValue(float aValue, float aMin, float aMax){
		// The lower bound is checked first, so if aMin is greater than aMax a value below aMin
		// returns aMin.
		if (aValue < aMin)
			return aMin;
		if (aValue > aMax)
			return aMax;
		return aValue;
	}
	//
	//	normalize
	//
	public static Vector2 Normalize(Vector2 v){
		Vector2 res;
		float len = Mathf.Sqrt( v[0]*v[0] + v[1]*v[1] );
		float invLen;
		// A zero-length vector gets invLen 0, so the result is (0,0) instead of a division by
		// zero.
		if (len != 0.0)
			invLen = 1.0f/len;
		else
			invLen = 0.0f;
		res.x = v[0]*invLen;
		res.y = v[1]*invLen;
		return res;
	}
	public static void Normalize(ref Vector2 v){
		v = Normalize(v);
	}
	//
	//	V3<->V2
	//
	public static Vector2 V3ToV2(Vector3 v){
		// Drops the height component: (1,5,2) becomes (1,2). V2ToV3 puts the 2D y back into z and
		// the height argument into y.
		return new Vector2(v.x,v.z);
	}
	public static Vector3 V2ToV3(Vector2 v, float y = 0){
		return new Vector3(v.x,y,v.y);
	}
	//
	//	segments
	//
	public static Vector2 MovePoint(Vector2 startPoint, Vector2 stopPoint, float distance){
		// The offset runs along the unit direction toward stopPoint, so a distance larger than the
		// gap goes past stopPoint. If the two points coincide, normalized is zero and startPoint
		// comes back.
		return startPoint + ((stopPoint-startPoint).normalized*distance);
	}
	public static Vector3 MovePoint(Vector3 startPoint, Vector3 stopPoint, float distance){
		return startPoint + ((stopPoint-startPoint).normalized*distance);
	}
	//
	//	vectors
	//
	public static Vector3 VectorCombine(Vector3 V1, Vector3 V2, float F1, float F2){
		Vector3 Res;
		// Per component F1*V1 + F2*V2; for example V1=(1,0,0), V2=(0,2,0), F1=3 and F2=0.5 give
		// (3,1,0).
		Res.x = F1 * V1.x + F2 * V2.x;
		Res.y = F1 * V1.y + F2 * V2.y;
		Res.z = F1 * V1.z + F2 * V2.z;
		return Res;
	}
	public static Vector3 VectorCombine(Vector3 V1, Vector3 V2, float F2){
		Vector3 Res;
		// Same as above with F1 fixed at 1; RayCastPlaneIntersect uses it to step len along the
		// ray.
		Res.x = V1.x + F2 * V2.x;
		Res.y = V1.y + F2 * V2.y;
		Res.z = V1.z + F2 * V2.z;
		return Res;
	}
	public static Vector2 VectorCombine(Vector2 V1, Vector2 V2, float F1, float F2){
		Vector2 Res;
		Res.x = F1 * V1.x + F2 * V2.x;
		Res.y = F1 * V1.y + F2 * V2.y;
		return Res;
	}
	//
	//	A=(a,b), B=(c,d)
	//	 => AxB = a*c + b*d
	//
	//	AxB = |A|*|B|*cos(alpha)
	//	|A|==|B|==1
	//	 => cos(alpha) = AxB
	//	(alpha) = arccos(AxB)/pri/180
	//
	public static float VectorDotProduct(Vector2 V1, Vector2 V2){
		// For unit vectors this equals the cosine of the angle between them.
		return V1[0]*V2[0] + V1[1]*V2[1];
	}
	public static float VectorDotProduct(Vector3 V1, Vector3 V2){
		return V1[0]*V2[0] + V1[1]*V2[1] + V1[2]*V2[2];
	}
	//
	//	point
	//
	public static float PointProject(Vector3 p, Vector3 origin, Vector3 direction){
		// Dot product of direction with p-origin: the position of p along the line, measured in
		// multiples of direction's length, and a signed distance when direction is unit length.
		return direction.x * (p.x - origin.x)
			+ direction.y * (p.y - origin.y)
				+ direction.z * (p.z - origin.z);
	}
	public static Vector2 SegmentCentre(Vector2 p1, Vector2 p2){
		Vector2 c;
		c.x = (p1.x + p2.x) / 2.0f;
		c.y = (p1.y + p2.y) / 2.0f;
		return c;
	}
	public static Vector3 SegmentCentre(Vector3 p1, Vector3 p2){
		Vector3 c;
		c.x = (p1.x + p2.x) / 2.0f;
		c.y = (p1.y + p2.y) / 2.0f;
		c.z = (p1.z + p2.z) / 2.0f;
		return c;		
	}
	//
	//	geometry
	//
	public static Vector2 RotatePoint(Vector2 P, Vector2 Axis, float Angle){
		Vector2 NewP;
		float	C,S;	//	cos(Angle), sin(Angle)
		// Angle is in degrees and negated, so a positive angle turns counter-clockwise in x,y. Example:
		// P=(1,0), Axis=(0,0), Angle=90 gives C=0, S=-1 and the result (0,1).
		C = Mathf.Cos(Mathf.PI*-Angle/180);	//	degrees to radians
		S = Mathf.Sin(Mathf.PI*-Angle/180);
		NewP.x = Axis[0] + (P[0]-Axis[0])*C + (P[1]-Axis[1])*S;	//	new x
		NewP.y = Axis[1] - (P[0]-Axis[0])*S + (P[1]-Axis[1])*C;	//	new y
		return NewP;
	}
	public static void RotatePoint(ref Vector2 P, Vector2 Axis, float Angle){
		P = RotatePoint(P,Axis,Angle);
	}
	//
	//	Direction
	//
	public static Vector2 RotateDirection(Vector2 D, float Angle){
		// Rotating about the origin turns a direction by Angle degrees and keeps its length.
		return(RotatePoint(D, Vector2.zero, Angle));
	}
	public static void RotateDirection(ref Vector2 D, float Angle){
		D = RotatePoint(D, Vector2.zero, Angle);
	}
	public static int GetNearTurnDirection(Vector2 direction, Vector2 targetDirection){
		// direction is turned by -90 (clockwise) and +90 (counter-clockwise). The method returns 1
		// when targetDirection is nearer the counter-clockwise one and -1 otherwise, ties
		// included. For example direction (1,0) and target (0,1) give right=(0,1), so the result
		// is 1.
		Vector2 left =RotatePoint(direction, Vector2.zero, -90f);
		Vector2 right = RotatePoint(direction, Vector2.zero, 90f);
		if(Vector2.Distance(targetDirection, left) > Vector2.Distance(targetDirection,right))
			return 1;

		return -1;
	}
	public static float PointAngle(Vector2 P, Vector2 Axis){
		float Angle;
		// Atan2 gives the angle of P seen from Axis in (-180,180]; for example P=(0,-1) about the
		// origin gives -90.
		Angle = Mathf.Atan2(P[1]-Axis[1],P[0]-Axis[0]);
		Angle *= 180.0f/Mathf.PI;//grad
		return Angle;
	}
	public static float PointAngle360(Vector2 P, Vector2 Axis){
		float Angle;
		Angle = Mathf.Atan2(P[1]-Axis[1],P[0]-Axis[0]);
		Angle *= 180.0f/Mathf.PI;//grad
		// Negative angles are shifted into [0,360), so -90 becomes 270.
		if(Angle<0.0f)
			Angle+=360.0f;
		return Angle;	
	}
	//
	//	angle between two points
	//	a,b points relative to axis point
	//
	// 	rotate point((x,y)) about axis
	//
	//	cos(alpha) = ( d² - s² - t² )/( -2 * s * t )
	//
	//		b
	//		 O
	//		 | \
	//		 o	| \
	//		 |    \ t
	//		 | s   \
	//		a O-----O axis
	//
	public static float PointsAngle(Vector2 a, Vector2 b, Vector2 axis){
		float s = Vector2.Distance(axis,a);		//	side1
		float t = Vector2.Distance(a,b);		//	side2
		// Law of cosines with both sides taken as s, which reduces to cos = 1 - t²/(2s²), so b is
		// treated as lying as far from axis as a. For example a=(1,0), b=(0,1) about the origin
		// give s=1, t=√2, rad=0 and 90°.
		float rad = (t*t - 2f*s*s)/-(2f*s*s);
		return Mathf.Acos(rad) * (180.0f/Mathf.PI);
	}
	public static float DirectionsAngle(Vector2 d1, Vector2 d2){
		return PointsAngle(d1,d2, Vector2.zero);
	}
	//
	// Tests if c is Counter-ClockWise (CCW) or ClockWise (CW) to a and b
	// Return = 1: CCW Return = -1: CW Return = 0: Points colinear
	//
	public static int CCW (Vector2 a, Vector2 b, Vector2 c) {
		// i is the z component of the cross product (b-a)x(c-a); for example a=(0,0), b=(1,0),
		// c=(0,1) give i=1 and so 1.
		float i = (b.x -a.x) * (c.y - a.y)-(b.y-a.y) * (c.x-a.x);
  		if (i < 0.0) 
			return -1;
  		else 
			if (i > 0.0) 
				return 1;
  			else 
				return 0;
  	}
	public static bool SegmentIntersect (Segment l1, Segment l2){
		// r1 is at most 0 when l2's ends lie on opposite sides of l1's line or one lies on it. r2
		// is the same test of l1 against l2. Both must hold, so touching endpoints count as
		// intersecting.
		int r1 = CCW (l1.start, l1.stop, l2.start) * CCW (l1.start, l1.stop, l2.stop);
		int r2 = CCW (l2.start, l2.stop, l1.start) * CCW (l2.start, l2.stop, l1.stop);
		return (r1 <= 0) && !(r2 > 0);
	}
	//
	//	closest point on ...
	//
	public static Vector2 PointLineClosest(Vector2 point, Vector2 linePoint, Vector2 lineDirection){
		Vector2 w;
		w = point - linePoint;
		// r is the projection divided by the squared direction length, so lineDirection need not
		// be unit length but must be non-zero.
		float b = Geom.VectorDotProduct(w,lineDirection);
		float v = Geom.VectorDotProduct(lineDirection, lineDirection);
		float r =  b / v;
		return linePoint + lineDirection * r;
	}
	public static Vector3 PointLineClosest(Vector3 point, Vector3 linePoint, Vector3 lineDirection){
		Vector3 w;
		w = point - linePoint;
		float b = Geom.VectorDotProduct(w,lineDirection);
		float v = Geom.VectorDotProduct(lineDirection, lineDirection);
		float r =  b / v;
		return linePoint + lineDirection * r;
	}
	public static Vector2 PointSegmentClosest(Vector2 point, Vector2 segmentStart, Vector2 segmentStop, bool useLimit){
		Vector2 direction; direction = segmentStop - segmentStart;
		Vector2 start2point; start2point = point-segmentStart;
		float b = VectorDotProduct(start2point,direction);
		float v = VectorDotProduct(direction,direction);
		// r is the fraction along the segment, 0 at start and 1 at stop. For example start (0,0),
		// stop (2,0) and point (3,1) give b=6, v=4 and r=1.5, so (3,0) without useLimit and (2,0)
		// with it.
		float r =  b / v;
		if(useLimit)
			r = ClampValue(b/v, 0.0f, 1.0f);// 0 <= t <= 1
		return segmentStart + direction * r;
	}
	public static Vector3 PointSegmentClosest(Vector3 point, Vector3 segmentStart, Vector3 segmentStop, bool useLimit){
		Vector3 direction; direction = segmentStop - segmentStart;
		Vector3 start2point; start2point = point-segmentStart;
		float b = VectorDotProduct(start2point,direction);
		float v = VectorDotProduct(direction,direction);
		float r =  b / v;
		if(useLimit)
			r = ClampValue(b/v, 0.0f, 1.0f);// 0 <= t <= 1
		return segmentStart + direction * r;
	}
	public static bool ClosestPointOnSegment(Vector2 closestPt, Vector2 segStart, Vector2 segStop){
		Vector2 mid;
		mid = (segStart+segStop)/2.0f;
		// For a point on the segment's line, lying within half the length of the midpoint means
		// lying between the ends. For a point off the line this is only a circle test around the
		// midpoint.
		return (Vector2.Distance(segStart,segStop)/2.0f >= Vector2.Distance(mid, closestPt));
	}
	public static bool ClosestPointOnSegment(Vector3 closestPt, Vector3 segStart, Vector3 segStop){
		Vector3 mid = (segStart+segStop)/2.0f;
		return (Vector3.Distance(segStart,segStop)/2.0f >= Vector3.Distance(mid, closestPt));
	}
	//
	//segment-segment limit testing
	//	 linearTesting = test if lines not segments (=linear euklydic test)
	//
	public static bool SegmentSegmentClosest(Segment S0, Segment S1, bool linearTesting, out Vector2 ClosestPt){
		// for lines: ( r = unlimited length )
		ClosestPt = Vector2.zero;
		//
		float u = (S0.stop[0] - S0.start[0]) * (S1.start[1] - S1.stop[1]) 
			- (S1.start[0] - S1.stop[0]) * (S0.stop[1] - S0.start[1]);
		//
		if(u == 0)
			return false;
		//
		u = ((S1.start[0] - S1.stop[0]) * (S0.start[1] - S1.start[1]) - (S0.start[0] - S1.start[0]) * (S1.start[1] - S1.stop[1])) / u;
		//
		ClosestPt.x = S0.start[0] + u * ( S0.stop[0] - S0.start[0]);
		// ClosestPt is S0.start + u*(S0.stop - S0.start), with u the crossing parameter along S0
		// (0 at start, 1 at stop). A zero cross product of the two directions, as for parallel
		// segments, already returned false with ClosestPt at zero. Unless linearTesting is set,
		// true also needs the point to lie within both segments.
		ClosestPt.y = S0.start[1] + u * ( S0.stop[1] - S0.start[1]);
		//
		return ( linearTesting || ( ClosestPointOnSegment(ClosestPt,S0.start,S0.stop) && ClosestPointOnSegment(ClosestPt,S1.start,S1.stop) ) );
	}
	
	//
	//	Distance points->
	//
	//	 direction from planePoint to point are projected to plane
	//
	public static float PointPlaneDist(Vector3 point, Vector3 planePoint, Vector3 planeNormal){
		// A signed distance when planeNormal is unit length: positive on the side the normal
		// points to.
		return((point[0]-planePoint[0]) * planeNormal[0]
					+ (point[1]-planePoint[1]) * planeNormal[1]
			    	+ (point[2]-planePoint[2]) * planeNormal[2]
		);
	}
	public static float PointLineDist(Vector3 point, Vector3 linePoint, Vector3 lineDirection){
		Vector3 closest;
		closest = PointLineClosest(point, linePoint, lineDirection);
		return(Vector3.Distance(point,closest));
	}
	public static float PointLineDist(Vector2 point, Vector2 linePoint, Vector2 lineDirection){
		Vector2 closest;
		closest = PointLineClosest(point, linePoint, lineDirection);
		return(Vector2.Distance(point,closest));
	}
	public static float PointSegmentDist(Vector3 point, Vector3 segmentStart, Vector3 segmentStop, bool useLimit){
		Vector3 closest;
		closest = PointSegmentClosest(point, segmentStart, segmentStop, useLimit);
		return(Vector3.Distance(point,closest));
	}
	public static float PointSegmentDist(Vector2 point, Vector2 segmentStart, Vector2 segmentStop, bool useLimit){
		Vector2 closest;
		closest = PointSegmentClosest(point, segmentStart, segmentStop, useLimit);
		// The Vector2 arguments convert to Vector3 with z=0, so this equals the 2D distance.
		return(Vector3.Distance(point,closest));
	}
	//
	//	intersect points->
	//
	public static bool RayCastSphere(Vector3 rayStart, Vector3 rayVector, Vector3 sphereCenter, float sphereRadius){
		float Proj;
		// Proj is the ray parameter of the centre's projection. A negative value means the centre
		// lies behind rayStart, so it is clamped and rayStart itself is tested. Proj gives the
		// closest point only when rayVector is unit length.
		Proj = PointProject(sphereCenter,rayStart,rayVector);
		if(Proj<=0)Proj=0.0f;
		// Sqrt(r*r) equals |r|, so a negative radius acts like a positive one.
		return (Vector3.Distance(sphereCenter,VectorCombine(rayStart,rayVector,1.0f,Proj)) <= Mathf.Sqrt(sphereRadius*sphereRadius));
	}
	public static bool RayCastPlaneIntersect(Vector3 rayStart, Vector3 rayVector, Vector3 planePoint, Vector3 planeNormal, out Vector3 intersectPoint){
		intersectPoint = Vector3.zero;
		float val1; val1 = VectorDotProduct(rayVector,planeNormal);
		// A dot product within ±0.0001 means the ray runs parallel to the plane, and the method
		// returns false.
		bool found = (val1>0.0001 || val1<-0.0001);// 0 <= n <= 90°       =>  90°-n
		if (found){
			val1 = 1.0f / val1;
			// len is the t for which rayStart + t*rayVector lies on the plane. Only t > 0 counts,
			// so a plane at or behind rayStart gives false. For example start (0,5,0), vector
			// (0,-1,0) and a plane through the origin with normal (0,1,0) give val1=-1, len=5 and
			// (0,0,0).
			float len; len = VectorDotProduct(planePoint - rayStart, planeNormal) * val1;
			if(len > 0){
				intersectPoint = VectorCombine(rayStart,rayVector, len);
				return true;
			}
			found = false;
		}
		return found;
	}
	//
	//	distance
	//
	public static float XDistance(Vector2 p1, Vector2 p2){
		return Mathf.Abs(p1.x - p2.x);
	}
	public static float YDistance(Vector2 p1, Vector2 p2){
		return Mathf.Abs(p1.y - p2.y);
	}
	public static bool IsBetween(float min, float max, float value){
		// Both bounds are strict, unlike Inside, which includes them.
		return (min<value && max>value);
	}
	//
	//	polygon
	//
	//		see
	//	http://www.visibone.com/java/source/inpoly.html
	//	polygon[0]=0.0f;polygon[1]=50.0f;polygon[2]=100.0f;polygon[3]=50.0f;polygon[4]=0.0f;polygon[5]=50.0f;
	//	point=60.0f/0.0f = inside
	//	point=60.0f/0.1f = outside
	//
	public static bool PointInPolygon(Vector2 point, Vector2[] polygon){
		int seg, test;
		bool inside = false;
		seg = 0;
		// test trails seg by one and starts at the last vertex, so the last-to-first edge closes
		// the polygon. An empty array returns false.
		test = polygon.Length-1;
		for(; seg<polygon.Length; seg++){
			// The half-open y test counts a vertex on the ray's height only once and skips
			// horizontal edges, which also keeps the division's denominator non-zero. The x test
			// counts edges crossed to the right of the point, and each crossing flips inside
			// (even-odd rule).
			if ( /*y*/( ( polygon[seg].y <= point.y && point.y < polygon[test].y )
				|| ( polygon[test].y <= point.y && point.y < polygon[seg].y ) )
					&& /*x*/( point.x < ( polygon[test].x - polygon[seg].x ) * ( point.y - polygon[seg].y ) / ( polygon[test].y - polygon[seg].y ) + polygon[seg].x) ){
				inside = !inside;
			}
			test = seg;
		}
		return inside;
	}
	//
	//	circle
	//
	public static bool CircleInPolygon(Vector2 circlePoint, float radius, Vector2[] polygon){
		bool inside;
		// A centre inside the polygon returns true without any edge checks.
		inside = PointInPolygon(circlePoint,polygon);
		if(inside)
			return true;
		//
		Vector2 point, closest;
		int n = polygon.Length;
		for(int p=0;p<n;p++){
			// The last edge wraps around to polygon[0].
			if((p+1) < n)
				point = polygon[p+1];
			else
				point = polygon[0];
			closest = PointSegmentClosest(circlePoint, polygon[p], point, true);
			// Strict less-than, so an edge exactly radius away does not count.
			if(Vector2.Distance(circlePoint,closest) < radius)
				return true;
		}
		return false;
	}
	public static bool PointInCircle(Vector2 point, Vector2 circlePoint, float radius){
		return Vector2.Distance(point,circlePoint) < radius;
	}
	//
	//	segment
	//
	public static bool PointInRegion(Vector2 point, Vector2 regionStart, Vector2 regionStop, float regionWidth){
		Vector2 closest;
		// The closest point is unclamped and then must lie on the segment. The region is therefore
		// a rectangle regionWidth wide along the segment, with flat ends.
		closest = PointSegmentClosest(point, regionStart, regionStop, false);
		return (
			Vector2.Distance(point,closest) < (regionWidth/2.0f)
			&& ClosestPointOnSegment(closest,regionStart,regionStop)
		);
	}
	//
	//	path
	//
	public static float CalcPathLength(Vector2[] plist){
		float length = 0;
		// Arrays with 0 or 1 points give 0.
		for(int i=0;i<plist.Length-1;i++){
			length += Vector2.Distance(plist[i],plist[i+1]);
		}
		return length;
	}
	//
	public static Vector2[] ReverseOrder(Vector2[] plist){
		int n = plist.Length;
		Vector2[] r = new Vector2[plist.Length];
		for(int i=0;i<plist.Length;i++){
			// n counts down from Length, so plist[0] lands in the last slot; the input array is
			// not changed.
			n--;
			r[n] = plist[i];
		}
		return r;
	}
	//
	//	sort
	//
	public static Vector2[] SortPoints(Vector2[] points, Vector2 reference){
		int p, i;
		float ld, pd;
		bool s;
		Vector2[] r;
		r = new Vector2[points.Length];
		for(p=0;p<points.Length;p++){
			i=0;
			pd=Vector2.Distance(reference,points[p]);
			for(int c=0;c<points.Length;c++){
				if(c!=p){
					ld=Vector2.Distance(reference,points[c]);
					// i counts the points strictly nearer to reference plus equally near points
					// with a lower index. That count is the rank, so each point gets its own slot
					// and ties keep input order. For example distances [3,1,3] give ranks 1, 0, 2.
					s=(pd==ld&&p>c);
					if(pd>ld || s)
						i++;
				}
			}
			r[i]=points[p];
		}
		return r;
	}
	//
	//	values
	//
	public static float ApplyLimit(float value, float minLimit, float maxLimit){
		// The upper limit is checked first.
		if(value>maxLimit)
			value=maxLimit;
		else if(value<minLimit)
			value=minLimit;
		return value;
	}
	public static void ApplyLimit(ref float value, float minLimit, float maxLimit){
		if(value>maxLimit)
			value=maxLimit;
		else if(value<minLimit)
			value=minLimit;
	}
	public static Vector2 ApplyLimit(Vector2 v, float xLimit, float yLimit){
		Vector2 ret = v;
		// Negative limits are made positive, so the range is symmetric: xLimit -2 clamps x=-5 to
		// -2.
		if(xLimit<0.0f) xLimit = -1.0f*xLimit;
		if(yLimit<0.0f) yLimit = -1.0f*yLimit;
		if(ret.x>xLimit)
			ret.x=xLimit;
		else if(ret.x<-xLimit)
			ret.x=-xLimit;
		if(ret.y>yLimit)
			ret.y=yLimit;
		else if(ret.y<-yLimit)
			ret.y=-yLimit;
		return ret;
	}
	public static void ApplyXLimit(ref Vector2 v, float limit){
		if(limit<0.0f) limit = -1.0f*limit;
		if(v.x>limit)
			v.x=limit;
		else if(v.x<-limit)
			v.x=-limit;
	}
	public static Vector2 ApplyXLimit(Vector2 v, float limit){
		Vector2 ret = v;
		if(limit<0.0f) limit = -1.0f*limit;
		if(ret.x>limit)
			ret.x=limit;
		else if(ret.x<-limit)
			ret.x=-limit;
		return ret;
	}
	public static void ApplyYLimit(ref Vector2 v, float limit){
		if(limit<0.0f) limit = -1.0f*limit;
		if(v.y>limit)
			v.y=limit;
		else if(v.y<-limit)
			v.y=-limit;
	}
	public static Vector2 ApplyYLimit(Vector2 v, float limit){
		Vector2 ret = v;
		if(limit<0.0f) limit = -1.0f*limit;
		if(ret.y>limit)
			ret.y=limit;
		else if(ret.y<-limit)
			ret.y=-limit;
		return ret;
	}
	public static void ApplyLimit(ref Vector2 v, float xLimit, float yLimit){
		v = ApplyLimit(v,xLimit,yLimit);
	}
	//
	//	random
	//
	public static Vector2 RandomPoint(Vector2 origin, float distance){
		// A whole degree from 0 to 359, since the int Random.Range excludes its maximum. The point
		// is placed distance along +x and rotated about origin.
		int angle = Random.Range(0,360);
		Vector2 point = origin + Vector2.right* distance;
		return RotatePoint(point, origin, angle);
	}
	public static Vector2 MakeRandomPoint(Vector2 centre, float minRadius, float maxRadius, System.Random random = null){
		if(random==null)
			random = Game.random;
		int angle = random.Next(0,360);
		// Both radii are truncated to int and Next excludes its maximum, so minRadius 2 and
		// maxRadius 5 give 2, 3 or 4.
		int distance = random.Next((int)minRadius,(int)maxRadius);
		Vector2 point = centre+new Vector2(1,0)*distance;
		return Geom.RotatePoint(point, centre, angle);
	}
	public static Vector2 MakeRandomPoint(Vector2 centre, float minRadius, float maxRadius, float scale, System.Random random = null){
		if(random==null)
			random = Game.random;
		int angle = random.Next(0,360);
		int min = (int)(minRadius*scale);
		int max = (int)(maxRadius*scale);
		// scale keeps fractional steps: minRadius 1.5, maxRadius 2 and scale 10 give Next(15,20),
		// then 15..19 divided by 10, so 1.5..1.9.
		float distance = random.Next(min, max) / scale;
		Vector2 point = centre+new Vector2(1,0)*distance;
		return Geom.RotatePoint(point, centre, angle);
	}
	public static Vector2 MakeRandomPoint(Vector2 origin, Vector2 direction, int angleLimit, int minDistance, int maxDistance){
		// The angle lies in [-angleLimit, angleLimit) and the distance in [minDistance,
		// maxDistance). direction is not normalized, so its length multiplies the distance.
		int angle = UnityEngine.Random.Range(-angleLimit,angleLimit);
		int distance = UnityEngine.Random.Range(minDistance,maxDistance);
		return Geom.RotatePoint(origin+(direction*distance), origin, angle);
	}
	public static float MakeRandomFloat(float minValue, float maxValue, float scale, System.Random random = null){
		if(random==null)
			random = Game.random;
		int min = (int)(minValue*scale);
		int max = (int)(maxValue*scale);
		// Same scaling as above: 0.25, 0.5 and scale 100 give 0.25..0.49.
		return random.Next(min, max) / scale;
	}
	//
	//	direction
	//
	public static bool isDirectionEqual(Vector2 direction1, Vector2 direction2, float tolerance){
		Vector2 point = direction1*2.0f;
		Vector2 directionTarget = direction2*2.0f;
		// Doubling both vectors makes this the same as comparing the undoubled distance with
		// tolerance/2.
		return Vector2.Distance(point,directionTarget)<tolerance;
	}
	public static bool isDirectionEqual(Vector3 direction1, Vector3 direction2, float tolerance){
		Vector3 point = direction1*2.0f;
		Vector3 directionTarget = direction2*2.0f;
		return Vector3.Distance(point,directionTarget)<tolerance;
	}
	//
	//	pointOnLine
	//
	public static GD PointDirection(Vector2 point, Vector2 LinePoint, Vector2 LineVector, float LineWidth){
		GD direction;
		float dist;
		Vector2 closest;
		//
		Vector2 front = LinePoint + LineVector;
		Vector2 back = LinePoint - LineVector;
		//
		closest = PointLineClosest(point, LinePoint, LineVector);
		// This is the point's distance from the line; within half LineWidth the result is plain
		// front or back.
		dist = PointLineDist(point, back, (front-back).normalized);
		//
		if(Vector2.Distance(closest,front) < Vector2.Distance(closest,back)){
			direction = GD.front;
			if(dist < LineWidth / 2.0f)
				return direction;
		}
		else{
			direction = GD.back;
			if(dist < LineWidth / 2.0f)
				return direction;
		}
		//
		Vector2 lv = RotatePoint(front, LinePoint, -90.0f) - LinePoint;
		front = LinePoint + lv;
		back = LinePoint - lv;
		//
		closest = PointLineClosest(point, LinePoint, lv);
		dist = PointLineDist(point, back, (front-back).normalized);
		if(Vector2.Distance(closest,front) < Vector2.Distance(closest,back)){
			if(dist < LineWidth / 2.0f)
				return GD.right;
			if(direction==GD.front)
				return GD.frontR;
			if(direction==GD.back)
				return GD.backR;
		}
		else{
			if(dist < LineWidth / 2.0f)
				return GD.left;
			if(direction==GD.front)
				return GD.frontL;
			if(direction==GD.back)
				return GD.backL;
		}
		//
		return direction;
	}
	//
	//	point relative to normDirection on LinePoint (like zombie)
	//	front/back + left/right width
	public static GD PointDir(Vector2 point, Vector2 linePoint, Vector2 lineVector, float FBWidth, float LRWidth){
		GD direction;
		float dist;
		Vector2 closest;
		//
		direction = GD.centre;
		//
		Region centre = new Region();
		centre.width = FBWidth*0.5f;
		centre.start = linePoint + lineVector*LRWidth*0.5f;
		centre.stop = linePoint - lineVector*LRWidth*0.5f;
		if(centre.Contains(point)){
			return direction;
		}
		//
		Vector2 front = linePoint + lineVector;
		Vector2 back = linePoint - lineVector;
		//
		closest = PointLineClosest(point, linePoint, lineVector);
		dist = Vector2.Distance(closest,point);
		//
		if(Vector2.Distance(closest,back) > Vector2.Distance(closest,front)){
			direction = GD.front;
			if(dist < FBWidth*0.5f){
				return direction;
			}
		}
		else{
			direction = GD.back;
			if(dist < FBWidth*0.5f){
				return direction;
			}
		}
		//
		Vector2 lv = (RotatePoint(front, linePoint, 90.0f) - linePoint).normalized;
		front = linePoint + lv;
		back = linePoint - lv;
		//
		closest = PointLineClosest(point, linePoint, lv);
		dist = Vector2.Distance(closest,point);
		if(Vector2.Distance(closest,back) > Vector2.Distance(closest,front)){
			if(dist < LRWidth*0.5f){
				direction = GD.left;
			}
			else if(direction==GD.front)
				direction = GD.frontL;
			else if(direction==GD.back)
				direction = GD.backL;
		}
		else{
			if(dist < LRWidth*0.5f){
				direction = GD.right;
			}
			else if(direction==GD.front)
				direction = GD.frontR;
			else if(direction==GD.back)
				direction = GD.backR;
		}
		//
		return direction;
	}
	//
	public static bool isCentreDirection(GD direction){
		return (direction == GD.centre);
	}
	public static bool isFrontDirection(GD direction){
		// Combined values belong to two groups; for example frontL counts as both front and left.
		return (direction==GD.front || direction==GD.frontL || direction==GD.frontR);
	}
	public static bool isBackDirection(GD direction){
		return (direction==GD.back || direction==GD.backL || direction==GD.backR);
	}
	public static bool isLeftDirection(GD direction){
		return (direction==GD.left || direction==GD.frontL || direction==GD.backL);
	}
	public static bool isRightDirection(GD direction){
		return (direction==GD.right || direction==GD.frontR || direction==GD.backR);
	}
	//
	public static bool isFrontDirection(Vector2 point, Vector2 LinePoint, Vector2 LineVector, float LineWidth){
		// Classifies with PointDirection, then applies the matching group test.
		return isFrontDirection(Geom.PointDirection(point,LinePoint,LineVector,LineWidth));
	}
	public static bool isBackDirection(Vector2 point, Vector2 LinePoint, Vector2 LineVector, float LineWidth){
		return isBackDirection(Geom.PointDirection(point,LinePoint,LineVector,LineWidth));
	}
	public static bool isRightDirection(Vector2 point, Vector2 LinePoint, Vector2 LineVector, float LineWidth){
		return isRightDirection(Geom.PointDirection(point,LinePoint,LineVector,LineWidth));
	}
	public static bool isLeftDirection(Vector2 point, Vector2 LinePoint, Vector2 LineVector, float LineWidth){
		return isLeftDirection(Geom.PointDirection(point,LinePoint,LineVector,LineWidth));
	}
	//
	//	chances
	//
	public static int CalcProbability(System.Collections.Generic.List<int> values){
		int count = 0;
		// Sums the weights; a total below 1 gives -1.
		for(int i=0;i<values.Count;i++)
			count += values[i];
		//
		if(count < 1)
			return -1;
		int c = 0;
		// chance runs from 1 to count, and the first index whose running sum reaches it wins, so
		// index i has probability values[i]/count. For example {2,3} gives index 0 for 1-2 and
		// index 1 for 3-5.
		int chance = UnityEngine.Random.Range(0,count)+1;
		for(int i=0;i<values.Count;i++){
			c += values[i];
			if(c >= chance){
				return i;
			}
		}
		return -1;
	}
	//
	//	selection
	//
	public static object SelectRandom(object[] objects){
		int i = UnityEngine.Random.Range(0,objects.Length);
		return objects[i];
	}
	public static int SelectRandom(int min, int max){
		// max+1 makes max itself selectable.
		return UnityEngine.Random.Range(min, max+1);
	}
	//
	//	tests
	//
	public static bool Inside(float value, float minValue, float maxValue){
		return ((value>=minValue) && (value<=maxValue));
	}
	//
	//	randoms
	//
	public static bool RandomResult0(){
		// Range(0,2) yields 0 or 1, so each of these returns true half the time.
		return UnityEngine.Random.Range(0, 2) == 0;
	}
	public static bool RandomResult1(){
		return UnityEngine.Random.Range(0, 2) == 1;
	}
	public static int Randomize(int min, int max){
		// max is exclusive here, unlike SelectRandom(int,int).
		return UnityEngine.Random.Range(min,max);
	}
}
