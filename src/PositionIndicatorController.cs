using UnityEngine;
using System.Collections.Generic;

// Keeps the goals and goal chances of the match in order and replays one of them from the record:
// five seconds before the event to two seconds after it.
public class PositionIndicatorController : MonoBehaviour
{
	public static PositionIndicatorController current;

	List<EventInfo> _events = new List<EventInfo>();

	void Awake()
	{
		current = this;
	}

	public void Reset()
	{
		_events.Clear();
	}

	public void OnAddNewEvent(EventInfo e)
	{
		if (e.state == GameState.Goal || e.state == GameState.GoalPosition)
		{
			_events.Add(e);
		}
	}

	public List<EventInfo> GetGoalEvents()
	{
		return _events;
	}

	// A single replay is not started over a running one; the replay browser (single false) moves the
	// running replay on to the chosen event.
	public void Play(EventInfo e, float step, bool single)
	{
		if (single && Game.system.recorder.isReplay) return;

		Game.system.recorder.StartReplay(e.eventTime - 5, 7, step, e);
	}
}
