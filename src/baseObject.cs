/*
 * Gives each game object access to its Unity transform on the ground plane. A 2D vector maps x to
 * world x and y to world z, and world y is the height. Position, facing, look-at and distance each
 * come in a 3D form and a 2D form built on that mapping.
 */
using UnityEngine;

public class BaseObject : MonoBehaviour
{
    public int id;

    public Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public Vector2 position2d
    {
        get
        {
            Vector2 v2;
            v2.x = transform.position.x;
            v2.y = transform.position.z;

            return v2;
        }
        set
        {
            Vector3 v3;
            v3.x = value.x;
            v3.z = value.y;
            // Height is kept, so setting (3, 7) on an object at height 1.5 moves it to world (3,
            // 1.5, 7).
            v3.y = transform.position.y;

            transform.position = v3;
        }
    }

    public float height
    {
        get { return transform.position.y; }
        set
        {
            Vector3 v3 = transform.position;
            v3.y = value;
            transform.position = v3;
        }
    }

    public Vector3 lookDirection
    {
        get { return transform.forward;  }
        set { transform.forward = value; }
    }

    public Vector2 lookDirection2d
    {
        get 
        {
            Vector3 v3 = transform.forward;

            Vector2 v2;
            v2.x = v3.x;
            v2.y = v3.z;

            return v2;
        }
        set 
        {
            // Starting from the current forward keeps its y part, so a tilted object stays tilted.
            Vector3 v3 = transform.forward;

            v3.x = value.x;
            v3.z = value.y;

            transform.forward = v3;
        }
    }

    public void LookAt(Vector3 lookPoint)
    {
        transform.LookAt(lookPoint);
    }

    public void LookAt(Vector2 lookPoint)
    {
        // Uses the object's own height as the target's y, so the turn stays level.
        transform.LookAt(new Vector3(lookPoint.x, transform.position.y, lookPoint.y));
    }

    public float Distance(Vector3 v)
    {
        return Vector3.Distance(this.position, v);
    }

    public float Distance(Vector2 v)
    {
        return Vector2.Distance(this.position2d, v);
    }
}
