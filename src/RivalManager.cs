/// <summary>
/// The rival team's manager. He sets the team up with the rival's tactics and, once a match minute,
/// reacts to the score: behind from the 60th minute he attacks (mentality +2, defence line +1, no
/// counter attacks); ahead from the 75th he sits back (mentality -2, defence line -1) and counters.
/// </summary>
public class RivalManager
{
    BaseTeam _team;
    TeamTactics _tactics;
    int _minute;

    public RivalManager(BaseTeam team, TeamTactics tactics)
    {
        _team = team;
        _tactics = tactics;
        _minute = -1;
        if (_tactics != null) Apply(0);
    }

    public void Loop()
    {
        if (_tactics == null || _team.system.minute == _minute) return;
        _minute = _team.system.minute;

        int diff = _team.stats.score - _team.rivalTeam.stats.score;
        if (diff < 0 && _minute >= 60) Apply(2);
        else if (diff > 0 && _minute >= 75) Apply(-2);
        else Apply(0);
    }

    void Apply(int shift)
    {
        TeamTactics t = _team.tactics;
        t.mentality = (int)Geom.ApplyLimit(_tactics.mentality + shift, -5f, 5f);
        t.defenceLine = (int)Geom.ApplyLimit(_tactics.defenceLine + shift / 2, -5f, 5f);
        t.converge = _tactics.converge;
        t.passDirection = _tactics.passDirection;
        t.passDistance = _tactics.passDistance;
        t.tempo = _tactics.tempo;
        t.press = _tactics.press;
        t.freekickDistance = _tactics.freekickDistance;
        t.useCounterAttack = shift == 0 ? _tactics.useCounterAttack : shift < 0;
        t.useForwardPassing = _tactics.useForwardPassing;
        t.useLongTanc = _tactics.useLongTanc;
        t.useShortCorner = _tactics.useShortCorner;
        t.useLongGoalShot = _tactics.useLongGoalShot;
        t.useOffsideTactic = _tactics.useOffsideTactic;
        t.penaltyUser = _tactics.penaltyUser;
        t.freekickUser = _tactics.freekickUser;
    }
}
