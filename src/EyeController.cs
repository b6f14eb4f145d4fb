/*
 * Replays the idle animation at random intervals of 2.1 to 3.4 seconds.
 */
using UnityEngine;

public class EyeController : MonoBehaviour {
	private float _animTime;

	void Update () {
		if (Time.time > _animTime) {
			GetComponent<Animation> ().Play ("idle");
			_animTime = Time.time + 2 + (Random.Range (1, 15) / 10f);
		}
	}
}
