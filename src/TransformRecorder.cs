using UnityEngine;
using System.Collections.Generic;

// Key frames of one object (ball, player or camera), one per RecorderManager frame from the frame it
// was first recorded in. The owner fills the callbacks and keeps its live state in the old* slots
// (OnStartReplay saves them, OnStopReplay and Game.Resume put them back).
public class TransformRecorder
{
	List<TransformKeyFrame> _keys = new List<TransformKeyFrame>();
	int _firstFrame;
	bool _isReplay;
	TransformKeyFrame _pausePose;
	TransformRecorder _live;

	public PlayKeyEvent OnPlayKey;
	public CreateKeyEvent OnCreateKey;
	public RecorderEvent OnStartReplay;
	public RecorderEvent OnStopReplay;

	public Vector3 oldPosition;
	public Vector3 oldRotation;
	public Vector3 oldVelocity;
	public Anim oldAnim;
	public float oldAnimSpeed;
	public float oldAnimTime;
	public float oldFieldOfView;
	public bool oldKinematic;

	public bool isReplay { get { return _isReplay; } }

	public void ClearKeys()
	{
		_keys.Clear();
	}

	public void CreateKey(int frame)
	{
		if (_keys.Count == 0) _firstFrame = frame;
		_keys.Add(OnCreateKey());
	}

	public void PlayKey(int frame)
	{
		int i = frame - _firstFrame;
		if (i >= 0 && i < _keys.Count) OnPlayKey(_keys[i]);
	}

	// While the game is paused Game.Pause already holds the live state in the old* slots, so the
	// paused pose is kept as a key and put back at the end instead.
	public void StartReplay(bool paused)
	{
		_isReplay = true;
		if (paused) _pausePose = OnCreateKey();
		else if (OnStartReplay != null)
		{
			OnStartReplay();
			_live = (TransformRecorder)MemberwiseClone();
		}
	}

	public void StopReplay()
	{
		if (!_isReplay) return;
		_isReplay = false;
		if (_pausePose != null)
		{
			OnPlayKey(_pausePose);
			_pausePose = null;
		}
		else if (OnStopReplay != null)
		{
			// A pause during the replay left a replayed pose in the old* slots: the live one goes back.
			oldPosition = _live.oldPosition; oldRotation = _live.oldRotation; oldVelocity = _live.oldVelocity; oldKinematic = _live.oldKinematic;
			oldAnim = _live.oldAnim; oldAnimSpeed = _live.oldAnimSpeed; oldAnimTime = _live.oldAnimTime; oldFieldOfView = _live.oldFieldOfView;
			OnStopReplay();
		}
	}
}
