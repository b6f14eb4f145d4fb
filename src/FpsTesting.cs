/*
 * Debug driver that sweeps the main camera's look target back and forth between x -25 and 25 at 6
 * units per second. It also shows a smoothed frame time, the frame rate, and the minimum and
 * maximum rate. Each mouse release, once readings are ready, adds the next test scene additively.
 * Scene 4 replaces scene 3, and the next click loads test_scene_1 in single mode.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FpsTesting : MonoBehaviour {
	public GUIText infoText;

	private Vector3 _camTarget = new Vector3(-25f, 0f, 0f);
	private float _deltaTime;
	private float _minFps;
	private float _maxFps;
	private bool _readyFps;
	/// <summary>
	/// Number of the most recently loaded test scene, starting at 1.
	/// </summary>
	private int _scene = 1;
	private int _direction;

	private void Start () {
		Camera.main.fieldOfView = 45;
		Camera.main.transform.localPosition = new Vector3 (0f, 15f, -40f);
		Camera.main.transform.localEulerAngles = new Vector3 (30f, 0f, 0f);
		// Min and max tracking starts only when this callback runs. The 10000 sentinel lets the
		// first sample become the minimum.
		JQ.Trigger(5, new NotifyEvent(() => {
			_readyFps = true;
			_minFps = 10000f;
			_maxFps = 0f;
		}));
	}

	private void ShowFps()
	{
		// Exponential moving average with weight 0.1, so a single spike shifts the shown value by
		// a tenth of the difference.
		_deltaTime += (Time.deltaTime - _deltaTime) * 0.1f;

		float msec = _deltaTime * 1000.0f;
		float fps = 1.0f / _deltaTime;

		// Min and max are stored truncated to whole frames per second.
		if (fps < _minFps) _minFps = (int)fps;
		if (fps > _maxFps) _maxFps = (int)fps;

		// While readings are not ready, min and max show 0, which hides samples taken during a
		// scene load.
		if (!_readyFps) {
			_minFps = 0f;
			_maxFps = 0f;
		}

		infoText.text = string.Format ("{0:0.0} ms ({1:0.} fps)", msec, fps) + 
			System.Environment.NewLine + "Min : " + _minFps + "  /  Max : " + _maxFps;
	}

	private void LoadScene(string scene)
	{
		_readyFps = false;
		JQ.Trigger(5, new NotifyEvent(() => {
			_readyFps = true;
			_minFps = 10000f;
			_maxFps = 0f;
		}));

		SceneManager.LoadScene (scene, LoadSceneMode.Additive);
	}

	private void Update()
	{
		ShowFps ();

		if (_direction == 0) {
			_camTarget += Vector3.right * Time.deltaTime * 6f;
			Camera.main.transform.LookAt (_camTarget);
			if (_camTarget.x > 25f) {
				_direction = 1;
			}
		} else if (_direction == 1) {
			_camTarget += Vector3.left * Time.deltaTime * 6f;
			Camera.main.transform.LookAt (_camTarget);
			if (_camTarget.x < -25f) {
				_direction = 0;
			}
		}

		// _readyFps also gates clicks, so a new scene cannot be stacked before the previous
		// callback has fired.
		if (Input.GetMouseButtonUp (0) && _readyFps) {
			_scene++;

			if (_scene == 5) {
				SceneManager.LoadScene("test_scene_1", LoadSceneMode.Single);
				return;
			}

			if (_scene == 4) {
				SceneManager.UnloadScene ("test_scene_3");
				LoadScene ("test_scene_4");
			} else {
				LoadScene ("test_scene_" + _scene);
			}
		}
	}
}
