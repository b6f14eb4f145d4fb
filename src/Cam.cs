using UnityEngine;

/// <summary>
/// The match camera and the menu camera.
/// </summary>
public static class Cam
{
	public static Camera game;
	public static Camera menu;
}
