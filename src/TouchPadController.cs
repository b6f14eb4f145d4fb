using UnityEngine;
using Bitverse.Unity.Gui;

// Action buttons of the mobile controls. A button counts as held from MouseDown until MouseUp and
// is reported at least once, so a quick tap still charges and fires one key.
public class TouchPadController : MonoBehaviour
{
	public static TouchPadController current;

	BitControl _control;
	BitControl[] _attackButtons;
	BitControl[] _defenceButtons;
	int _mode = -1;
	JKey _key;
	bool _released;

	void Awake()
	{
		current = this;
		_control = GetComponent<BitControl>();
		_attackButtons = new BitControl[] { Button("btn_pass", JKey.pass), Button("btn_through", JKey.through), Button("btn_shot", JKey.shot), Button("btn_sprint", JKey.sprint) };
		_defenceButtons = new BitControl[] { Button("btn_press", JKey.press), Button("btn_select", JKey.select), Button("btn_dash", JKey.dash) };
		_control.Visible = false;
	}

	BitControl Button(string name, JKey key)
	{
		BitControl button = Gui.GetControl(_control, name);
		button.MouseDown += delegate { _key = key; _released = false; };
		button.MouseUp += delegate { _released = true; };
		return button;
	}

	// 1: our team has the ball (pass, through, shot, sprint); 0: it has not (press, select, dash).
	public void ShowButtons(int mode)
	{
		if (mode == _mode) return;
		_mode = mode;
		foreach (BitControl b in _attackButtons) b.Visible = mode == 1;
		foreach (BitControl b in _defenceButtons) b.Visible = mode == 0;
	}

	public JKey GetKey()
	{
		JKey key = _key;
		if (_released) _key = JKey.none;
		return key;
	}

	public void Show()
	{
		_control.Visible = true;
	}

	public void Hide()
	{
		_control.Visible = false;
		_key = JKey.none;
	}
}
