// The rival side's manager: GameLoader gives it the rival team and Rival.tactics (which GameLoader
// has already made the team's tactics), GameController loops it in live play. Nothing in the game
// asks a manager for more during a match, so it leaves the team as set up, and so stays passive
// when the rival is a human in a LAN match.
public class RivalManager
{
	public RivalManager(BaseTeam team, TeamTactics tactics)
	{
	}

	public void Loop()
	{
	}
}
