/*
 * Holds game options in static fields shared across the program. The two properties compare
 * control against one enum value each.
 */
using UnityEngine;


public static class Settings
{
	public static ControlType control;
	public static CameraView cameraView;
	public static int gameTime;
	public static EngineMode engine;
	public static GameLevel gameLevel;
	public static GraphicLevel graphicLevel;
	public static Squad squad;
	
	public static bool isUserControl 
	{
		get
		{
			return control == ControlType.user;
		}
	}
	public static bool isAutomaticControl
	{
		get
		{
			return control == ControlType.automatic;
		}
	}
	
}
