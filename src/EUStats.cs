/// <summary>
/// One row of a group table (Tournament.GetGroupStats): o played, g won, b drawn, m lost, a goals
/// for, y goals against, av goal difference, p points.
/// </summary>
public class EUStats
{
	public int o, g, b, m, a, y, av, p;
}
