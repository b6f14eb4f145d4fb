using UnityEngine;
using System.Collections.Generic;

// Records every registered object once per simulation step and plays a stretch of the record back.
// recPosition/time are the frame and time the next RecLoop writes (EventInfo.eventFrame/eventTime).
// In a replay each key stays step seconds (0.02 is real speed); PlayLoop(false) holds the frame
// while the replay clock runs on, and the replay stops by itself once its duration is played.
public class RecorderManager
{
	List<TransformRecorder> _recorders = new List<TransformRecorder>();
	List<float> _times = new List<float>();
	int _recPosition;
	float _time;
	bool _isReplay;
	EventInfo _playEvent;
	int _playPosition;
	int _startFrame;
	int _endFrame;
	float _step;
	float _playTime;

	public RecorderEvent OnStartReplay;
	public RecorderEvent OnStopReplay;

	public bool isReplay		{ get { return _isReplay; } }
	public EventInfo playEvent	{ get { return _playEvent; } }
	public int playPosition		{ get { return _playPosition; } }
	public int recPosition		{ get { return _recPosition; } }
	public float time			{ get { return _time; } }

	public void AddRecorder(TransformRecorder rec)
	{
		if (!_recorders.Contains(rec)) _recorders.Add(rec);
	}

	public void RecLoop()
	{
		foreach (TransformRecorder rec in _recorders) rec.CreateKey(_recPosition);
		_times.Add(_time);
		_recPosition++;
		_time += Time.deltaTime;
	}

	// A call during a replay moves it to the new stretch without saving poses again.
	public void StartReplay(float startTime, float duration, float step, EventInfo e)
	{
		if (_recPosition == 0) return;

		_startFrame = FrameAt(startTime);
		_endFrame = FrameAt(startTime + duration);
		_step = step;
		_playTime = 0;
		_playEvent = e;

		if (!_isReplay)
		{
			_isReplay = true;
			bool paused = Game.isPause;
			foreach (TransformRecorder rec in _recorders) rec.StartReplay(paused);
			if (OnStartReplay != null) OnStartReplay();
		}
		PlayFrame(_startFrame);
	}

	public void StopReplay()
	{
		if (!_isReplay) return;

		_isReplay = false;
		foreach (TransformRecorder rec in _recorders) rec.StopReplay();
		if (OnStopReplay != null) OnStopReplay();
	}

	public void PlayLoop(bool advance)
	{
		if (!_isReplay) return;

		_playTime += Time.deltaTime;
		int frame = _startFrame + (int)(_playTime / _step);
		if (frame > _endFrame)
		{
			StopReplay();
		}
		else if (advance && frame != _playPosition)
		{
			PlayFrame(frame);
		}
	}

	void PlayFrame(int frame)
	{
		_playPosition = frame;
		foreach (TransformRecorder rec in _recorders) rec.PlayKey(frame);
	}

	int FrameAt(float t)
	{
		int i = _times.BinarySearch(t);
		if (i < 0) i = ~i;
		return i < _recPosition ? i : _recPosition - 1;
	}
}
