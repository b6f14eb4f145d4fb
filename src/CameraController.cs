/*
 * Each frame, moves the game camera toward a focus point picked from the match state and clamps
 * that point to bounds for the current view. In the 3D normal view it also widens the field of
 * view and tilts down during stoppages, then reverses once play resumes. Setup must run before
 * Loop, because only Setup fills the clamp bounds and the starting lens and pose. Awake connects a
 * TransformRecorder to this object. Its keyframes hold position, rotation and field of view, and
 * its start and stop callbacks save and restore the live pose around a replay. The network helpers
 * exchange only field of view and a two-component position.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	/// <summary>
	/// Awake assigns this, so it always points at the most recently awakened instance.
	/// </summary>
	public static CameraController current;

	private TransformRecorder _rec;

	/// <summary>
	/// Bounds for the focus x and z, passed to Geom.ApplyLimit in Loop. Only Setup assigns them, so
	/// before Setup they are all zero.
	/// </summary>
	private float n_xlimit;
	private float p_xlimit;
	private float n_zlimit;
	private float p_zlimit;

	/// <summary>
	/// ZoomLoop keeps the camera's local x angle between these values. It raises the angle toward
	/// 35 while zooming out and lowers it toward 27 while zooming in.
	/// </summary>
	private float _maxAngle = 35.0f;
	private float _minAngle = 27.0f;
	/// <summary>
	/// Loop sets this to 1 during a free kick, offside, out or goal stoppage and to -1 while play
	/// continues. Before the first Loop it is 0, and ZoomLoop then changes nothing.
	/// </summary>
	private int _zoomDirection;

	public TransformRecorder rec {
		get { return _rec; }
	}

	private void Awake()
	{
		current = this;
		_rec = new TransformRecorder();
		_rec.OnPlayKey = new PlayKeyEvent(OnPlayKey);
		_rec.OnCreateKey = new CreateKeyEvent (OnCreateKey);
		_rec.OnStartReplay = new RecorderEvent (OnStartReplay);
		_rec.OnStopReplay = new RecorderEvent (OnStopReplay);
	}

	public void Setup()
	{
		// The 2D view uses a camera pointing straight down and returns early, so
		// Settings.cameraView has no effect in 2D.
		if (Game.is2D) {
			n_xlimit = -38f;
			p_xlimit = 38f;
			n_zlimit = -16f;
			p_zlimit = 18f;
			Cam.game.fieldOfView = 45f;
			Cam.game.transform.localPosition = new Vector3 (0f, 45f, 0f);
			Cam.game.transform.localEulerAngles = new Vector3 (90f, 0f, 0f);
			return;
		}
		// If cameraView matches none of the three branches, the bounds and pose keep whatever
		// values they had before.
		if (Settings.cameraView == CameraView.top) {
			n_xlimit = -45f;
			p_xlimit = 45f;
			n_zlimit = -16;
			p_zlimit = 14f;
			Cam.game.fieldOfView = 45f;
			Cam.game.transform.localPosition = new Vector3 (0f, 44f, -38f);
			Cam.game.transform.localEulerAngles = new Vector3 (50f, 0f, 0f);
		} else if (Settings.cameraView == CameraView.wide) {
			n_xlimit = -48f;
			p_xlimit = 48f;
			n_zlimit = -14;
			p_zlimit = 16f;
			Cam.game.fieldOfView = 45f;
			Cam.game.transform.localPosition = new Vector3 (0f, 30f, -40f);
			Cam.game.transform.localEulerAngles = new Vector3 (40f, 0f, 0f);
		} else if (Settings.cameraView == CameraView.normal) {
			n_xlimit = -50f;
			p_xlimit = 50f;
			n_zlimit = -22;
			p_zlimit = 14f;
			Cam.game.fieldOfView = 30f;
			Cam.game.transform.localPosition = new Vector3 (0f, 18f, -32f);
			Cam.game.transform.localEulerAngles = new Vector3 (27f, 0f, 0f);
		}
		// A view chosen while paused keeps its lens when Resume puts the saved pose back.
		_rec.oldFieldOfView = Cam.game.fieldOfView;
	}

	public void OnStartReplay()
	{
		_rec.oldPosition = transform.position;
		_rec.oldRotation = transform.eulerAngles;
		// The field of view is stored too, so OnStopReplay restores the lens together with the pose.
		_rec.oldFieldOfView = Cam.game.fieldOfView;
	}
		
	public void OnStopReplay()
	{
		transform.position = _rec.oldPosition;
		transform.eulerAngles = _rec.oldRotation;
		Cam.game.fieldOfView = _rec.oldFieldOfView;
	}

	private TransformKeyFrame OnCreateKey()
	{
		return new TransformKeyFrame (transform.position, transform.eulerAngles, Cam.game.fieldOfView);
	}

	private void OnPlayKey(TransformKeyFrame key)
	{
		transform.position = key.position;
		transform.eulerAngles = key.rotation;

		// During an offside replay in the 3D normal view, the recorded field of view is ignored
		// and ZoomLoop drives the lens and tilt using the current _zoomDirection.
		if (Game.is3D && Settings.cameraView == CameraView.normal
		    && Game.system.state == GameState.Offside) {
			ZoomLoop ();
		} else {
			Cam.game.fieldOfView = key.fieldOfView;
		}
	}

	public CameraPackage GetNetworkData()
	{
		CameraPackage package = new CameraPackage ();
		package.fieldOfView = Cam.game.fieldOfView;
		package.position = Geom.V3ToV2 (transform.position);
		return package;
	}

	public void NetworkUpdate(CameraPackage package)
	{
		Cam.game.fieldOfView = package.fieldOfView;
		// Rotation is not part of the package, so the receiving camera keeps its own rotation.
		transform.position = Geom.V2ToV3 (package.position, 0f);
	}

	public void Loop()
	{
		// focusPoint marks a fixed set-piece target. When it is set, each step is cut to 60
		// percent.
		bool focusPoint = false;
		Vector3 cameraPos = transform.position;
		Vector3 focusPos = Game.ball.position;

		// The zoom direction and stoppage focus are set before the replay and pause check, so they
		// stay current even while the camera is frozen.
		if (!Game.system.isGameContinue) {
			if (Game.system.state == GameState.Freekick || Game.system.state == GameState.Offside
			    || Game.system.state == GameState.Out || Game.system.state == GameState.Goal) {
				_zoomDirection = 1;
			}

			if (Game.system.state != GameState.Goal) {
				// For stoppages other than a goal, the focus moves to the event point. The point's
				// y value becomes the world z.
				focusPos.x = Game.system.lastEvent.usePoint.x;
				focusPos.z = Game.system.lastEvent.usePoint.y;
			}
		} else {
			_zoomDirection = -1;
		}
		
		if (_rec.isReplay || Game.isPause) {
			return;
		}

		// After an out, the camera stays on the ball for 1.5 seconds past the event time. It then
		// aims 12 units along the team's front vector from the event point.
		if (Game.system.state == GameState.Out && (Game.system.lastEvent.realTime + 1.5f) < Time.time) {
			Vector2 position = Game.system.lastEvent.usePoint + Game.system.lastEvent.userTeam.vector.front * 12;
			focusPoint = true;
			focusPos.x = position.x;
			focusPos.z = position.y;
		} else if (Game.is3D && Game.system.state == GameState.Corner) {
			focusPoint = true;
			if (focusPos.z > 0) {
				focusPos.z = 14;
			} else {
				focusPos.z = -20;
			}
		} else if (Game.system.state == GameState.Offside) {
			Vector2 position = Game.system.lastEvent.usePoint + Game.system.lastEvent.userTeam.vector.front * 6;
			focusPos.x = position.x;
			focusPos.z = position.y;
		} else if (Game.system.state == GameState.Freekick || Game.system.state == GameState.Penalty) {
			Vector2 position = Game.system.lastEvent.usePoint + Game.ball.owner.vector.front * 12;
			focusPos.x = position.x;
			focusPos.z = position.y;
		} else if (Game.system.state != GameState.Centre) {
			Vector2 position = Game.ball.position2d + Game.ball.owner.goDirection * 8f;
			if (Game.ball.isUnowned) {
				position = Game.ball.position2d + Game.ball.shotInf.shotDirection * 8f;
			}
			focusPos.x = position.x;
			focusPos.z = position.y;
		}
		
		focusPos.y = 0f;
		Geom.ApplyLimit (ref focusPos.x, n_xlimit, p_xlimit);
		Geom.ApplyLimit (ref focusPos.z, n_zlimit, p_zlimit);
		
		// The step per call is distance times 0.7/40, or 0.7/20 for a loose goal shot, which gives
		// an eased approach. For example, at 20 units away the camera moves 0.35 units. Below a
		// step of 0.005, which is about 0.29 units away, it does not move.
		float distance = Vector3.Distance (cameraPos, focusPos);
		float speed = (distance * 0.7f / 40f);
		if (Game.ball.shotInf.shotType == ShotType.goalShot && Game.ball.isUnowned) {
			speed = (distance * 0.7f / 20f);
		}
		if (speed > 0.005f) {
			if (focusPoint) {
				speed *= 0.6f;
			}
			transform.position += (focusPos - cameraPos).normalized * speed;
		}

		if (Game.is3D && Settings.cameraView == CameraView.normal) {
			ZoomLoop ();
		}
	}

	/// <summary>
	/// Changes the lens by 5 per second between 30 and 40, and the pitch by 10 degrees per second
	/// between 27 and 35. Each bound is checked before the step, so one frame's step can overshoot
	/// it.
	/// </summary>
	private void ZoomLoop()
	{
		Vector3 angle = Cam.game.transform.localEulerAngles;
		if (_zoomDirection == 1) {
			if (Cam.game.fieldOfView < 40) {
				Cam.game.fieldOfView += Time.deltaTime * 5 * _zoomDirection;
			}
			if (angle.x < _maxAngle) {
				angle.x += 10 * Time.deltaTime;
				Cam.game.transform.localEulerAngles = angle;
			}
		} else if (_zoomDirection == -1) {
			if (Cam.game.fieldOfView > 30) {
				Cam.game.fieldOfView += Time.deltaTime * 5 * _zoomDirection;
			}
			if (angle.x > _minAngle) {
				angle.x -= 10 * Time.deltaTime;
				Cam.game.transform.localEulerAngles = angle;
			}
		}
	}
}
