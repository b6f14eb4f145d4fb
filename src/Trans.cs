/*
 * Static helpers for Unity objects. They set or add to one axis of a transform's position or Euler
 * angles, build a Color from 0 to 255 channels or a packed int, find a descendant by index or
 * name, sort behaviours by distance to a point, and raycast against a collider or a plane.
 */
using UnityEngine;
using Bitverse.Unity.Gui;

public static class Trans {
	/// GameObject transform methods
	public static void setX( GameObject obj, float value, bool append=false )
	{
		// Transform.position returns a copy, so it is read into a local, changed and written back.
		// With append the value is added; otherwise it replaces that axis.
		Vector3 pos = obj.transform.position;
		if( append ) {
			pos.x += value;
		} else {
			pos.x = value;
		}
		obj.transform.position = pos;
	}

	public static void setX( Transform transform, float value, bool append=false )
	{
		Vector3 pos = transform.position;
		if( append ) {
			pos.x += value;
		} else {
			pos.x = value;
		}
		transform.position = pos;
	}

	public static void setY( GameObject obj, float value, bool append=false )
	{
		Vector3 pos = obj.transform.position;
		if( append ) {
			pos.y += value;
		} else {
			pos.y = value;
		}
		obj.transform.position = pos;
	}

	public static void setY( Transform transform, float value, bool append=false )
	{
		Vector3 pos = transform.position;
		if( append ) {
			pos.y += value;
		} else {
			pos.y = value;
		}
		transform.position = pos;
	}

	public static void setZ( GameObject obj, float value, bool append=false )
	{
		Vector3 pos = obj.transform.position;
		if( append ) {
			pos.z += value;
		} else {
			pos.z = value;
		}
		obj.transform.position = pos;
	}

	public static void setZ( Transform transform, float value, bool append=false )
	{
		Vector3 pos = transform.position;
		if( append ) {
			pos.z += value;
		} else {
			pos.z = value;
		}
		transform.position = pos;
	}

    //GameObjectに対するダイレクトの回転処理

    //X回転
    public static void pitch(MonoBehaviour obj, float value, bool append = false)
    {
        // eulerAngles is read back as Unity reports it, which may differ from the values last set,
        // so append adds to that reading.
        Vector3 ang = obj.transform.eulerAngles;
        if (append == true)
        {
            ang.x += value;
        }
        else
        {
            ang.x = value;
        }
        obj.transform.eulerAngles = ang;
    }

    //X回転
    public static void pitch(Transform transform, float value, bool append = false)
    {
        Vector3 ang = transform.eulerAngles;
        if (append == true)
        {
            ang.x += value;
        }
        else
        {
            ang.x = value;
        }
        transform.eulerAngles = ang;
    }

    //Y回転
    public static void yaw(MonoBehaviour obj, float value, bool append = false)
	{
        Vector3 ang = obj.transform.eulerAngles;
        if (append == true)
        {
            ang.y += value;
        }
        else
        {
            ang.y = value;
        }
        obj.transform.eulerAngles = ang;
    }

    //Y回転
    public static void yaw(Transform transform, float value, bool append = false)
    {
        Vector3 ang = transform.eulerAngles;
        if (append == true)
        {
            ang.y += value;
        }
        else
        {
            ang.y = value;
        }
        transform.eulerAngles = ang;
    }


    //Z回転
    public static void roll(MonoBehaviour obj, float value, bool append = false)
    {
        Vector3 ang = obj.transform.eulerAngles;
        if (append == true)
        {
            ang.z += value;
        }
        else
        {
            ang.z = value;
        }
        obj.transform.eulerAngles = ang;
    }

    //Z回転
    public static void roll(Transform transform, float value, bool append = false)
    {
        Vector3 ang = transform.eulerAngles;
        if (append == true)
        {
            ang.z += value;
        }
        else
        {
            ang.z = value;
        }
        transform.eulerAngles = ang;
    }

    //カラーのメークヘルパー
    public static Color MakeColor(int r, int g, int b, int a = 255)
    {
        // Each channel is clamped to 0 to 255 before dividing, so 300 gives 1.0 and -5 gives 0.
        if (r > 255)
        {
            r = 255;
        }
        else if (r < 0)
        {
            r = 0;
        }
        if (g > 255)
        {
            g = 255;
        }
        else if (g < 0)
        {
            g = 0;
        }
        if (b > 255)
        {
            b = 255;
        }
        else if (b < 0)
        {
            b = 0;
        }
        if (a > 255)
        {
            a = 255;
        }
        else if (a < 0)
        {
            a = 0;
        }
        return new Color((float)r / 255, (float)g / 255, (float)b / 255, (float)a / 255);
    }

    public static Color MakeColor(int value)
    {
        // GetBytes puts the least significant byte first on little-endian machines, so 0xFF336699
        // gives r 0x33, g 0x66, b 0x99 and a 0xFF. Byte values never trip the clamps.
        byte[] vs = System.BitConverter.GetBytes(value);
        return MakeColor(vs[2], vs[1], vs[0], vs[3]);
    }

    public static Transform GetChild(Transform parent, int index)
    {
        // GetComponentsInChildren puts parent itself at index 0 and skips inactive objects, so
        // index 1 is the first descendant found. An index past the end gives null.
        Transform[] childs = parent.GetComponentsInChildren<Transform>();
        if (childs == null || index >= childs.Length)
        {
            return null;
        }
        return childs[index];
    }

    public static Transform GetChild(GameObject parent, int index)
    {
        return GetChild(parent.transform, index);
    }

    public static Transform GetChild(MonoBehaviour parent, string childName)
    {
        return GetChild(parent.transform, childName);
    }

    public static Transform GetChild(Transform parent, string childName)
    {
        Transform[] childs = parent.GetComponentsInChildren<Transform>();
        // The search also covers parent itself and returns the first name match in hierarchy
        // order; inactive children are not searched.
        foreach (Transform target in childs)
        {
            if (target.name == childName)
            {
                return target;
            }
        }
        return null;
    }

    public static Transform GetChild(GameObject parent, string childName)
    {
        return GetChild(parent.transform, childName);
    }

    public static MonoBehaviour[] Sort(MonoBehaviour[] objects, Vector3 refCoord)
    {
        // Bubble sort in place by ascending distance to refCoord, recomputing both distances on
        // every comparison. The same array is returned, so the caller's array is reordered too.
        for (int i = 0; i < objects.Length - 1; i++)
        {
            for (int j = 1; j < objects.Length - i; j++)
            {
                float distance = Vector3.Distance(objects[j].transform.position, refCoord);
                float prev = Vector3.Distance(objects[j - 1].transform.position, refCoord);
                if (distance < prev)
                {
                    MonoBehaviour obj = objects[j - 1];
                    objects[j - 1] = objects[j];
                    objects[j] = obj;
                }
            }
        }
        return objects;
    }

    public static MonoBehaviour[] Sort(MonoBehaviour[] objects, Vector2 refCoord)
    {
        for (int i = 0; i < objects.Length - 1; i++)
        {
            for (int j = 1; j < objects.Length - i; j++)
            {
                // Same ordering, but it compares 2D distances after Geom.V3ToV2 converts each
                // position.
                float distance = Vector2.Distance(Geom.V3ToV2(objects[j].transform.position), refCoord);
                float prev = Vector2.Distance(Geom.V3ToV2(objects[j - 1].transform.position), refCoord);
                if (distance < prev)
                {
                    MonoBehaviour obj = objects[j - 1];
                    objects[j - 1] = objects[j];
                    objects[j] = obj;
                }
            }
        }
        return objects;
    }

    public static bool RaycastCollider(Ray ray, Collider collider, float maxDistance, out Vector3 point )
    {
        RaycastHit hit;
        // maxDistance is measured along the ray; a miss sets point to zero and returns false.
        if ( collider.Raycast( ray, out hit, maxDistance ) ) {
            point = hit.point;
            return true;
        }

        point = Vector3.zero;
        return false;
    }

    public static bool RaycastPlane( Ray ray, Vector3 planePosition, Vector3 planeUp, float maxDistance, out Vector3 point )
    {
        float distance = 0f;
        // The plane passes through planePosition with planeUp as its normal.
        Plane plane = new Plane( planeUp, planePosition );
        if ( plane.Raycast( ray,out distance ) ) {
            point = ray.GetPoint( distance );
            // Success needs the hit within maxDistance of planePosition, not of the ray origin.
            // point keeps the hit even when this returns false.
            return Vector3.Distance( planePosition, point ) < maxDistance;
        }

        point = Vector3.zero;
        return false;
    }
}
