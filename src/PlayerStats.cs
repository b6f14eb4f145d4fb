using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One player's figures in the current match; TeamStats, GameSystem and GKController count them,
/// and CalcScore turns them into a rating out of 10.
/// </summary>
public class PlayerStats
{
	BasePlayer _player;

	public int goal;
	public int assist;
	public int shot;
	public int validShot;
	public int pass;
	public int validPass;
	public int foul;
	public int offside;
	public int ballSteal;
	public int ballLose;
	public int keepShot;
	public int concededGoal;
	public int cardMinute;
	public int inMinute;
	public int outMinute;
	public CardState card;
	public DisabilityState disability;
	public float score;
	public List<PositionInfo> goals = new List<PositionInfo>();
	public List<PositionInfo> shots = new List<PositionInfo>();

	public PlayerStats(BasePlayer player)
	{
		_player = player;
	}

	public string scoreAsText
	{
		get { return score.ToString("0.0", CultureInfo.InvariantCulture); }
	}

	public void ClearStats()
	{
		goal = assist = shot = validShot = pass = validPass = foul = offside = 0;
		ballSteal = ballLose = keepShot = concededGoal = cardMinute = inMinute = outMinute = 0;
		card = CardState.none;
		disability = DisabilityState.none;
		score = 0;
		goals.Clear();
		shots.Clear();
	}

	/// <summary>
	/// Starts from 6: goals, assists, shots on target, completed passes, steals and (for a
	/// keeper) saves raise it; lost balls, missed passes, fouls, cards and goals let in lower it.
	/// The result stays between 1 and 10.
	/// </summary>
	public void CalcScore()
	{
		float s = 6f + goal * 1f + assist * 0.5f + validShot * 0.2f + validPass * 0.05f + ballSteal * 0.15f;
		s -= ballLose * 0.1f + (pass - validPass) * 0.05f + foul * 0.1f;
		if (card == CardState.yellow) s -= 0.3f;
		else if (card == CardState.yellowToRed || card == CardState.red) s -= 1.5f;
		if (_player != null && _player.isGkPlayer) s += keepShot * 0.4f - concededGoal * 0.5f;
		score = s < 1f ? 1f : (s > 10f ? 10f : s);
	}
}
