using UnityEngine;

// Boot colours given out at random to the 3D players (black is the most common).
public static class PlayerMats
{
	static Color[] _footColors = {
		Trans.MakeColor(20, 20, 20), Trans.MakeColor(20, 20, 20), Trans.MakeColor(240, 240, 240),
		Trans.MakeColor(200, 30, 30), Trans.MakeColor(30, 80, 200), Trans.MakeColor(240, 200, 20), Trans.MakeColor(250, 120, 20)
	};

	public static Color SelectRandomFoot()
	{
		return _footColors[Random.Range(0, _footColors.Length)];
	}
}
