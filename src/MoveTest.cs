/*
 * While P is held, each frame moves this object so the child would sit where Geom.MovePoint steps
 * it toward the target, keeping the child's present distance and direction from this object.
 */
using UnityEngine;

public class MoveTest : MonoBehaviour 
{
	public Transform target,child;
	Vector3 _position, _lastDirection;
	float _distance;
	
	public MoveTest()
	{
	}

	void Update()
	{
		if(Input.GetKey(KeyCode.P))
		{
			Loop();
		}
	}

	void Loop()
	{
		_position = Geom.MovePoint(child.transform.position,target.position,Time.deltaTime * 2f);
		_lastDirection = Vector3.Normalize(child.transform.position - this.transform.position);
		_distance = Vector3.Distance(child.transform.position,this.transform.position);
		transform.position = _position - _lastDirection * _distance;
	}
}
