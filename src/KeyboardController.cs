/*
 * Polls the keyboard for one player: arrow keys form a movement vector, W/A/S/D yield one action
 * key, and E, Q, D and A answer single-button checks. The last instance to run Awake is exposed as
 * current.
 */
using UnityEngine;

public class KeyboardController : MonoBehaviour 
{
	public static KeyboardController current;

	public KeyboardController()
	{
	}

	void Awake()
	{
		current = this;
	}

	/// <summary>
	/// Up wins over down and right over left; up plus right gives (1,1), length about 1.41, not
	/// normalized.
	/// </summary>
	public Vector2 GetDirection()
	{
		Vector2 dir = Vector2.zero;

		if(Input.GetKey(KeyCode.UpArrow))
		{
			dir += Vector2.up;
		}
		else if(Input.GetKey(KeyCode.DownArrow))
		{
			dir -= Vector2.up;
		}

		if(Input.GetKey(KeyCode.RightArrow))
		{
			dir += Vector2.right;
		}
		else if(Input.GetKey(KeyCode.LeftArrow))
		{
			dir -= Vector2.right;			
		}

		return dir;
	}

	public JKey GetKey()
	{
		// Only one key is reported per frame, checked in the order W, A, S, D.
		JKey k = JKey.none;

		if(Input.GetKey(KeyCode.W))
		{
			k = JKey.through;
		}
		else if(Input.GetKey(KeyCode.A))
		{
			k = JKey.shot;
		}
		else if(Input.GetKey(KeyCode.S))
		{
			k = JKey.pass;
		}
		else if(Input.GetKey(KeyCode.D))
		{
			k = JKey.shot;
		}

		return k;
	}

	public bool IsSprintKeyPress()
	{
		return Input.GetKey(KeyCode.E);
	}

	public bool IsPressKeyPress()
	{
		return Input.GetKey(KeyCode.E);
	}

	public bool IsSelectKeyPress()
	{
		return Input.GetKey(KeyCode.Q);
	}

	public bool IsTackleKeyPress()
	{
		return Input.GetKey(KeyCode.D);
	}

	public bool IsSlideKeyPress()
	{
		return Input.GetKey(KeyCode.A);
	}
}
