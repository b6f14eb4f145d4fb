using UnityEngine;

// Marker that follows a player who has just come on; it counts down only while the match runs.
public class PlayerTargetHandler : MonoBehaviour
{
	BasePlayer _player;
	float _time;

	public void Initialize(BasePlayer player, float duration)
	{
		_player = player;
		_time = duration;
		transform.position = player.position;
	}

	void LateUpdate()
	{
		if (!Game.isPause) _time -= Time.deltaTime;
		if (_time <= 0)
		{
			Destroy(gameObject);
			return;
		}
		transform.position = _player.position;
	}
}
