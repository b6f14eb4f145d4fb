/*
 * Destroys its game object a random 6 to 9 whole seconds after Awake.
 */
using UnityEngine;

public class FootShadow : MonoBehaviour {
	private float _dieTime;

	private void Awake () {
		_dieTime = Time.time + Random.Range (6, 10);
	}
	
	private void Update () {
		if (Time.time > _dieTime) {
			Destroy (gameObject);
		}
	}
}
