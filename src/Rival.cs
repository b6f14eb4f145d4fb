using System.Collections.Generic;

/// <summary>
/// The opponent's side of the session, the counterpart of User. Its players get no tactics
/// handler, so the board point a player takes is kept in Player.point.
/// </summary>
public static class Rival
{
	public static EUTeam team;
	public static TeamTactics tactics;
	public static List<Player> players;
	public static RivalManager manager;

	/// <summary>
	/// Needs tactics.SetupPoints to have run: entry i of playerIdList takes board point i.
	/// </summary>
	public static void ApplyTeamTactics()
	{
		for (int i = 0; i < 11; i++)
		{
			Player p = GetPlayer(tactics.playerIdList[i]);
			if (p == null) continue;
			p.isSquad = true;
			p.squadId = tactics.points[i].id;
		}

		foreach (Player p in players)
			if (p.isSquad)
				p.point = TacticsEditor.points[p.squadId];
	}

	static Player GetPlayer(int playerId)
	{
		foreach (Player p in players)
			if (p.data.per.id == playerId)
				return p;

		return null;
	}

	/// <summary>
	/// The players holding a board point, in line order as User.GetAcePlayers.
	/// </summary>
	public static List<Player> GetAcePlayers()
	{
		List<Player> list = new List<Player>();
		foreach (Player player in players)
			if (player.point != null)
				list.Add(player);

		List<Player> aceList = new List<Player>(list);
		for (int i = 0; i < list.Count; i++)
		{
			int pos = 0;
			byte lineA = (byte)list[i].point.position;
			for (int t = 0; t < list.Count; t++)
			{
				if (t == i) continue;
				byte lineB = (byte)list[t].point.position;
				if (lineA > lineB || (lineA == lineB && i > t))
					pos++;
			}
			aceList[pos] = list[i];
		}
		return aceList;
	}
}
