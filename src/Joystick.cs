using UnityEngine;
using Bitverse.Unity.Gui;

// On-screen stick of the mobile controls (a BitControl on the same object). Dragging aims from the
// pad centre to the finger; letting go off the pad keeps that run direction, a tap on the pad
// stops it.
public class Joystick : MonoBehaviour
{
	public static Joystick current;

	BitControl _control;
	Vector2 _direction;

	void Awake()
	{
		current = this;
		_control = GetComponent<BitControl>();
		_control.MouseDrag += delegate { Aim(); };
		_control.MouseUp += delegate { Aim(); };
		_control.MouseClick += delegate { _direction = Vector2.zero; };
		_control.Visible = false;
	}

	void Aim()
	{
		Rect rect = _control.AbsolutePosition;
		Vector2 delta = _control.Stage.GetMousePosition() - rect.center;
		// GUI y grows downward, the pitch's forward is screen up.
		delta.y = -delta.y;
		if (Vector2.Distance(delta, Vector2.zero) > rect.width * 0.1f)
		{
			_direction = delta.normalized;
		}
	}

	public Vector2 GetDirection()
	{
		return _direction;
	}

	public void Show()
	{
		_control.Visible = true;
	}

	public void Hide()
	{
		_control.Visible = false;
		_direction = Vector2.zero;
	}
}
